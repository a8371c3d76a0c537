/*
 * Copies the current game's state from the BallGameModel singleton onto the stadium labels, but
 * only when UpdatePanels is called, since nothing here refreshes on its own; callers must call it
 * after the score, count or batter changes.
 */
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The scoreboard in the stadium: runs of each team, the inning, the count and the batter at
    /// the plate.
    /// </summary>
    public class StadiumScoreboard : MonoBehaviour
    {
        [SerializeField] private UILabel _awayRunsLabel;
        [SerializeField] private UILabel _homeRunsLabel;
        [SerializeField] private UILabel _inningLabel;
        [SerializeField] private UILabel _ballsLabel;
        [SerializeField] private UILabel _strikesLabel;
        [SerializeField] private UILabel _outsLabel;
        [SerializeField] private UILabel _batterLabel;

        /// <summary>
        /// Shows the game's current state on every panel.
        /// </summary>
        public void UpdatePanels()
        {
            BallGameModel model = ManagerSingleton<BallGameModel>.Instance;

            SetText(_awayRunsLabel, model.Score.GetTotalTeamRuns(TeamSide.Away).ToString());
            SetText(_homeRunsLabel, model.Score.GetTotalTeamRuns(TeamSide.Home).ToString());
            // The model's inning is shown plus one, so an inning value of 0 appears as 1.
            SetText(_inningLabel, (model.Inning + 1).ToString());
            SetText(_outsLabel, model.Outs.ToString());

            // With no current at-bat, the ball and strike labels keep their last text instead of
            // being cleared.
            if (model.CurrentAtBat != null)
            {
                SetText(_ballsLabel, model.CurrentAtBat.Balls.ToString());
                SetText(_strikesLabel, model.CurrentAtBat.Strikes.ToString());
            }

            LineupCard.BatterEntry batter = model.GetCurrentBatterEntry();
            // With no current batter entry, the batter label likewise keeps the previous name.
            if (batter != null)
            {
                SetText(_batterLabel, batter.PlayerData.FirstName + " " + batter.PlayerData.LastName);
            }
        }

        /// <summary>
        /// Skipping a null label lets a scoreboard with unassigned panels still update the rest.
        /// </summary>
        private static void SetText(UILabel label, string text)
        {
            if (label != null)
            {
                label.text = text;
            }
        }
    }
}
