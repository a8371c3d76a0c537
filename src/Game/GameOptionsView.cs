/*
 * Runs the game options screen, a vertical list of text steppers whose rows depend on the team
 * selection screen's state. Init builds the row list `_optionsNav` and its focus hooks, and Show
 * needs that list when it hands it to the shared focus controller. Show also turns on the scrim
 * and subscribes to animation and swipe events. Each swipe is turned into a stepper step by
 * comparing its end x against a cached start x. Hide unsubscribes, plays the Outro animation and
 * lets DelayHide finish hiding only once the Outro callback arrives. The public methods fill,
 * enable, set or read a stepper chosen by enum through GetStepper.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// View for Game Options Screen 
    /// </summary>
    public class GameOptionsView : UIScreenView
    {
        public GameOptionsView(UIScreenID uiScreenId, Object prefab, GameObject destObj)
            : base(uiScreenId, prefab, destObj)
        { }

        #region UIScreen Code

        protected const float kFullAlpha = 1.0f;
        protected const float kLowAlpha = 0.5f;

        /// <summary>
        /// remember the GameOptionsVariables script
        /// </summary>
        protected GameOptionsVariables _menuVariables;

        /// <summary>
        /// Record of focusable nav items, where index 0 of the inner List is the selection and index 1 is the decrement and index 2 is the increment, if there are more then nest in other lists [selection,[increment, decrement]] etc
        /// </summary>
        protected List<List<GameObject>> _optionsNav;

        /// <summary>
        /// Intro animation state
        /// </summary>
        protected bool _introAnimFinished;

        /// <summary>
        /// outtro animation state
        /// </summary>
        protected bool _outroAnimFinished;

        /// <summary>
        /// Per-monitor x position where the current swipe began, written by OnSwipeStarted and read
        /// then reset to 0 by OnSwipeEnded.
        /// </summary>
        private float _rosterSizeSwipeCache;
        private float _gameLengthSwipeCache;
        private float _mercyRuleSwipeCache;
        private float _timeOfDaySwipeCache;

        public override void Show() 
        {            
            base.Show();

            // Keeps the background from taking input while the screen is up; OnBackInput is the
            // path that turns it off again.
            _menuVariables.scrimObj.SetActive(true);

            // Reset on every Show so DelayHide waits for this visit's Outro instead of seeing a
            // true left over from a previous Hide.
            _outroAnimFinished = false;
            _introAnimFinished = false;

            //listen for animation callbacks
            _menuVariables.OnAnimationFinished += OnAnimationFinished;

            //listen to swipes to simulate clicks
            _menuVariables.RosterSizeSwipeMonitor.OnSwipeStarted += OnSwipeStarted;
            // All four monitors share the same two handlers, which tell the source apart by
            // instance id.
            _menuVariables.RosterSizeSwipeMonitor.OnSwipeEnded += OnSwipeEnded;

            _menuVariables.GameLengthSwipeMonitor.OnSwipeStarted += OnSwipeStarted;
            _menuVariables.GameLengthSwipeMonitor.OnSwipeEnded += OnSwipeEnded;

            _menuVariables.MercyRuleSwipeMonitor.OnSwipeStarted += OnSwipeStarted;
            _menuVariables.MercyRuleSwipeMonitor.OnSwipeEnded += OnSwipeEnded;

            _menuVariables.TimeOfDaySwipeMonitor.OnSwipeStarted += OnSwipeStarted;
            _menuVariables.TimeOfDaySwipeMonitor.OnSwipeEnded += OnSwipeEnded;

            // Each inner list built by Init holds only that row's stepper object, and rows are
            // walked vertically.
            UIScreenViewMgr.Instance.FocusController.SetFocusGroup(_optionsNav, PrimaryDevice, UINavigation.eLoopType.Vertical, UISound.SoundEvent.eGeneric);
            UIScreenViewMgr.Instance.FocusController.Activate();
            // The first row, which Init shows focused, takes the pad's input.
            UIScreenViewMgr.Instance.FocusController.SetFocus(_optionsNav[0][0], PrimaryDevice);

            // The header shows a single B-button prompt with the back label.
            List<ButtonPrompt> footerPromptButtons = new List<ButtonPrompt>() { new ButtonPrompt(PromptType.eB_Button, UILocalization.kPromptBack) };
            _menuVariables.OptionsHeader.Set(footerPromptButtons);  

            // Paired with RemoveInputBackListener in Hide; OnEntered is called only after every
            // listener and the focus group are in place.
            AddInputBackListener(OnBackInput);
            OnEntered();
        }

        public override void Hide()
        {
            // Removes the focus handlers Init attached to the first object of each row, so
            // `_optionsNav` must still be the list Init built. The animation subscription is not
            // removed here because DelayHide depends on the Outro callback arriving.
            foreach (List<GameObject> list in _optionsNav)
            {                
                UIEventDeviceListener.Get(list[0]).onItemFocused -= OnItemFocused;
                UIEventDeviceListener.Get(list[0]).onItemUnfocused -= OnItemUnfocused;
            }

            RemoveInputBackListener();
            //stop listening for swipes
            _menuVariables.RosterSizeSwipeMonitor.OnSwipeStarted -= OnSwipeStarted;
            _menuVariables.RosterSizeSwipeMonitor.OnSwipeEnded -= OnSwipeEnded;

            _menuVariables.GameLengthSwipeMonitor.OnSwipeStarted -= OnSwipeStarted;
            _menuVariables.GameLengthSwipeMonitor.OnSwipeEnded -= OnSwipeEnded;

            _menuVariables.MercyRuleSwipeMonitor.OnSwipeStarted -= OnSwipeStarted;
            _menuVariables.MercyRuleSwipeMonitor.OnSwipeEnded -= OnSwipeEnded;

            _menuVariables.TimeOfDaySwipeMonitor.OnSwipeStarted -= OnSwipeStarted;
            _menuVariables.TimeOfDaySwipeMonitor.OnSwipeEnded -= OnSwipeEnded;

            // Focus is cleared before the group is reset so no row stays marked focused for the
            // primary device.
            UIScreenViewMgr.Instance.FocusController.SetFocus(null, PrimaryDevice);
            UIScreenViewMgr.Instance.FocusController.ResetFocusGroup(PrimaryDevice);
            // The coroutine runs on the SimulationDataManager instance, which supplies
            // StartCoroutine for this view. The real hide is deferred until the Outro animation
            // ends.
            ManagerSingleton<SimulationDataManager>.Instance.StartCoroutine(DelayHide());
            // The Outro clip's animation event calls OnAnimationCallback on GameOptionsVariables;
            // id 1 casts to eAnimationList.Outro (Intro is 0), which lands in OnAnimationFinished
            // below.
            _menuVariables.AnimationController.SetTrigger("Outro");
        }

        /// <summary>
        /// Records the start x for whichever of the four monitors fired; a monitor matching none of
        /// them is ignored.
        /// </summary>
        public void OnSwipeStarted(UISwipeMonitor mntr, int swipeId, Vector2 swipePos)
        {
            if (mntr.GetInstanceID() == _menuVariables.RosterSizeSwipeMonitor.GetInstanceID())
            {
                _rosterSizeSwipeCache = swipePos.x;
            }
            else if (mntr.GetInstanceID() == _menuVariables.GameLengthSwipeMonitor.GetInstanceID())
            {
                _gameLengthSwipeCache = swipePos.x;
            }
            else if (mntr.GetInstanceID() == _menuVariables.MercyRuleSwipeMonitor.GetInstanceID())
            {
                _mercyRuleSwipeCache = swipePos.x;
            }
            else if (mntr.GetInstanceID() == _menuVariables.TimeOfDaySwipeMonitor.GetInstanceID())
            {
                _timeOfDaySwipeCache = swipePos.x;
            }
        }

        /// <summary>
        /// Turns a horizontal swipe into one stepper step. Example: start x 120, end x 200 gives
        /// 200 &gt; 120, so eNext is sent; start 200, end 120 gives ePrev; equal x changes nothing.
        /// Roster size and game length step only if the matching indicator's BoxCollider is
        /// enabled, while mercy rule and time of day step without that check. If no start was
        /// recorded, the cache holds 0 and the end x is compared against 0.
        /// </summary>
        public void OnSwipeEnded(UISwipeMonitor mntr, int swipeId, Vector2 swipePos)
        {
            if (mntr.GetInstanceID() == _menuVariables.RosterSizeSwipeMonitor.GetInstanceID())
            {
                if (swipePos.x > _rosterSizeSwipeCache && _menuVariables.RosterSizeStepper.GetComponent<UITextStepper>().NextIndicator.GetComponent<BoxCollider>().enabled)
                {
                    _menuVariables.RosterSizeStepper.GetComponent<UITextStepper>().ChangeValue(UIStepper.StepperEvent.eNext);
                }
                else if (swipePos.x < _rosterSizeSwipeCache && _menuVariables.RosterSizeStepper.GetComponent<UITextStepper>().PrevIndicator.GetComponent<BoxCollider>().enabled)
                {
                    _menuVariables.RosterSizeStepper.GetComponent<UITextStepper>().ChangeValue(UIStepper.StepperEvent.ePrev);
                }
                _rosterSizeSwipeCache = 0.0f;
            }
            else if (mntr.GetInstanceID() == _menuVariables.GameLengthSwipeMonitor.GetInstanceID())
            {
                if (swipePos.x > _gameLengthSwipeCache && _menuVariables.GameLengthStepper.GetComponent<UITextStepper>().NextIndicator.GetComponent<BoxCollider>().enabled)
                {
                    _menuVariables.GameLengthStepper.GetComponent<UITextStepper>().ChangeValue(UIStepper.StepperEvent.eNext);
                }
                else if (swipePos.x < _gameLengthSwipeCache && _menuVariables.GameLengthStepper.GetComponent<UITextStepper>().PrevIndicator.GetComponent<BoxCollider>().enabled)
                {
                    _menuVariables.GameLengthStepper.GetComponent<UITextStepper>().ChangeValue(UIStepper.StepperEvent.ePrev);
                }
                _gameLengthSwipeCache = 0.0f;
            }
            else if (mntr.GetInstanceID() == _menuVariables.MercyRuleSwipeMonitor.GetInstanceID())
            {
                if (swipePos.x > _mercyRuleSwipeCache)
                {
                    _menuVariables.MercyRuleStepper.GetComponent<UITextStepper>().ChangeValue(UIStepper.StepperEvent.eNext);
                }
                else if (swipePos.x < _mercyRuleSwipeCache)
                {
                    _menuVariables.MercyRuleStepper.GetComponent<UITextStepper>().ChangeValue(UIStepper.StepperEvent.ePrev);
                }
                _mercyRuleSwipeCache = 0.0f;
            }
            else if (mntr.GetInstanceID() == _menuVariables.TimeOfDaySwipeMonitor.GetInstanceID())
            {
                if (swipePos.x > _timeOfDaySwipeCache)
                {
                    _menuVariables.TimeOfDayStepper.GetComponent<UITextStepper>().ChangeValue(UIStepper.StepperEvent.eNext);
                }
                else if (swipePos.x < _timeOfDaySwipeCache)
                {
                    _menuVariables.TimeOfDayStepper.GetComponent<UITextStepper>().ChangeValue(UIStepper.StepperEvent.ePrev);
                }
                _timeOfDaySwipeCache = 0.0f;
            }
        }

        /// <summary>
        /// Polls once per frame until OnAnimationFinished sets `_outroAnimFinished` on the Outro
        /// callback; if that callback never comes, the screen is never hidden.
        /// </summary>
        private IEnumerator DelayHide()
        {
            while (!_outroAnimFinished)
            {
                yield return null;
            }

            // base.Hide and OnLeft run only after the Outro has played, so the animation is
            // visible until it completes.
            base.Hide();
            OnLeft();
        }

        /// <summary>
        /// Chooses the rows by the team selection screen's ScreenState. Season, new franchise and
        /// standalone postseason drop the game length row. The franchise and postseason
        /// select-display states also drop roster size, so mercy rule becomes the first row. Every
        /// other state, exhibition, ranked and friendly included, gets all five rows.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            switch (UIScreenFactory.TeamSelectionViewInstance.ScreenState)
            {
                case GameFlowContextMgr.ContextUid.eExhibitionModeContext:
                case GameFlowContextMgr.ContextUid.eRankedModeContext:
                case GameFlowContextMgr.ContextUid.eFriendlyModeContext:
                    _optionsNav = new List<List<GameObject>>() {
                                                                new List<GameObject>() { _menuVariables.RosterSizeStepper.gameObject} ,
                                                                new List<GameObject>() { _menuVariables.GameLengthStepper.gameObject },
                                                                new List<GameObject>() { _menuVariables.MercyRuleStepper.gameObject },
                                                                new List<GameObject>() { _menuVariables.TimeOfDayStepper.gameObject } ,
                                                                new List<GameObject>() { _menuVariables.ControlSchemeStepper.gameObject } };
                    // The first row is shown focused and the rest unfocused, matching Show's
                    // SetFocus on `_optionsNav[0][0]`; steppers left out of the list are still set
                    // to unfocused.
                    _menuVariables.RosterSizeStepper.OnItemFocused();
                    _menuVariables.GameLengthStepper.OnItemUnFocused();
                    _menuVariables.MercyRuleStepper.OnItemUnFocused();
                    _menuVariables.TimeOfDayStepper.OnItemUnFocused();
                    _menuVariables.ControlSchemeStepper.OnItemUnFocused();
                    break;
                case GameFlowContextMgr.ContextUid.eSeasonModeContext:
                case GameFlowContextMgr.ContextUid.eNewFranchiseContext:
                case GameFlowContextMgr.ContextUid.eStandAlonePostSeasonModeContext:
                    _optionsNav = new List<List<GameObject>>() {
                                                                new List<GameObject>() { _menuVariables.RosterSizeStepper.gameObject} ,
                                                                new List<GameObject>() { _menuVariables.MercyRuleStepper.gameObject },
                                                                new List<GameObject>() { _menuVariables.TimeOfDayStepper.gameObject } ,
                                                                new List<GameObject>() { _menuVariables.ControlSchemeStepper.gameObject } };
                    // Game length is set unfocused even though it is not a row in this mode.
                    _menuVariables.RosterSizeStepper.OnItemFocused();
                    _menuVariables.GameLengthStepper.OnItemUnFocused();
                    _menuVariables.MercyRuleStepper.OnItemUnFocused();
                    _menuVariables.TimeOfDayStepper.OnItemUnFocused();
                    _menuVariables.ControlSchemeStepper.OnItemUnFocused();
                    break;
                case GameFlowContextMgr.ContextUid.eFranchiseTeamSelectDisplayContext:
                case GameFlowContextMgr.ContextUid.eStandAlonePostSeasonSelectDisplayContext:
                    _optionsNav = new List<List<GameObject>>() {
                                                                new List<GameObject>() {_menuVariables.MercyRuleStepper.gameObject},
                                                                new List<GameObject>() { _menuVariables.TimeOfDayStepper.gameObject } ,
                                                                new List<GameObject>() { _menuVariables.ControlSchemeStepper.gameObject } };
                    // Roster size is not a row in these modes, so mercy rule, the first row, takes
                    // the focused look.
                    _menuVariables.RosterSizeStepper.OnItemUnFocused();
                    _menuVariables.GameLengthStepper.OnItemUnFocused();
                    _menuVariables.MercyRuleStepper.OnItemFocused();
                    _menuVariables.TimeOfDayStepper.OnItemUnFocused();
                    _menuVariables.ControlSchemeStepper.OnItemUnFocused();
                    break;
                default:
                    _optionsNav = new List<List<GameObject>>() {
                                                                new List<GameObject>() { _menuVariables.RosterSizeStepper.gameObject} ,
                                                                new List<GameObject>() { _menuVariables.GameLengthStepper.gameObject },
                                                                new List<GameObject>() { _menuVariables.MercyRuleStepper.gameObject },
                                                                new List<GameObject>() { _menuVariables.TimeOfDayStepper.gameObject } ,
                                                                new List<GameObject>() { _menuVariables.ControlSchemeStepper.gameObject } };
                    _menuVariables.RosterSizeStepper.OnItemFocused();
                    _menuVariables.GameLengthStepper.OnItemUnFocused();
                    _menuVariables.MercyRuleStepper.OnItemUnFocused();
                    _menuVariables.TimeOfDayStepper.OnItemUnFocused();
                    _menuVariables.ControlSchemeStepper.OnItemUnFocused();
                    break;
            }
            
            // Hooks focus changes on each row's first object (the stepper) so its focused look
            // follows the focus controller; Hide removes the same hooks.
            foreach (List<GameObject> list in _optionsNav)
            {                
                UIEventDeviceListener.Get(list[0]).onItemFocused += OnItemFocused;
                UIEventDeviceListener.Get(list[0]).onItemUnfocused += OnItemUnfocused;
            }
        }

        /// <summary>
        /// Forwards focus to the item's UITextStepper if it has one; objects without one are
        /// ignored. Virtual so a subclass can extend the response.
        /// </summary>
        protected virtual void OnItemFocused(GameObject item, GameFramework.Device device)
        {
            UITextStepper stepper = item.GetComponent<UITextStepper>();

            if (stepper != null)
            {
                stepper.OnItemFocused();
            }
        }

        /// <summary>
        /// Unfocus counterpart of OnItemFocused, with the same skip for objects lacking a
        /// UITextStepper.
        /// </summary>
        protected virtual void OnItemUnfocused(GameObject item, GameFramework.Device device)
        {
            UITextStepper stepper = item.GetComponent<UITextStepper>();

            if (stepper != null)
            {
                stepper.OnItemUnFocused();
            }
        }

        /// <summary>
        /// gets references to important ui assets
        /// </summary>
        protected override void ResolveAssets()
        {
            // Every other method reads widgets through `_menuVariables`, so this lookup on the
            // instantiated uiObject must happen before Init or Show touch it.
            _menuVariables = uiObject.GetComponent<GameOptionsVariables>();
        }

        private void OnBackInput(bool isDown, GameFramework.Device device)
        {
            // Acts only on the press (isDown) from the primary device; other devices and releases
            // are ignored. The scrim is turned off before OnBackSelected leaves the screen.
            if (isDown && device == PrimaryDevice)
            {
                _menuVariables.scrimObj.SetActive(false);
                OnBackSelected(null, true);
            }
        }

        #region Memory Code
        /// <summary>
        /// remove unneeded lists, nulls etc to avoid memory leaks.
        /// </summary>
        public override void Destroy()
        {
            // Reset runs while `_menuVariables` and `_optionsNav` are still set, and base.Destroy
            // runs last, after this view's references are dropped.
            Reset();

            if (_optionsNav != null)
            {
                _optionsNav.Clear();
                _optionsNav = null;
            }            

            _menuVariables = null;

            base.Destroy();
        }
        #endregion
        #endregion

        #region Public Methods

        /// <summary>
        /// The description is upper-cased before display, so a null description throws here.
        /// Looping is always switched on, so stepping past the last entry of data wraps to the
        /// first.
        /// </summary>
        public void SetStepperData(GameOptionsComponent.eGameOptionsStepper stepperId, string description, CommonButtonData[] data)
        {
            UITextStepper widget = GetStepper(stepperId);            
            widget.Description = description.ToUpper();
            widget.Data = data;
            widget.IsLooping = true;
        }

        public void SetStepperActive(GameOptionsComponent.eGameOptionsStepper stepperId, bool isEnabled)
        {
            // Toggles isEnabled on every UIButton on the stepper's object and its children.
            SetOptionActive(GetStepper(stepperId).gameObject, isEnabled, false);
        }

        public void SetStepperValue(GameOptionsComponent.eGameOptionsStepper stepperId, int value)
        {
            // An id GetStepper does not map gives null, and this call then throws.
            GetStepper(stepperId).SetValue(value);
        }

        public int GetStepperValue(GameOptionsComponent.eGameOptionsStepper stepperId)
        {
            return GetStepper(stepperId).GetValue();
        }

        #endregion

        #region Helpers
        /// <summary>
        /// get stepper screw with input by enum param
        /// </summary>
        /// <param name="stepperId"></param>
        /// <returns>UITextStepper</returns>
        private UITextStepper GetStepper(GameOptionsComponent.eGameOptionsStepper stepperId)
        {
            // Maps the enum to the serialized stepper; any unlisted value leaves sc null, and the
            // public methods use the result without a null check.
            UITextStepper sc = null;
            switch (stepperId)
            {
                case GameOptionsComponent.eGameOptionsStepper.RosterSize:
                    sc = _menuVariables.RosterSizeStepper;
                    break;
                case GameOptionsComponent.eGameOptionsStepper.GameLength:
                    sc = _menuVariables.GameLengthStepper;
                    break;
                case GameOptionsComponent.eGameOptionsStepper.MercyRule:
                    sc = _menuVariables.MercyRuleStepper;
                    break;
                case GameOptionsComponent.eGameOptionsStepper.TimeOfDay:
                    sc = _menuVariables.TimeOfDayStepper;
                    break;
                case GameOptionsComponent.eGameOptionsStepper.ControlScheme:
                    sc = _menuVariables.ControlSchemeStepper;
                    break;
                default:
                    break;
            }
            return sc;
        }

        /// <summary>
        /// SetOptionActive 
        /// </summary>
        /// <param name="go"></param>
        /// <param name="isEnabled"></param>
        /// <param name="isButton"></param>
        private void SetOptionActive(GameObject go, bool isEnabled, bool isButton)
        {
            // GetComponentsInChildren includes the object itself, so a UIButton on the root is
            // toggled too.
            UIButton[] uiButtonList = go.GetComponentsInChildren<UIButton>();
            foreach (UIButton uiButton in uiButtonList)
            {
                uiButton.isEnabled = isEnabled;
            }           
        }
        #endregion

        #region Animation Logic
        /// <summary>
        /// responds to animation callback and chooses action based on animation id
        /// </summary>
        /// <param name="clip"></param>
        private void OnAnimationFinished(GameOptionsVariables.eAnimationList clip)
        {
            // Outro shows the prompts again and releases DelayHide; Intro only records its flag.
            switch (clip)
            {
                case GameOptionsVariables.eAnimationList.Outro:
                    ManagerSingleton<PromptsManager>.Instance.Show();
                    _outroAnimFinished = true;
                    break;
                case GameOptionsVariables.eAnimationList.Intro:
                    _introAnimFinished = true;
                    break;
            }
        }

        #endregion
    }
}
