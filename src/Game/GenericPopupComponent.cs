/*
 * Runs a generic popup context. On entering, it reads the transition id from the context,
 * subscribes to the shared generic popup view's events and fills the view with popup data built
 * for that id. When the view reports an item selection, the handler unsubscribes, records the
 * selection as feedback for that transition and asks the context manager to end the context. Enter
 * and Leave both finish at once by returning the done task.
 */
using System;
using System.Linq;

using UnityEngine;

using GFContextLib;
using GFAsyncLib;

namespace Game
{
    public class GenericPopupComponent : GFContextComponent
    {
        private PopupTransitionMap.ePopupTransition _popupTransitionId;

        public GenericPopupComponent()
            : base(new ActionTaskCount(0, 0, 1, 1, 0, 0), default(GFContextRunScope))
        {
        }

        protected override GFAsyncTask Enter(uint aActionTask)
        {
            // Kept in a field because both InitScreen and the selection handler need it.
            _popupTransitionId = (PopupTransitionMap.ePopupTransition)Context.TransitionId;

            UIScreenFactory.GenericPopupViewInstance.OnUIScreenViewEvent += OnUICallback;
            
            InitScreen();

            return AsyncTaskMgr.DoneInstance;
        }

        protected override GFAsyncTask Leave(uint aActionTask)
        {
            UIScreenFactory.GenericPopupViewInstance.OnUIScreenViewEvent -= OnUICallback;

            return AsyncTaskMgr.DoneInstance;
        }

        private void OnUICallback(UIEventID eventId, System.Object obj)
        {
            switch (eventId)
            {
                case UIEventID.eItemSelection:
                    // Unsubscribing here means a further selection event is ignored while the
                    // context is ending.
                    UIScreenFactory.GenericPopupViewInstance.OnUIScreenViewEvent -= OnUICallback;

                    var selectionData = (EventData.ItemSelectionData)obj;

                    PopupTransitionMap.SetPopupFeedback(_popupTransitionId, selectionData);
                    ContextMgr.RequestContextEnd();
                    break;
                default:
                    break;
            }
        }

        private void InitScreen()
        {
            // Null or a device = popup where there is no char data response.
            // Create data from template (and character data, if present)
            object charData = (Context.UserData is global::GameFramework.Device || Context.UserData == null) ? null : ((object[])Context.UserData)[1];
            PopupData popupWindow = PopupTransitionMap.CreatePopupData(_popupTransitionId, UIScreenFactory.GenericPopupViewInstance.PrimaryDevice, charData);
            
            // When no popup data is built, the view keeps its current content and focus.
            if (popupWindow != null)
            {
                UIScreenFactory.GenericPopupViewInstance.SetPopupWindow(popupWindow);
                UIScreenFactory.GenericPopupViewInstance.SetPopupFocus(popupWindow.DefaultFocus);
            }
        }


    }
}
