using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// Makes the pinch-hit changes of a computer-controlled offense: when asked to substitute, the
    /// best contact hitter left on the bench bats for the current batter. It listens to the model
    /// from construction, so Dispose must be called to stop.
    /// </summary>
    public class AIBatterSubstitionController : System.IDisposable
    {
        public AIBatterSubstitionController()
        {
            ManagerSingleton<BallGameModel>.Instance.OnAiBatterReadyToListen += OnAiBatterReadyToListen;
        }

        /// <summary>
        /// Set to substitute at the next chance regardless of the situation.
        /// </summary>
        public bool ForceSubstitution { get; set; }

        public void Dispose()
        {
            if (ManagerSingleton<BallGameModel>.IsValid())
            {
                ManagerSingleton<BallGameModel>.Instance.OnAiBatterReadyToListen -= OnAiBatterReadyToListen;
            }
        }

        private void OnAiBatterReadyToListen()
        {
            if (!ForceSubstitution)
            {
                return;
            }

            ForceSubstitution = false;

            BallGameModel model = ManagerSingleton<BallGameModel>.Instance;
            PlayerData replacement = GetBestBenchBatter(model.GetOffenseLineup());
            if (replacement != null)
            {
                model.ReplaceBatter(replacement);
            }
        }

        private static PlayerData GetBestBenchBatter(LineupCard lineup)
        {
            List<PlayerData> bench = lineup.GetAvailableBatters();
            PlayerData best = null;
            float bestContact = float.MinValue;

            if (bench != null)
            {
                foreach (PlayerData player in bench)
                {
                    float contact = player.BattingStats.GetStat(eStats.Contact, true);
                    if (contact > bestContact)
                    {
                        bestContact = contact;
                        best = player;
                    }
                }
            }

            return best;
        }
    }
}
