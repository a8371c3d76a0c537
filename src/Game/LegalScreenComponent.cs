/*
 * Shows the legal screen on entry and builds a sequence: a 2-second timer, then a request to move
 * to the initial loading context. Run steps that sequence each frame and drops it once it
 * succeeds. It also steps a video player when one is set, letting select or back stop it early.
 */
using System;
using GameFramework;
using GFAsyncLib;
using GFContextLib;
using UnityEngine;
using GameFramework.VideoPlayer;
using Object = UnityEngine.Object;

namespace Game
{
    public class LegalScreenComponent : GFContextComponent
    {
        private const float kInitialDelay = 0.2f;
        private const float kRBILogoDelay = 5.5f;
        private const float kLegalScreenDelay = 2.0f;

        private TaskSequence _task;
        private IVideoPlayer _videoPlayer;
        
        public LegalScreenComponent()
            : base(new ActionTaskCount(0, 0, 1, 1, 0, 0), GFContextRunScope.eRunWhenActive)
        {
        }

        protected override GFAsyncTask Enter(uint aActionTask)
        {
            OnShowLegalScreen();

            // The transition runs only after the timer, so the screen stays up for
            // kLegalScreenDelay, 2.0 seconds.
            _task = new TaskSequence(new TimerTask(kLegalScreenDelay, true), new DelegateTask(() => { OnLegalScreenFinished(); }));
            
            return base.Enter(aActionTask);
        }

        protected override void Run(float aDeltaTime)
        {
            base.Run(aDeltaTime);

            if (_task != null)
            {
                Task.Status status = _task.Execute(aDeltaTime);

                if (status == Task.Status.Succeeded)
                {
                    // Dropped after success so the finished sequence is not executed again on
                    // later frames.
                    _task = null;
                }
            }

            if (_videoPlayer != null)
            {
                //Allow an early exit
                if (InputManagerAbstractionLayer.Instance.GetButtonUp("UI_Select_C0", false) || InputManagerAbstractionLayer.Instance.GetButtonUp("UI_Back_C0", false))
                {
                    // After Stop, the player is stepped one last time in the same frame and then
                    // released, so later frames skip it.
                    _videoPlayer.Stop();
                    _videoPlayer.Execute(aDeltaTime);
                    _videoPlayer = null;
                } else
                {
                    _videoPlayer.Execute(aDeltaTime);
                }
            }
        }

        protected override GFAsyncTask Leave(uint aActionTask)
        {
            return base.Leave(aActionTask);
        }

        private void OnShowLegalScreen()
        {
            // Show the legal screens
            
            UIScreenFactory.LegalScreenViewInstance.ShowLegalScreen();
        }

        private void OnLegalScreenFinished()
        {
            ContextMgr.RequestContextTransition((uint) GameFlowContextMgr.ContextUid.eInitialLoadingContext);
        }
    }
}
