/*
 * Plays an animation made of one mesh per frame at a fixed 30 fps. ChangeAnimation queues a target
 * animation and an optional transition. UpdateChangeAnimation counts down the delay and switches
 * to the transition first. Execute swaps in the queued target when the playing animation wraps
 * back to frame 0. While culled, frames don't advance, but scheduled changes still count down.
 * Unculling jumps to a random frame unless a change is pending, then notifies the listener.
 */
using System;
using UnityEngine;

namespace GameFramework
{
    public class StopMotion : ICullable
    {
        private const float _frameRate = 30.0f;

        private bool __culled;
        private Transform _transfo;
        private Material _material;
        private Vector3 _pos;
        private Quaternion _rot;
        private StopMotionAnimation _pendingAnimation;
        private StopMotionAnimation _transition;
        /// <summary>
        /// Positive infinity means no change is scheduled, so UpdateChangeAnimation skips the
        /// countdown.
        /// </summary>
        private float _delay = float.PositiveInfinity;
        private int _currentFrame;
        private float _currentFrameTime;
        private float _frameDuration = 1.0f / _frameRate;
        
        public Action<StopMotion> OnCullingValueChange;

        public StopMotion(Vector3 pos, Quaternion rot, Material material, StopMotionAnimation startAnimation, 
            int frame = 0, bool enabled = true)
        {
            _pos = pos;
            _rot = rot;
            _material = material;
            PlayingAnimation = startAnimation;
            _currentFrame = frame;
            _currentFrameTime = 0.0f;
            CrowdIndex = -1;
            __culled = false;
        }

        public StopMotionAnimation PlayingAnimation { get; private set; }
        public int CrowdIndex { get; set; }

        public void Execute(float deltaTime)
        {
            UpdateChangeAnimation(deltaTime);

            if (!Culled && PlayingAnimation.Frames.Count > 0)
            {
                _currentFrameTime += deltaTime;

                // At most one frame advances per call, and leftover time carries over. For
                // example, 0.04 s accumulated against a 0.0333 s frame keeps about 0.0067 s.
                float overTime = _currentFrameTime - _frameDuration;

                if (overTime >= 0.0f)
                {
                    _currentFrameTime = overTime;
                    _currentFrame++;

                    if (_currentFrame >= PlayingAnimation.Frames.Count)
                    {
                        // After a transition was started, the pending target replaces it here once
                        // the transition reaches its last frame.
                        if (_pendingAnimation != null && PlayingAnimation != _pendingAnimation)
                        {
                            PlayingAnimation = _pendingAnimation;
                            _pendingAnimation = null;
                        }

                        _currentFrame = 0;
                    }
                }
            }
        }

        public void ChangeAnimation(StopMotionAnimation animation, StopMotionAnimation transition = null, float delay = 0.0f)
        {
            // A new request discards any earlier queued change.
            _pendingAnimation = null;
            _transition = null;

            if (animation != PlayingAnimation)
            {
                _pendingAnimation = animation;

                // When no transition is given and something is playing, the target waits for the
                // given delay.
                if (PlayingAnimation != transition)
                {
                    _transition = transition;
                    _delay = delay;
                }
                else
                {
                    // Change now since we are already playing the wanted transition on animation
                    _delay = 0.0f;
                }

                // With a delay of 0, the switch happens immediately instead of on the next
                // Execute.
                UpdateChangeAnimation(0.0f);
            }
        }

        private void UpdateChangeAnimation(float deltaTime)
        {
            if (!float.IsPositiveInfinity(_delay))
            {
                _delay -= deltaTime;

                if (_delay <= 0.0f)
                {
                    _delay = float.PositiveInfinity;

                    if (_transition != null)
                    {
                        PlayingAnimation = _transition;
                        _transition = null;
                    }
                    else if (_pendingAnimation != null)
                    {
                        PlayingAnimation = _pendingAnimation;
                        _pendingAnimation = null;
                    }

                    // Every scheduled switch restarts at frame 0.
                    _currentFrame = 0;
                }
            }
        }

        public bool Culled
        {
            get { return __culled; }
            set
            {
                if (__culled != value)
                {
                    __culled = value;

                    if (!__culled && _pendingAnimation == null)
                    {
                        // A random frame of the current animation is picked, but only when no
                        // change is waiting.
                        _currentFrame = PlayingAnimation.GetRandomFrameIndex();
                    }

                    if (OnCullingValueChange != null)
                        OnCullingValueChange(this);
                }
            }
        }

        public Material Material 
        {
            get { return _material; }
        }

        public Vector3 Position
        {
            get { return _pos; }
        }

        public Quaternion Rotation
        {
            get { return _rot; }
        }

        public Mesh CurrentMesh 
        { 
            get { return PlayingAnimation.Frames[_currentFrame]; }
        }
    }
}
