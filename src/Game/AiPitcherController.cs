using System;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Computer pitcher. Once he has the ball and the play is on, he offers the substitution check
    /// (OnReadyToSwitch), lets his PitcherStrategy choose the pitch and the spot on the rubber,
    /// walks there after a pause, waits again, then reports ReadyToPitch so the strategy can
    /// throw.
    /// </summary>
    public class AiPitcherController : PitcherController
    {
        public enum PitchingStates
        {
            Idle,
            WaitingToMove,
            Moving,
            WaitingToPitch,
            ReadyToPitch,
            Pitching
        }

        private static readonly int _readyToPitchTagHash = Mecanim.StringToHash("ReadyToPitch");

        private readonly PitcherStrategy _strategy;
        private Vector2 _moveTarget;
        private float _waitBeforeMove;
        private float _waitBeforePitch;

        public AiPitcherController(Fielder pitcher) : base(pitcher)
        {
            _strategy = new PitcherStrategy(this);
            CurrentPitchingState = PitchingStates.Idle;
        }

        /// <summary>
        /// Raised once the pitcher is in place and may pitch (or pick off).
        /// </summary>
        public event Action OnReadyToPitch;

        /// <summary>
        /// Raised before each pitch is chosen: the moment the pitcher may be replaced.
        /// </summary>
        public event Action OnReadyToSwitch;

        public PitchingStates CurrentPitchingState { get; private set; }

        public override void Dispose()
        {
            _strategy.Dispose();
            OnReadyToPitch = null;
            OnReadyToSwitch = null;
            base.Dispose();
        }

        public override void Reset()
        {
            base.Reset();
            _strategy.Reset();
            CurrentPitchingState = PitchingStates.Idle;
        }

        public override void Execute(float deltaTime)
        {
            base.Execute(deltaTime);

            switch (CurrentPitchingState)
            {
                case PitchingStates.Idle:
                    if (CanStartPitch())
                    {
                        if (OnReadyToSwitch != null)
                        {
                            OnReadyToSwitch();
                        }

                        // A substitution may have replaced this pitcher meanwhile.
                        if (CurrentPitchingState == PitchingStates.Idle && Pitcher.HasBall)
                        {
                            _strategy.PrePitch();
                        }
                    }
                    break;

                case PitchingStates.WaitingToMove:
                    _waitBeforeMove -= deltaTime;
                    if (_waitBeforeMove <= 0.0f)
                    {
                        CurrentPitchingState = PitchingStates.Moving;
                    }
                    break;

                case PitchingStates.Moving:
                    Vector2 displacement = CalculatePitcherDisplacement(deltaTime);
                    Pitcher.SetPosition_XZ(Pitcher.GetXZPosition() + displacement);
                    if ((Pitcher.GetXZPosition() - _moveTarget).sqrMagnitude <= 1e-6f)
                    {
                        PitcherPosition = _moveTarget;
                        CurrentPitchingState = PitchingStates.WaitingToPitch;
                    }
                    break;

                case PitchingStates.WaitingToPitch:
                    _waitBeforePitch -= deltaTime;
                    if (_waitBeforePitch <= 0.0f)
                    {
                        CurrentPitchingState = PitchingStates.ReadyToPitch;
                        if (OnReadyToPitch != null)
                        {
                            OnReadyToPitch();
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Starts the walk to targetPosition on the rubber, after waitBeforeMove seconds; the
        /// pitcher is ready waitBeforePitch seconds after arriving.
        /// </summary>
        public void StartMovement(Vector3 targetPosition, float waitBeforeMove, float waitBeforePitch)
        {
            _moveTarget = new Vector2(targetPosition.x, targetPosition.z);
            _waitBeforeMove = waitBeforeMove;
            _waitBeforePitch = waitBeforePitch;
            CurrentPitchingState = PitchingStates.WaitingToMove;
        }

        /// <summary>
        /// Throws the pitch the strategy chose.
        /// </summary>
        public void Pitch()
        {
            PitchData pitchData = CreatePitchData();
            if (pitchData != null)
            {
                CurrentPitchingState = PitchingStates.Pitching;
                Pitcher.Pitch(pitchData);
            }
        }

        public override Vector2 CalculatePitcherDisplacement(float deltaTime)
        {
            if (CurrentPitchingState != PitchingStates.Moving)
            {
                return Vector2.zero;
            }

            Vector2 toTarget = _moveTarget - Pitcher.GetXZPosition();
            float step = Pitcher.PitcherMovementSpeed * deltaTime;
            return toTarget.magnitude <= step ? toTarget : toTarget.normalized * step;
        }

        protected override PitchData CreatePitchData()
        {
            return _strategy.AiPitchData;
        }

        private bool CanStartPitch()
        {
            BallGameModel model = ManagerSingleton<BallGameModel>.Instance;
            return model.State == eBallGameState.Play &&
                   ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime >= 0.01f &&
                   Pitcher.HasBall &&
                   !Pitcher.IsPitching &&
                   Pitcher.Mecanim.GetCurrentAnimatorStateInfo(0).tagHash == _readyToPitchTagHash;
        }
    }
}
