/*
 * Wraps an idle detector in a context component. The detector's start and end callbacks are wired
 * once at construction. It is reset when the context is entered and left, and polled once per
 * frame while the context runs.
 */
using System;
using GFAsyncLib;
using GFContextLib;

namespace Game
{
    public class IdleDetectorComponent : GFContextComponent
    {
        public IdleDetectorComponent(float delay, Action onStarted = null, Action onEnded = null)
            : base(new ActionTaskCount(0, 0, 1, 1, 0, 0), GFContextRunScope.eRunWhenEntered)
        {
            _detector = new IdleDetector(delay);
            _detector.OnIdleStarted += onStarted;
            _detector.OnIdleEnded += onEnded;
        }

        protected override GFAsyncTask Enter(uint aActionTaskUid)
        {
            // Called on every entry, before the clear, so each visit starts from a freshly reset
            // detector.
            _detector.UpdateCheatDelay();
            _detector.Clear();
            return base.Enter(aActionTaskUid);
        }
        
        protected override void Run(float aDeltaTime)
        {
            base.Run(aDeltaTime);
            _detector.Update();
        }
        
        protected override GFAsyncTask Leave(uint aActionTaskUid)
        {
            _detector.Clear();
            return base.Leave(aActionTaskUid);
        }

        private IdleDetector _detector;
    }
}
