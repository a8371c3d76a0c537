using System.Collections.Generic;
using GameFramework;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The box score after a game. The player continues with select once continuing is allowed;
    /// leaving is reported so the game can be saved first.
    /// </summary>
    public class PostGameStatsView : UIScreenView
    {
        public PostGameStatsView(UIScreenID uiScreenId, Object prefab, GameObject destObj)
            : base(uiScreenId, prefab, destObj)
        {
        }

        /// <summary>
        /// Whether select continues past the screen.
        /// </summary>
        public bool CanContinue { get; set; }

        public override void Show()
        {
            base.Show();
            GameStatistic gameStatistic = ManagerSingleton<GlobalData>.Instance.LastGameStatistics;
            FillRows(TeamSide.Away, gameStatistic);
            FillRows(TeamSide.Home, gameStatistic);
            // A game that ended without pitchers of record (a tie) shows no pitcher panels.
            bool hasDecisions = gameStatistic.WinPitcherId != -1 && gameStatistic.LosePitcherId != -1;
            foreach (PostGamePitcherPanel panel in uiObject.GetComponentsInChildren<PostGamePitcherPanel>(true))
            {
                panel.gameObject.SetActive(hasDecisions);
                if (hasDecisions)
                {
                    panel.PopulateData();
                }
            }

            CanContinue = true;
            CreatePromptBar(ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode);

            UIScreenViewMgr.Instance.FocusController.Activate();
            AddInputSelectListener(OnSelectInput);
            OnEntered();
        }

        public override void Hide()
        {
            RemoveInputSelectListener();
            UIScreenViewMgr.Instance.FocusController.Deactivate();
            RemoveAllPrompts();
            base.Hide();
            OnLeft();
        }

        /// <summary>
        /// Shows the continue prompt when continuing is allowed.
        /// </summary>
        public void CreatePromptBar(eGameMode gameMode)
        {
            List<ButtonPrompt> prompts = new List<ButtonPrompt>();
            if (CanContinue)
            {
                prompts.Add(new ButtonPrompt(PromptType.eA_Button, UILocalization.kPromptOK));
            }
            ManagerSingleton<PromptsManager>.Instance.Set(prompts, true);
        }

        public void RemoveAllPrompts()
        {
            ManagerSingleton<PromptsManager>.Instance.Clear();
        }

        /// <summary>
        /// Ends the screen: listeners are told the game may be saved before leaving.
        /// </summary>
        public void LeavePostGameStats()
        {
            RemoveInputSelectListener();
            DispatchEvent(UIEventID.eGameSavedOnExitPostGame, this);
        }

        /// <summary>
        /// A side's box score (its rows under "AwayBatting", "HomePitching" ...): its batters in
        /// batting order, each who came in under the player he replaced ("PH" off the bench), and
        /// its pitchers in the order they pitched; each with this game's line and, as saved stats,
        /// his season's or postseason's (this game included) where the game counts for one. Rows
        /// left over are hidden.
        /// </summary>
        private void FillRows(TeamSide side, GameStatistic gameStatistic)
        {
            GameSetup gameSetup = ManagerSingleton<GlobalData>.Instance.GameSetup;
            LineupCard lineup = gameStatistic.LineupCards[(int)side];
            PostGameBattingStatsRow[] battingRows = uiObject.transform.Find(side + "Batting").GetComponentsInChildren<PostGameBattingStatsRow>(true);
            int row = 0;
            for (int slot = 0; slot < lineup.UsedBatters.Count; slot++)
            {
                for (int i = 0; i < lineup.UsedBatters[slot].Count && row < battingRows.Length; i++, row++)
                {
                    PlayerData batter = lineup.UsedBatters[slot][i].PlayerData;
                    string position = lineup.FieldPositions[slot].GetPositionShortName();
                    battingRows[row].gameObject.SetActive(true);
                    battingRows[row].SetData(batter, i > 0 && position != "P" ? "PH" : position, gameSetup.GetPlayerStatRecord(side, batter.Id),
                        gameStatistic.SeasonRecord(side, batter.Id), row % 2 == 1);
                }
            }
            for (; row < battingRows.Length; row++)
            {
                battingRows[row].gameObject.SetActive(false);
            }

            PostGamePitchingStatsRow[] pitchingRows = uiObject.transform.Find(side + "Pitching").GetComponentsInChildren<PostGamePitchingStatsRow>(true);
            for (row = 0; row < pitchingRows.Length; row++)
            {
                pitchingRows[row].gameObject.SetActive(row < lineup.UsedPitchers.Count);
                if (row < lineup.UsedPitchers.Count)
                {
                    PlayerData pitcher = lineup.UsedPitchers[row].PlayerData;
                    pitchingRows[row].SetData(pitcher, gameSetup.GetPlayerStatRecord(side, pitcher.Id), gameStatistic.SeasonRecord(side, pitcher.Id), row % 2 == 1);
                }
            }
        }

        protected override void ResolveAssets()
        {
        }

        private void OnSelectInput(bool isDown, Device device)
        {
            if (isDown && CanContinue && device == PrimaryDevice)
            {
                OnContinueSelected(device);
            }
        }
    }
}
