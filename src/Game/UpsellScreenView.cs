/*
 * Shows an upsell screen and turns controller input into UI events. Show activates the focus
 * controller and registers select, generic and back listeners, and Hide deactivates focus, removes
 * those listeners, calls OnLeft and clears the prompts. When assets resolve, it finds the
 * UpsellScreenVariables component, registers A, B and X button prompts and fills the five labels
 * with localized text. Select dispatches eNavContinue, back dispatches eNavBack and Action1
 * dispatches eShowMarketPlace, each only when the button is pressed down.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public class UpsellScreenView : UIScreenView
    {
        protected UpsellScreenVariables _menuVariables;

        public UpsellScreenView(UIScreenID uiScreenId, Object prefab, GameObject destObj) : base(uiScreenId, prefab, destObj)
        {
        }

        protected override void Reset()
        {
            base.Reset();
        }
        
        public override void Show()
        {
            base.Show();
            UIScreenViewMgr.Instance.FocusController.Activate();
            
            // The listeners registered here are removed again in Hide.
            AddInputSelectListener(OnSelectInput);
            AddInputGenericListener(OnGenericInput);
            AddInputBackListener(OnBackInput);
            OnEntered();
        }
        
        public override void Hide()
        {
            base.Hide();
            // Teardown follows Show in reverse: focus is deactivated, then the listeners are
            // removed in the reverse of the order they were added, then OnLeft runs and the
            // prompts are cleared.
            UIScreenViewMgr.Instance.FocusController.Deactivate();
            RemoveInputBackListener();
            RemoveInputGenericListener();
            RemoveInputSelectListener();
            OnLeft();
            ManagerSingleton<PromptsManager>.Instance.Clear();
        }

        /// <summary>
        /// Empty override, so a speech back event does nothing on this screen instead of running
        /// the base handling.
        /// </summary>
        protected override void OnSpeechBackEvent()
        {
        }

        void OnBackInput(bool isDown, GameFramework.Device device)
        {
            // Acts only on the press (isDown true), so a release does not dispatch a second event.
            if (isDown)
            {
                DispatchEvent(UIEventID.eNavBack, device);
            }
        }
        
        void OnSelectInput(bool isDown, GameFramework.Device device)
        {
            if (isDown)
            {
                DispatchEvent(UIEventID.eNavContinue, device);
            }
        }
        
        private void OnGenericInput(UIFocusController.GenericInputs input, bool isDown, GameFramework.Device device)
        {
            if (isDown)
            {
                // Only Action1 is handled; any other generic input falls through the switch with
                // no effect.
                switch(input)
                {
                    case UIFocusController.GenericInputs.Action1:
                        DispatchEvent(UIEventID.eShowMarketPlace, device);
                        break;
                }
            }
        }

        // Resolve the various assets associated with this screen
        protected override void ResolveAssets()
        {
            // Assumes the prefab root carries UpsellScreenVariables, because the label assignments
            // below use it without a null check.
            _menuVariables = uiObject.GetComponent<UpsellScreenVariables>();
            
            Transform panel = uiObject.transform.FindChild("Panel");
            
            List<ButtonPrompt> navPrompts = new List<ButtonPrompt>
                                            {
                                                new ButtonPrompt(PromptType.eA_Button,
                                                                 UILocalization.kUpsellQuit)
                                                , new ButtonPrompt(PromptType.eB_Button,
                                                                   UILocalization.kUpsellBackToGame)
                                                , new ButtonPrompt(PromptType.eX_Button,
                                                                   UILocalization.kUpsellBuy)
                                            };

			// Registers the three prompts with the shared PromptsManager; Hide calls Clear on the
			// same manager.
			ManagerSingleton<PromptsManager>.Instance.Set(navPrompts, true);
            
            // Label text is written once here when assets resolve, not on each Show.
            _menuVariables.Label1.text = UILocalization.kUpsellText1;
            _menuVariables.Label2.text = UILocalization.kUpsellText2;
            _menuVariables.Label3.text = UILocalization.kUpsellText3;
            _menuVariables.Label4.text = UILocalization.kUpsellText4;
            _menuVariables.Label5.text = UILocalization.kUpsellText5;
        }
        
        // Perform any cleanup necessary to destroy this screen
        public override void Destroy()
        {
            // Drops the component reference before the base teardown runs.
            _menuVariables = null;

            base.Destroy();
        }
    }
}
