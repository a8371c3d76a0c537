/*
 * Abstract base for pitcher controllers. The constructor records the pitcher and sets
 * PitcherPosition from the model's default pitcher position, projected to a Vector2 with
 * ToVector2XZ. Subclasses must supply per-frame displacement and pitch data, while Execute and
 * ResetControlScheme are empty hooks they may override.
 */
using UnityEngine;

namespace Game
{
    public abstract class PitcherController : Controller
    {
        private Vector2 _pitcherPosition;

        public PitcherController(Fielder pitcher)
        {
            Pitcher = pitcher;
            PitcherPosition = ManagerSingleton<BallGameModel>.Instance.GetFielderDefaultPosition(eDefensePosition.ke_Pitcher).position.ToVector2XZ();
        }

        public Vector2 PitcherPosition
        {
            set
            {
                _pitcherPosition = value;
            }

            get { return _pitcherPosition; }
        }

        public Fielder Pitcher { get; private set; }
        public Baseball Baseball
        {
            // Read from the model singleton on every access rather than cached, so it always
            // reflects the model's current ball.
            get { return ManagerSingleton<BallGameModel>.Instance.Baseball; }
        }

        public virtual void Execute(float deltaTime)
        {
        }

        public virtual void ResetControlScheme()
        {
        }

        
        public abstract Vector2 CalculatePitcherDisplacement(float deltaTime);

        protected abstract PitchData CreatePitchData();

        public enum PitcherStates
        {
            Idle,
            Pitching,
            PickOff
        }
    }
}
