/*
 * Drives the roster editing screen. Enter wires the view's UI events and the context's popup
 * answers to this component and initializes the view; team arrows go through ChangeTeam, back
 * checks the current lineup and unsaved changes, and the answer to the save popup either opens the
 * roster list to save into or goes back. Leaving drops both handlers; GoBack and the save path
 * drop the UI handler earlier so no more view events arrive during the transition.
 */
using GameFramework;
using GFAsyncLib;
using GFContextLib;

namespace Game
{
    /// <summary>
    /// Roster editing: the view makes the swaps team by team. This component changes teams only
    /// when the current team's lineups are complete, reports the roster errors, asks whether to
    /// keep the changes when leaving, and opens the saved rosters list.
    /// </summary>
    public class ManageRostersComponent : MultiplayerManagerCallbackListenerComponent
    {
        /// <summary>
        /// Modulus for wrapping the team index in ChangeTeam.
        /// </summary>
        private const int kTeamCount = 30;

        private readonly GameFlowContextMgr.ContextUid _prevContext;
        private readonly bool _isGlobalRosters;
        private Device _device;

        /// <param name="isGlobalRosters">True when the saved roster collection can be edited
        /// (saved, loaded, deleted) from here.</param>
        public ManageRostersComponent(GameFlowContextMgr.ContextUid prevContext, bool isGlobalRosters)
            : base(new ActionTaskCount(0, 0, 1, 1, 0, 0), GFContextRunScope.eRunWhenEntered)
        {
            _prevContext = prevContext;
            _isGlobalRosters = isGlobalRosters;
        }

        protected override GFAsyncTask Enter(uint aActionTask)
        {
            GFAsyncTask task = base.Enter(aActionTask);

            ManageRostersView view = UIScreenFactory.ManageRostersViewInstance;
            // A Device in the context's user data is used; otherwise the main user's device.
            _device = Context.UserData is Device ? (Device)Context.UserData : ManagerSingleton<GlobalData>.Instance.Session.MainUser.Device;
            view.PrimaryDevice = _device;
            view.Context = Context;
            view.IsGlobalRosterEditionEnable = _isGlobalRosters;
            view.OnUIScreenViewEvent += OnUICallback;
            ((MenuContext)Context).PopupUserFeedbackComponent.onTransitionCompleted += OnPopupFeedback;

            // Initialize runs before Display, once the view has its device, context and flags.
            view.Initialize();
            view.Display();
            return task;
        }

        protected override GFAsyncTask Leave(uint aActionTask)
        {
            base.Leave(aActionTask);
            UIScreenFactory.ManageRostersViewInstance.OnUIScreenViewEvent -= OnUICallback;
            ((MenuContext)Context).PopupUserFeedbackComponent.onTransitionCompleted -= OnPopupFeedback;
            return AsyncTaskMgr.DoneInstance;
        }

        protected override Device GetDevice()
        {
            return _device;
        }

        private void OnUICallback(UIEventID eventId, object obj)
        {
            ManageRostersView view = UIScreenFactory.ManageRostersViewInstance;
            switch (eventId)
            {
                // The event carries the current team index as a boxed int; the neighbour index is
                // passed on unwrapped.
                case UIEventID.eManageRostersTeamIncreased:
                    ChangeTeam((int)obj + 1);
                    break;

                case UIEventID.eManageRostersTeamDecreased:
                    ChangeTeam((int)obj - 1);
                    break;

                case UIEventID.eManageRostersMinFieldersReached:
                    DisplayPopup(PopupTransitionMap.ePopupTransition.ManageRosterMinFieldersError);
                    break;

                case UIEventID.eManageRostersOpenLoadDeleteScreen:
                    // Pending edits are stored before the load and delete list opens.
                    view.SaveRosterChanges();
                    ContextMgr.RequestContextTransition((uint)GameFlowContextMgr.ContextUid.eManageRosterListLoadDeleteContext, 0, _device, true);
                    break;

                case UIEventID.eNavBack:
                    // A true result from ValidateCurrTeamRoster is handled as an incomplete lineup
                    // and blocks leaving; only a complete lineup with unsaved changes asks to
                    // save, and a clean one leaves at once.
                    if (view.ValidateCurrTeamRoster())
                    {
                        DisplayPopup(PopupTransitionMap.ePopupTransition.ManageRosterEmptyEntryError);
                    }
                    else if (view.LineupDirty)
                    {
                        DisplayPopup(PopupTransitionMap.ePopupTransition.ManageRosterSave);
                    }
                    else
                    {
                        GoBack();
                    }
                    break;
            }
        }

        /// <summary>
        /// Shows the team at the index (wrapping around), unless the current team has an empty
        /// lineup slot.
        /// </summary>
        private void ChangeTeam(int teamIndex)
        {
            ManageRostersView view = UIScreenFactory.ManageRostersViewInstance;
            if (view.ValidateCurrTeamRoster())
            {
                DisplayPopup(PopupTransitionMap.ePopupTransition.ManageRosterEmptyEntryError);
                return;
            }
            // Adding kTeamCount before the modulo wraps both ends: index -1 gives (-1 + 30) % 30 =
            // 29, and 30 gives 60 % 30 = 0.
            view.SetTeamFilterType((teamIndex + kTeamCount) % kTeamCount);
        }

        private void DisplayPopup(PopupTransitionMap.ePopupTransition popupType)
        {
            GFContextMgr.ContextTransition popup = ContextSystem.GetContextMgr<PopupFlowContextMgr>().RequestContextTransition(
                (uint)PopupFlowContextMgr.ContextUid.eGenericPopupContext, (uint)popupType, _device);
            ((MenuContext)Context).PopupUserFeedbackComponent.RunTransition(popup, popupType);
        }

        private void OnPopupFeedback(PopupTransitionMap.ePopupTransition transitionId, PopupButtonData popupData, Device device)
        {
            // Only the save question is handled here; the error popups need no follow-up.
            if (transitionId != PopupTransitionMap.ePopupTransition.ManageRosterSave || popupData == null)
            {
                return;
            }

            // Yes stores the edits; no skips SaveRosterChanges and goes straight back.
            if (popupData.Type == PopupButtonData.eButtonType.PositiveAnswer)
            {
                UIScreenFactory.ManageRostersViewInstance.SaveRosterChanges();
                if (_isGlobalRosters)
                {
                    // The changed teams are kept as a new or an overwritten roster, chosen in the list.
                    UIScreenFactory.ManageRostersViewInstance.OnUIScreenViewEvent -= OnUICallback;
                    // Leaving by the list means no back transition from here; the return after the
                    // transition keeps GoBack from also running.
                    ContextMgr.RequestContextTransition((uint)GameFlowContextMgr.ContextUid.eManageRosterListSaveContext, 0, _device, true);
                    return;
                }
            }
            GoBack();
        }

        private void GoBack()
        {
            // The UI handler is removed before the back transition so view events during it are
            // not handled.
            UIScreenFactory.ManageRostersViewInstance.OnUIScreenViewEvent -= OnUICallback;
            ContextMgr.RequestContextBackTransition(0, 0, _device);
        }
    }
}
