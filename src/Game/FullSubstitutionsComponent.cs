/*
 * Drives the full substitutions screen as a context component. Enter takes the device from the
 * context's user data, subscribes to the view's events and to the popup feedback, and sets up the
 * view; Leave unsubscribes from both. A view event closes the screen, checks that a swap still has
 * a partner, or opens a generic popup through the popup flow manager. The popup's answer returns
 * through OnPopupFeedback and reaches the view as a confirm or a cancel. The context is cast to
 * MenuContext to reach its popup feedback component.
 */
using GameFramework;
using GFAsyncLib;
using GFContextLib;

namespace Game
{
    /// <summary>
    /// The full substitutions screen: the view makes the swaps; this component feeds it the team of
    /// the device that opened it, asks the player through popups about double switches, designated
    /// hitter switches and impossible swaps, and closes the screen back to where it was opened.
    /// </summary>
    public class FullSubstitutionsComponent : GFContextComponent
    {
        /// <summary>
        /// The pause-flow context that opened the screen; CloseFullSubstitutions uses it to decide
        /// where to return.
        /// </summary>
        private readonly PauseMenuFlowContextMgr.ContextUid _prevContext;
        /// <summary>
        /// Set on each Enter. It owns the popups and is the device of the return transition.
        /// </summary>
        private Device _device;

        public FullSubstitutionsComponent(PauseMenuFlowContextMgr.ContextUid prevContext)
            : base(new ActionTaskCount(0, 0, 1, 1, 0, 0), GFContextRunScope.eRunWhenEntered)
        {
            _prevContext = prevContext;
        }

        protected override GFAsyncTask Enter(uint aActionTask)
        {
            // The device comes alone, or first in an array from the substitution screens.
            object userData = Context.UserData;
            object[] userDataArray = userData as object[];
            _device = (Device)(userDataArray != null ? userDataArray[0] : userData);

            UIScreenFactory.FullSubstitutionsViewInstance.OnUIScreenViewEvent += OnUICallback;
            ((MenuContext)Context).PopupUserFeedbackComponent.onTransitionCompleted += OnPopupFeedback;

            FullSubstitutionsView view = UIScreenFactory.FullSubstitutionsViewInstance;
            view.FromDevice = _device;
            view.SetScreenMode();
            view.InitListHeaders();
            view.SetTeam();

            return base.Enter(aActionTask);
        }

        protected override GFAsyncTask Leave(uint aActionTask)
        {
            UIScreenFactory.FullSubstitutionsViewInstance.OnUIScreenViewEvent -= OnUICallback;
            ((MenuContext)Context).PopupUserFeedbackComponent.onTransitionCompleted -= OnPopupFeedback;
            return base.Leave(aActionTask);
        }

        private void OnUICallback(UIEventID eventId, object obj)
        {
            FullSubstitutionsView view = UIScreenFactory.FullSubstitutionsViewInstance;
            switch (eventId)
            {
                case UIEventID.eNavBack:
                    // Unsubscribing at once means no later view event is handled before Leave.
                    // Leave's removal then has nothing to remove, which C# event removal allows.
                    view.OnUIScreenViewEvent -= OnUICallback;
                    CloseFullSubstitutions();
                    break;

                case UIEventID.eFullSubstitutionsSwitchNavBlockForSwap:
                    CheckSwapTargets(view);
                    break;

                case UIEventID.eFullSubstitutionsShowDoubleSwitch:
                    DisplayPopup(PopupTransitionMap.ePopupTransition.FullSubstitutionsDoubleSwitch);
                    break;

                case UIEventID.eFullSubstitutionsShowDesignatedHitterSwitch:
                    DisplayPopup(PopupTransitionMap.ePopupTransition.FullSubstitutionsDesignatedHitterSwitch);
                    break;

                case UIEventID.eInvalidPitcherSubEmptyBullpen:
                    DisplayPopup(PopupTransitionMap.ePopupTransition.FullSubstitutionsInvalidSwapBullpenEmpty);
                    break;

                case UIEventID.eInvalidPitcherSubEmptyBench:
                    DisplayPopup(PopupTransitionMap.ePopupTransition.FullSubstitutionsInvalidSwapBenchEmpty);
                    break;

                case UIEventID.eInvalidPitcherSubEmptyMound:
                    DisplayPopup(PopupTransitionMap.ePopupTransition.FullSubstitutionsInvalidSwapMoundEmpty);
                    break;
            }
        }

