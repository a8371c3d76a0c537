/*
 * Each public method is an entry point that an animation clip event calls by its method name, and
 * each one hands the received AnimationEvent to the matching C# event through the shared Raise
 * helper. When nothing has subscribed to an event, its clip event is dropped without error. These
 * method names therefore have to stay the same as the function names set on the clip events. No
 * state is kept between calls, so the events can fire in any order the clips produce.
 */
using System;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Sits on the animator's object and receives the events the animation clips fire (each
    /// clip event calls the method of the same name), passing each on to its C# event.
    /// </summary>
    public class AnimationEventDispatcher : MonoBehaviour
    {
        /// <summary>
        /// Each event is raised only from its same-named method below, so subscribers run inside
        /// the animator's event dispatch for that frame.
        /// </summary>
        public event Action<AnimationEvent> OnBatterToIdleAnimEvent;
        public event Action<AnimationEvent> OnLoadSwingAnimEvent;
        public event Action<AnimationEvent> OnCanCheckSwingAnimEvent;
        public event Action<AnimationEvent> OnThrowSwitchHandsAnimEvent;
        public event Action<AnimationEvent> OnThrowballAnimEvent;
        public event Action<AnimationEvent> OnCatchBallAnimEvent;
        public event Action<AnimationEvent> OnCatchSwitchHandsAnimEvent;
        public event Action<AnimationEvent> OnEnableRootMotionAnimEvent;
        public event Action<AnimationEvent> OnOverrunStateAnimEvent;
        public event Action<AnimationEvent> OnRunnerDropBatAnimEvent;
        public event Action<AnimationEvent> OnThrowEndedAnimEvent;
        public event Action<AnimationEvent> OnTouchBaseAnimEvent;

        /// <summary>
        /// Renaming any of these methods stops its clip event from reaching it, because the clip
        /// looks the method up by its name.
        /// </summary>
        public void BatterToIdle(AnimationEvent animationEvent)
        {
            Raise(OnBatterToIdleAnimEvent, animationEvent);
        }

        public void LoadSwing(AnimationEvent animationEvent)
        {
            Raise(OnLoadSwingAnimEvent, animationEvent);
        }

        public void CanCheckSwing(AnimationEvent animationEvent)
        {
            Raise(OnCanCheckSwingAnimEvent, animationEvent);
        }

        public void ThrowSwitchHands(AnimationEvent animationEvent)
        {
            Raise(OnThrowSwitchHandsAnimEvent, animationEvent);
        }

        public void Throwball(AnimationEvent animationEvent)
        {
            Raise(OnThrowballAnimEvent, animationEvent);
        }

        public void CatchBall(AnimationEvent animationEvent)
        {
            Raise(OnCatchBallAnimEvent, animationEvent);
        }

        public void CatchSwitchHands(AnimationEvent animationEvent)
        {
            Raise(OnCatchSwitchHandsAnimEvent, animationEvent);
        }

        public void EnableRootMotion(AnimationEvent animationEvent)
        {
            Raise(OnEnableRootMotionAnimEvent, animationEvent);
        }

        public void OverrunState(AnimationEvent animationEvent)
        {
            Raise(OnOverrunStateAnimEvent, animationEvent);
        }

        public void RunnerDropBat(AnimationEvent animationEvent)
        {
            Raise(OnRunnerDropBatAnimEvent, animationEvent);
        }

        public void ThrowEnded(AnimationEvent animationEvent)
        {
            Raise(OnThrowEndedAnimEvent, animationEvent);
        }

        public void TouchBase(AnimationEvent animationEvent)
        {
            Raise(OnTouchBaseAnimEvent, animationEvent);
        }

        /// <summary>
        /// The event field is copied into the handler parameter, so the null check and the call use
        /// the same delegate even if subscribers change in between.
        /// </summary>
        private static void Raise(Action<AnimationEvent> handler, AnimationEvent animationEvent)
        {
            if (handler != null)
            {
                handler(animationEvent);
            }
        }
    }
}
