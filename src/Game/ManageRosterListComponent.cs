/*
 * Drives the saved rosters list screen. Enter picks the device, wires the view's UI events and the
 * context's popup answers to this component, sets the mode and fills the list. UI events either
 * close the screen or open a confirmation popup through the popup flow manager, and positive popup
 * answers save or delete through the view. Both handlers are removed again on Leave; Close drops
 * the UI handler early so no second transition is requested.
 */
using GameFramework;
using GFAsyncLib;
using GFContextLib;

namespace Game
{
    /// <summary>
    /// The list of saved rosters, in one of three modes: pick the roster of a new season or
    /// postseason (then go on to it), load or delete a roster, or save the current rosters under a
    /// new or an existing name. Deleting and overwriting are confirmed by a popup.
    /// </summary>
    public class ManageRosterListComponent : MultiplayerManagerCallbackListenerComponent
    {
        /// <summary>
        /// Where Close(false) goes; only a roster chosen in Select mode takes that path.
        /// </summary>
        private readonly GameFlowContextMgr.ContextUid _prevContext;
        private readonly ManageRosterListView.eScreenMode _screenMode;
        private Device _device;

        public ManageRosterListComponent(GameFlowContextMgr.ContextUid prevContext, ManageRosterListView.eScreenMode screenMode)
            : base(new ActionTaskCount(0, 0, 1, 1, 0, 0), GFContextRunScope.eRunWhenEntered)
        {
            _prevContext = prevContext;
            _screenMode = screenMode;
        }

        protected override GFAsyncTask Enter(uint aActionTask)
        {
            GFAsyncTask task = base.Enter(aActionTask);

            ManageRosterListView view = UIScreenFactory.ManageRosterListViewInstance;
            // A Device passed as the context's user data wins; anything else falls back to the
            // main user's device, which is then used for every transition and popup here.
            _device = Context.UserData is Device ? (Device)Context.UserData : ManagerSingleton<GlobalData>.Instance.Session.MainUser.Device;
            view.PrimaryDevice = _device;
            view.OnUIScreenViewEvent += OnUICallback;
            ((MenuContext)Context).PopupUserFeedbackComponent.onTransitionCompleted += OnPopupFeedback;

            view.CurrentScreenMode = _screenMode;
            view.Preload();
            view.PopulateScreen();
            return task;
        }

        protected override GFAsyncTask Leave(uint aActionTask)
        {
            // The base task is not returned; leaving reports done at once through the manager's
            // done instance.
            base.Leave(aActionTask);
            UIScreenFactory.ManageRosterListViewInstance.OnUIScreenViewEvent -= OnUICallback;
            ((MenuContext)Context).PopupUserFeedbackComponent.onTransitionCompleted -= OnPopupFeedback;
            return AsyncTaskMgr.DoneInstance;
        }

        protected override Device GetDevice()
        {
            return _device;
        }

        private void OnUICallback(UIEventID eventId, object obj)
        {
            switch (eventId)
            {
                case UIEventID.eItemSelection:
                    // A roster was chosen and loaded: a new season goes on, loading goes back.
                    if (_screenMode == ManageRosterListView.eScreenMode.Select)
                    {
                        Close(false);
                    }
                    else
                    {
                        Close(true);
                    }
                    break;

                // Create new and overwrite both end in the same save once confirmed.
                case UIEventID.eManageRosterListCreateNew:
                    DisplayPopup(PopupTransitionMap.ePopupTransition.ManageRosterCreateNew);
                    break;

                case UIEventID.eManageRosterListOverwriteRoster:
                    DisplayPopup(PopupTransitionMap.ePopupTransition.ManageRosterOverwriteWarning);
                    break;

                case UIEventID.eManageRosterListDeleteRoster:
                    DisplayPopup(PopupTransitionMap.ePopupTransition.ManageRosterDeleteWarning);
                    break;

                // Default and downloaded rosters cannot be deleted; the prompt only informs, and
                // its answer is ignored since OnPopupFeedback has no case for it.
                case UIEventID.eManageRosterListDeleteDefaultRoster:
                case UIEventID.eManageRosterListDeleteDownloadedRoster:
                    DisplayPopup(PopupTransitionMap.ePopupTransition.ManageRosterUnableToDeletePrompt);
                    break;

                case UIEventID.eNavBack:
                    Close(true);
                    break;
            }
        }

        private void DisplayPopup(PopupTransitionMap.ePopupTransition popupType)
        {
            // The popup is requested from the popup flow manager with its type as the transition
            // data, then handed to this context's feedback component, whose completion event
            // reaches OnPopupFeedback.
            GFContextMgr.ContextTransition popup = ContextSystem.GetContextMgr<PopupFlowContextMgr>().RequestContextTransition(
                (uint)PopupFlowContextMgr.ContextUid.eGenericPopupContext, (uint)popupType, _device);
            ((MenuContext)Context).PopupUserFeedbackComponent.RunTransition(popup, popupType);
        }

        private void OnPopupFeedback(PopupTransitionMap.ePopupTransition transitionId, PopupButtonData popupData, Device device)
        {
            // Cancelled or dismissed popups, or an answer without data, change nothing.
            if (popupData == null || popupData.Type != PopupButtonData.eButtonType.PositiveAnswer)
            {
                return;
            }

            ManageRosterListView view = UIScreenFactory.ManageRosterListViewInstance;
            switch (transitionId)
            {
                case PopupTransitionMap.ePopupTransition.ManageRosterCreateNew:
                case PopupTransitionMap.ePopupTransition.ManageRosterOverwriteWarning:
                    // The screen closes back only after the save reports completion through the
                    // callback.
                    view.SaveSelectedRosterWithCurrentList(() => Close(true));
                    break;

                case PopupTransitionMap.ePopupTransition.ManageRosterDeleteWarning:
                    // Deleting keeps the list open.
                    view.DeleteSelectedRoster();
                    break;
            }
        }

        /// <summary>
        /// Back to the screen that opened the list, or on to the one it was opened for.
        /// </summary>
        private void Close(bool goBack)
        {
            // Dropping the UI handler first keeps further list events from requesting a second
            // transition while this one runs.
            UIScreenFactory.ManageRosterListViewInstance.OnUIScreenViewEvent -= OnUICallback;
            if (goBack)
            {
                ContextMgr.RequestContextBackTransition(0, 0, _device);
            }
            else
            {
                ContextMgr.RequestContextTransition((uint)_prevContext, 0, _device);
            }
        }
    }
}
