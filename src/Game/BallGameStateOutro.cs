/*
 * Entering the state dispatches OutroStarted on the model and arms a timer of _outroDurationDelay
 * seconds, which dispatches OutroDone when it fires. If the state is left before then, Out
 * disposes the pending timer.
 */
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The game is over: the outro starts on entry and is reported done after its duration.
    /// </summary>
    public class BallGameStateOutro : BallGameState
    {
        [SerializeField]
        private float _outroDurationDelay = 4.0f;

        private DelayedCallbackMockup _outroDoneCallback;

        public BallGameStateOutro()
        {
        }

        public override eBallGameState Type
        {
            get
            {
                return eBallGameState.Outro;
            }
        }

        public override bool In()
        {
            bool returnValue = base.In();

            Model.DispatchOutroStarted();
            _outroDoneCallback = new DelayedCallbackMockup(_outroDurationDelay, OnOutroDone);

            return returnValue;
        }

        public override void Out()
        {
            base.Out();

            if (_outroDoneCallback != null)
            {
                _outroDoneCallback.Dispose();
                _outroDoneCallback = null;
            }
        }

        private void OnOutroDone()
        {
            // Cleared before dispatching, so a later Out does not dispose a callback that has
            // already fired.
            _outroDoneCallback = null;
            Model.DispatchOutroDone();
        }
    }
}