        /// <summary>
        /// Once the first player of a swap is picked, at least one list must still offer a partner;
        /// otherwise the pick is refused with the error naming the empty list.
        /// </summary>
        private void CheckSwapTargets(FullSubstitutionsView view)
        {
            // Every block from 0 to eNavBlock.Count - 1 is tried; the first selectable one ends
            // the check with no error.
            for (int block = 0; block < (int)FullSubstitutionsView.eNavBlock.Count; ++block)
            {
                if (view.IsNavBlockSelectable((FullSubstitutionsView.eNavBlock)block))
                {
                    return;
                }
            }

            // A non-pitcher always gets the empty-bench error. A pitcher gets the empty-bullpen
            // error when the bullpen has no enabled player, and the empty-mound error otherwise.
            // For example, a pitcher with two enabled bullpen players gets
            // eInvalidPitcherSubEmptyMound.
            if (!view.IsSelectedItemPitcher())
            {
                view.SetErrorFromSwitchNavBlockForSwap(UIEventID.eInvalidPitcherSubEmptyBench);
            }
            else if (view.GetNumEnabledPlayersInNavBlock(FullSubstitutionsView.eNavBlock.Bullpen) == 0)
            {
                view.SetErrorFromSwitchNavBlockForSwap(UIEventID.eInvalidPitcherSubEmptyBullpen);
            }
            else
            {
                view.SetErrorFromSwitchNavBlockForSwap(UIEventID.eInvalidPitcherSubEmptyMound);
            }
        }

        private void DisplayPopup(PopupTransitionMap.ePopupTransition popupType)
        {
            // Requests the generic popup context with the popup type as its argument, passing the
            // device along. The menu's feedback component then runs the transition, and its answer
            // reaches OnPopupFeedback.
            GFContextMgr.ContextTransition popup = ContextSystem.GetContextMgr<PopupFlowContextMgr>().RequestContextTransition(
                (uint)PopupFlowContextMgr.ContextUid.eGenericPopupContext, (uint)popupType, _device);
            ((MenuContext)Context).PopupUserFeedbackComponent.RunTransition(popup, popupType);
        }

        private void OnPopupFeedback(PopupTransitionMap.ePopupTransition transitionId, PopupButtonData popupData, Device device)
        {
            FullSubstitutionsView view = UIScreenFactory.FullSubstitutionsViewInstance;
            // A null answer, or any button other than the positive one, counts as a refusal.
            bool accepted = popupData != null && popupData.Type == PopupButtonData.eButtonType.PositiveAnswer;
            switch (transitionId)
            {
                // Refusing a double switch resumes the plain switch instead of dropping it, while
                // refusing a designated hitter switch cancels it. The invalid-swap popups need
                // nothing further here.
                case PopupTransitionMap.ePopupTransition.FullSubstitutionsDoubleSwitch:
                    if (accepted)
                    {
                        view.DoDoubleSwitch();
                    }
                    else
                    {
                        view.ResumeSwitch();
                    }
                    break;

                case PopupTransitionMap.ePopupTransition.FullSubstitutionsDesignatedHitterSwitch:
                    if (accepted)
                    {
                        view.DoDesignatedHitterSwitch();
                    }
                    else
                    {
                        view.CancelDesignatedHitterSwitch();
                    }
                    break;
            }
        }

        /// <summary>
        /// Opened from the pause menu, the screen goes back to it; opened from the quick
        /// substitutions during play, the pause flow ends and the HUD comes back.
        /// </summary>
        private void CloseFullSubstitutions()
        {
            // Any previous context other than the pause menu takes the branch that ends the pause
            // flow.
            if (_prevContext == PauseMenuFlowContextMgr.ContextUid.ePauseMenuContext)
            {
                ContextMgr.RequestContextTransition((uint)PauseMenuFlowContextMgr.ContextUid.ePauseMenuContext, 0, _device);
            }
            else
            {
                // The HUD view may not exist; when it does, its object is made active again before
                // the flow ends.
                if (UIScreenFactory.HUDMenuViewInstance != null)
                {
                    UIScreenFactory.HUDMenuViewInstance.uiObject.SetActive(true);
                }
                ContextMgr.PreviousContextUid = 0;
                ContextMgr.RequestContextEnd();
            }
        }
    }
}
