/*
 * Menu component for the news paper screen: it waits for that view's continue event and then
 * returns to the main menu. Popups and transitions use the view's primary device. Multiplayer
 * handling comes from the base listener, whose Enter runs before the view event is subscribed.
 */
using System;
using UnityEngine;
using GFContextLib;
using GFAsyncLib;

namespace Game
{
    public class NewsPaperComponent : MultiplayerGlobalDataListenerComponent
    {
        public NewsPaperComponent() : base(new GFContextComponent.ActionTaskCount((uint)0, (uint)0, (uint)1, (uint)1, (uint)0, (uint)0), GFContextRunScope.eRunWhenEntered | GFContextRunScope.eRunWhenEntering)
        {
        }

        protected override GFAsyncTask Enter(uint actionTask)
        {
            GFAsyncTask task = base.Enter(actionTask);
            
            // Subscribed after base.Enter; Leave removes the handler, so it does not fire once
            // this context has been left.
            UIScreenFactory.NewsPaperViewInstance.OnUIScreenViewEvent += OnUICallback;

            return task;
        }

        protected override GFAsyncTask Leave(uint actionTask)
        {
            base.Leave(actionTask);

            UIScreenFactory.NewsPaperViewInstance.OnUIScreenViewEvent -= OnUICallback;

            return AsyncTaskMgr.DoneInstance;
        }

        void OnUICallback(UIEventID eventId, System.Object obj)
        {
            switch (eventId)
            {
                // Prompts are cleared before the request to go back to the mode menu.
                case UIEventID.eNavContinue:
                    UIScreenFactory.NewsPaperViewInstance.RemoveAllPrompts();
                    ContextMgr.RequestContextTransition((uint)GameFlowContextMgr.ContextUid.eMainMenuContext, 0, UIScreenFactory.NewsPaperViewInstance.PrimaryDevice, true);
                    break;
            }
        }

        #region MultiplayerGlobalDataListenerComponent

        /// <summary>
        /// Popups and context requests made by the base class use this device.
        /// </summary>
        protected override GameFramework.Device GetDevice()
        {
            return UIScreenFactory.NewsPaperViewInstance.PrimaryDevice;
        }
        #endregion
    }
}
