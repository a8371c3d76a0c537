/*
 * Tracks time since the last input from InputManagerAbstractionLayer and raises OnIdleStarted or
 * OnIdleEnded when the idle flag flips. Update must be called every frame. Clear restarts the
 * timer and takes the threshold from a static delay shared by all instances. UpdateCheatDelay
 * steps that shared delay through a cycle, and any key press resets it to zero.
 */
using System;
using UnityEngine;
using GameFramework.Math;

namespace Game
{
    public class IdleDetector
    {

        public event Action OnIdleStarted = delegate {};
        public event Action OnIdleEnded = delegate {};

        public IdleDetector(float delay)
        {
            Clear();
        }

        [SerializeField]
        private float _delay = 30.0f;
        /// <summary>
        /// Because this is static, every detector reads the same value, but each copies it into
        /// _delay only in Clear, including the call from the constructor.
        /// </summary>
        private static float _cheatDelay = 0.0f;

        private bool _idle;
        private float _lastInputTime;

        public bool Idle
        {
            get { return _idle; }
            protected set
            {
                // Events fire only on an actual change, so Update can assign every frame without
                // repeating notifications.
                if( Idle != value )
                {
                    _idle = value;
                    
                    if( Idle )
                    {
                        OnIdleStarted();
                    }
                    else
                    {
                        OnIdleEnded();
                    }
                }
            }
        }

        public void Update()
        {
            
            if( InputManagerAbstractionLayer.Instance.anyKey )
            {
                _cheatDelay = 0.0f;
                _lastInputTime = Time.time;
            }

            // For example, with _delay 30 and the last input at 100 s, Idle turns true at 130 s
            // and back to false on the next key press.
            Idle = Time.time - _lastInputTime >= _delay;
        }

        /// <summary>
        /// The cycle is 0, 30, 60, 120, 180, 240, then 300, where it stays because any other value
        /// lands in the last branch. The tolerance absorbs float drift in the comparisons.
        /// </summary>
        public void UpdateCheatDelay()
        {
            if (FloatExt.AreEqual(_cheatDelay, 0.0f, 0.001f)) {
                _cheatDelay = 30.0f;
            }
            else if (FloatExt.AreEqual(_cheatDelay, 30.0f, 0.001f)) {
                _cheatDelay = 60.0f;
            }
            else if (FloatExt.AreEqual(_cheatDelay, 60.0f, 0.001f)) {
                _cheatDelay = 120.0f;
            }
            else if (FloatExt.AreEqual(_cheatDelay, 120.0f, 0.001f)) {
                _cheatDelay = 180.0f;
            }
            else if (FloatExt.AreEqual(_cheatDelay, 180.0f, 0.001f)) {
                _cheatDelay = 240.0f;
            }
            else {
                _cheatDelay = 300.0f;
            }
        }

        public void Clear()
        {
            // _idle is set directly, bypassing the setter, so Clear never raises OnIdleEnded even
            // when the detector was idle.
            _lastInputTime = Time.time;
            _idle = false;
            _delay = _cheatDelay;
        }
    }
}
