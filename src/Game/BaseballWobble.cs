/*
 * Shakes the ball's visual transform along a fixed direction with a sine wave, leaving the ball's
 * own transform untouched. Start records the visual's local offset and forwards the parameters by
 * RPC to the other peers, Execute must then be called with the same clock each update, and Stop
 * restores the recorded offset.
 */
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Makes ball visual wobble by changing its childs' position.
    /// </summary>
    public class BaseballWobble
    {
        Baseball _baseball;
        Vector3 _initialBallVisualsOffset;
        bool _active;
        float _startTime;
        Vector3 _direction;
        float _amplitude;
        float _frequency;

	    public BaseballWobble(Baseball baseball)
        {
            _baseball = baseball;
	    }

        public void Start(Vector3 direction, float amplitude, float frequency, float currentTime)
        {
            _direction = direction;
            _amplitude = amplitude;
            _frequency = frequency;

            _startTime = currentTime;
            // Recorded so Stop can put the visual back exactly where it was.
            _initialBallVisualsOffset = _baseball.VisualTransform.localPosition;
            _active = true;

            _baseball.SendServerToClientRPC("RPC_StartWobble", RPCMode.Others, direction, amplitude, frequency, currentTime);

        }

        public void Stop()
        {
            _baseball.VisualTransform.localPosition = _initialBallVisualsOffset;
            _active = false;

            _baseball.SendServerToClientRPC("RPC_StopWobble", RPCMode.Others);
        }

        public void Execute(float currentTime)
        {
            if(_active)
            {
                float elapsedTime = currentTime - _startTime;
                Vector3 wobbleOffset = ComputeWobbleOffset(elapsedTime, _amplitude, _frequency, _direction);
                Transform visualTransform = _baseball.VisualTransform; 
                // The wobble is given in world space, so it is turned into the visual's local
                // space and divided by its x scale to keep the world-space amplitude.
                Vector3 wobbleOffsetWorldToVisualLocal = visualTransform.InverseTransformDirection(wobbleOffset) / visualTransform.lossyScale.x;
                visualTransform.localPosition = _initialBallVisualsOffset + wobbleOffsetWorldToVisualLocal;
            }
        }

        /// <summary>
        /// Example: at frequency 2 and time 0.125, sin(0.125 · 2 · 2π) = sin(π/2) = 1, the full
        /// amplitude.
        /// </summary>
        static Vector3 ComputeWobbleOffset(float time, float wobbleAmplitude, float wobbleFrequency, Vector3 wobbleDirection)
        {
            return Mathf.Sin(time * wobbleFrequency * 2.0f * Mathf.PI) * wobbleAmplitude * wobbleDirection;
        }
    }
}
