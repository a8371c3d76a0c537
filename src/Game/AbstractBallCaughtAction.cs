using System;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// A fielder action that ends in a catch: it hears when the ball is caught, by this fielder
    /// (onBallCaughtByFielder) or by another one (OnBallCaughtByOther, which also ends the
    /// action), and knows when the fielder is close enough to the catch spot to slow down.
    /// </summary>
    public abstract class AbstractBallCaughtAction : FielderAction
    {
        private Action _onBallCaughtByFielder;
        private Action _onBallCaughtByOther;
        private bool _isListening;

        protected AbstractBallCaughtAction(Fielder fielder, Action onFinishedCallback, Action onBallCaughtByFielder, Action onBallCaughtByOther)
            : base(fielder, onFinishedCallback)
        {
            _onBallCaughtByFielder = onBallCaughtByFielder;
            _onBallCaughtByOther = onBallCaughtByOther;

            ManagerSingleton<BallGameModel>.Instance.OnBallCaught += OnBallCaught;
            _isListening = true;
        }

        /// <summary>
        /// When set, the AI steers the fielder to ActionTarget itself; otherwise (root motion) the
        /// animation moves him.
        /// </summary>
        protected bool ForceToActionTarget { get; set; }

        /// <summary>
        /// True once the fielder is within his braking distance of ActionTarget.
        /// </summary>
        protected bool IsInStopZone { get; private set; }

        protected override void ExecuteAI_Impl(float deltaTime)
        {
            CheckIsInStopZone();

            if (ForceToActionTarget)
            {
                UpdateMovement(deltaTime);
            }
        }

        protected void CheckIsInStopZone()
        {
            float distance = (ActionTarget - Fielder.GetXZPosition()).magnitude;
            IsInStopZone = distance <= Fielder.MovementManager.DecelerateDistance(Fielder.MovementManager.ActualMoveSpeed);
        }

        protected virtual void OnBallCaughtByOther()
        {
            if (_onBallCaughtByOther != null)
            {
                _onBallCaughtByOther();
            }

            Stop();
        }

        public override void Stop()
        {
            StopListening();
            base.Stop();
        }

        public override void Dispose()
        {
            StopListening();
            base.Dispose();
        }

        private void OnBallCaught(Fielder catcher, CatchInfo catchInfo)
        {
            if (IsStopped)
            {
                return;
            }

            if (catcher == Fielder)
            {
                if (_onBallCaughtByFielder != null)
                {
                    _onBallCaughtByFielder();
                }
            }
            else
            {
                OnBallCaughtByOther();
            }
        }

        private void StopListening()
        {
            if (_isListening)
            {
                _isListening = false;
                if (ManagerSingleton<BallGameModel>.IsValid())
                {
                    ManagerSingleton<BallGameModel>.Instance.OnBallCaught -= OnBallCaught;
                }
            }
        }
    }
}
