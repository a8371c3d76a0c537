/*
 * Fills the second team-selection screen from Setup, keeps the player's uniform choices as a list
 * with a cursor that the bumpers move round, and turns select and back presses into continue and
 * back actions. Every widget is reached through the Variables component that ResolveAssets finds
 * on the instantiated UI object, so Setup and the setters only work after that has run. Show
 * activates focus and adds the back, select and generic listeners; Hide removes the same three and
 * deactivates focus before base.Hide.
 */
using System.Collections.Generic;
using GameFramework;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Second step of the touch team selection: the player's uniform and, depending on the mode,
    /// the game length or the season length; select starts, back returns to the first step.
    /// </summary>
    public class MobileTeamSelectionPart2View : UIScreenView
    {
        protected MobileTeamSelectionPart2Variables _menuVariables;

        private List<UniformSelectionData> _uniforms = new List<UniformSelectionData>();
        /// <summary>
        /// Index into _uniforms of the shown uniform; Setup resets it to 0 and the bumper step
        /// keeps it in range.
        /// </summary>
        private int _uniformIndex;

        public MobileTeamSelectionPart2View(UIScreenID uiScreenId, Object prefab, GameObject destObj)
            : base(uiScreenId, prefab, destObj)
        {
        }

        public MobileTeamSelectionPart2Variables MenuVariables
        {
            get { return _menuVariables; }
        }

        public override void Show()
        {
            base.Show();
            UIScreenViewMgr.Instance.FocusController.Activate();
            AddInputBackListener(OnBackInput);
            AddInputSelectListener(OnSelectInput);
            AddInputGenericListener(OnGenericInput);
            OnEntered();
        }

        public override void Hide()
        {
            RemoveInputBackListener();
            RemoveInputSelectListener();
            RemoveInputGenericListener();
            UIScreenViewMgr.Instance.FocusController.Deactivate();
            base.Hide();
            OnLeft();
        }

        public void Setup(string title, GameFlowContextMgr.ContextUid prevContext, TeamData playerTeam, string playerName, TeamData aiTeam, string aiName, TeamSide playerSide)
        {
            _menuVariables.title.text = title;
            _menuVariables.Player1Name.text = playerName;
            _menuVariables.Player2Name.text = aiName;
            _menuVariables.Player1TeamLabel.text = playerTeam.TeamName;
            // aiTeam may be null, and the opponent's team label is then blanked.
            _menuVariables.Player2TeamLabel.text = aiTeam != null ? aiTeam.TeamName : string.Empty;

            _uniforms = playerTeam.Team.GetUniformMenuData(_menuVariables.UniformsBank);
            // Reset because the new team's list can be shorter than the previous one; a stale
            // index could point past its end.
            _uniformIndex = 0;
            RefreshUniform();

            // At most one length panel shows: game length after exhibition, season length after
            // season; any other previous context hides both.
            _menuVariables.GameLengthPanel.SetActive(prevContext == GameFlowContextMgr.ContextUid.eExhibitionModeContext);
            _menuVariables.SeasonLengthPanel.SetActive(prevContext == GameFlowContextMgr.ContextUid.eSeasonModeContext);
            SetTeamSide(PlayingUser.Player1, playerSide);
            // Player 2 gets the opposite side: Home gives Away, and any other side gives Home.
            SetTeamSide(PlayingUser.Player2, playerSide == TeamSide.Home ? TeamSide.Away : TeamSide.Home);
        }

        public UniformSelectionData GetSelectedUniform()
        {
            // Index 0 of an empty list throws here, so callers need at least one uniform.
            return _uniforms[_uniformIndex];
        }

        public void SetGameLength(int inningCount, int page)
        {
            // 1 gives "1 " plus kInning; 9 gives "9 " plus kInnings; 0 also takes the plural.
            _menuVariables.GameLengthLabel.text = string.Format("{0} {1}", inningCount, inningCount == 1 ? UILocalization.kInning : UILocalization.kInnings);
        }

        public void SetSeasonLength(int gameCount, int index)
        {
            _menuVariables.SeasonLengthLabel.text = gameCount.ToString();
        }

        public void SetTeamSide(PlayingUser playingUser, TeamSide side)
        {
            // Any user other than Player1 writes to Player 2's label.
            UILabel label = playingUser == PlayingUser.Player1 ? _menuVariables.Player1Side : _menuVariables.Player2Side;
            label.text = TeamSideExt.ToLocalizedString(side).ToUpperAndBold();
        }

        protected override void ResolveAssets()
        {
            _menuVariables = uiObject.GetComponent<MobileTeamSelectionPart2Variables>();
        }

        public override void Destroy()
        {
            _menuVariables = null;
            base.Destroy();
        }

        private void RefreshUniform()
        {
            // A null or empty list leaves the previous label text in place.
            if (_uniforms != null && _uniforms.Count > 0)
            {
                _menuVariables.UniformLabel.text = _uniforms[_uniformIndex].Label;
            }
        }

        private void OnBackInput(bool isDown, Device device)
        {
            // Only the press acts, so a press and its release give one action.
            if (isDown)
            {
                OnBackSelected();
            }
        }

        private void OnSelectInput(bool isDown, Device device)
        {
            if (isDown)
            {
                OnContinueSelected(device);
            }
        }

        private void OnGenericInput(UIFocusController.GenericInputs input, bool isDown, Device device)
        {
            if (!isDown)
            {
                return;
            }

            switch (input)
            {
                case UIFocusController.GenericInputs.LeftBumper:
                case UIFocusController.GenericInputs.RightBumper:
                    // With no uniforms the bumpers do nothing: no sound, and the modulo never
                    // divides by zero.
                    if (_uniforms != null && _uniforms.Count > 0)
                    {
                        int step = input == UIFocusController.GenericInputs.RightBumper ? 1 : -1;
                        // Adding Count keeps the left operand of % non-negative; with 3 uniforms,
                        // left from 0 gives (0 - 1 + 3) % 3 = 2, and right from 2 gives (2 + 1 +
                        // 3) % 3 = 0.
                        _uniformIndex = (_uniformIndex + step + _uniforms.Count) % _uniforms.Count;
                        PlaySoundEvent(UISound.SoundType.eHighlight);
                        RefreshUniform();
                    }
                    break;
                case UIFocusController.GenericInputs.RightTrigger:
                    // Triggers only dispatch an event with the device; the label changes when
                    // SetGameLength is called.
                    DispatchEvent(UIEventID.eGameLengthIncreased, device);
                    break;
                case UIFocusController.GenericInputs.LeftTrigger:
                    DispatchEvent(UIEventID.eGameLengthDecreased, device);
                    break;
            }
        }
    }
}
