/*
 * Works the active player out again from the ball game model on every read and keeps nothing of
 * its own.
 */
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Follows the player the user is acting with: the focused fielder while fielding, otherwise
    /// the current batter.
    /// </summary>
    public class ActivePlayerCameraTarget : ICameraTarget
    {
        #region ICameraTarget implementation
        public Vector3 Position
        {
            get
            {
                Player player = ActivePlayer;
                // With no active player this gives the world origin, and Valid reports false for
                // that case.
                return player != null ? player.GetPosition() : Vector3.zero;
            }
        }

        public bool Valid
        {
            get { return ActivePlayer != null; }
        }

        /// <summary>
        /// Nothing is held, so there is nothing to release.
        /// </summary>
        public void Destroy()
        {
        }
        #endregion

        private static Player ActivePlayer
        {
            get
            {
                BallGameModel model = ManagerSingleton<BallGameModel>.Instance;
                // A focused fielder wins only when the dispatcher exists and has one.
                if (model.FielderDispatcher != null && model.FielderDispatcher.FocusedFielder != null)
                {
                    return model.FielderDispatcher.FocusedFielder;
                }

                // The batter is returned only once a runner collection exists.
                return model.RunnerCollection != null ? model.CurrentBatter : null;
            }
        }
    }
}
