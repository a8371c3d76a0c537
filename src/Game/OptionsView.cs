/*
 * Drives the options menu screen: it builds a vertical focus list of steppers, sliders and
 * buttons, and relays their input to the rest of the program. SetScreenState picks which rows
 * exist from the screen state and the current game mode. Show hooks swipe, confirm-dialog and back
 * input. Hide unhooks them, starts the outro trigger and defers the real hide to a coroutine until
 * the outro clip reports it has finished. Steppers and sliders are reached by enum id through
 * GetStepper and GetSlider, and buttons map to CommonButtonData in _buttonsInfos so that a press
 * can be forwarded. A confirm dialog takes over focus while it is open and hands focus back to the
 * options list when it closes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameFramework;

namespace Game
{
	public class OptionsView : UIScreenView
	{
		#region Variables
        protected const float kFullAlpha = 1.0f;
        protected const float kLowAlpha = 0.2f;

        /// <summary>
        /// Set by OnAnimationFinished when the intro clip ends; until then OnBackInput ignores back
        /// presses.
        /// </summary>
        protected bool _introAnimFinished;
        /// <summary>
        /// Set when the outro clip ends; DelayHide polls it before finishing the hide, and Show
        /// clears it again.
        /// </summary>
        protected bool _outroAnimFinished;

		/// <summary>
		/// Fetched from the screen object in ResolveAssets; almost every method reads its scene
		/// references, so those calls fail while it is null.
		/// </summary>
		protected OptionsVariables _menuVariables;

		/// <summary>
        /// Navigation groups related to the available options.
        /// </summary>
        protected List<List<GameObject>> _optionsNav;

        /// <summary>
        /// Navigation group of the confirm dialog.
        /// </summary>
        protected List<List<GameObject>> _optionsConfirmNav;

        /// <summary>
        /// Reference to all the available button options in the view.
        /// </summary>
        protected Dictionary<GameObject, CommonButtonData> _buttonsInfos;

        /// <summary>
        /// Horizontal start position of a swipe on the favourite team stepper, recorded by
        /// OnSwipeStarted and compared in OnSwipeEnded; reset to 0 after each swipe.
        /// </summary>
        private float _favTeamSwipeCache;
        private float _fielderControlSwipeCache;
        private float _flyBallIndicatorSwipeCache;
        private float _difficultySwipeCache;

        /// <summary>
        /// The button type whose confirm popup was last opened by ShowConfirmPopup; OnConfirmYes
        /// and OnConfirmNo send it with their events.
        /// </summary>
        protected OptionsComponent.eOptionButton _confirmOptionsType;
		#endregion

		#region Properties
		public OptionsVariables MenuVariables { get { return _menuVariables; } }
		#endregion

		public OptionsView(UIScreenID uiScreenId, Object prefab, GameObject destObj) : base(uiScreenId, prefab, destObj)
		{}

        #region Commands
        /// <summary>
        /// Shows the screen and hooks its input. The scrim is turned on and the confirm dialog
        /// starts hidden. Both animation flags are cleared so that back input and DelayHide wait
        /// for the new intro and outro clips. Hide removes the swipe, confirm and back handlers
        /// added here.
        /// </summary>
        public override void Show()
        {
			base.Show();

			UIScreenViewMgr.Instance.FocusController.Activate();

            _menuVariables.scrimObj.SetActive(true);
            _menuVariables.OptionsConfirmDialog.SetActive(false);
            SetCommonBackgroundVisibility(true);

            // Initial setup
            List<ButtonPrompt> backButton = new List<ButtonPrompt>()
            {
                new ButtonPrompt(PromptType.eB_Button, UILocalization.kPromptBack)
            };
            _menuVariables.OptionsHeader.Set(backButton);

			// Reset the clip state
			_introAnimFinished = false;
			_outroAnimFinished = false;
			// Hide has no matching removal for this handler.
			_menuVariables.OnAnimationFinished += OnAnimationFinished;

            _menuVariables.FavTeamSwipeMonitor.OnSwipeStarted += OnSwipeStarted;
            _menuVariables.FavTeamSwipeMonitor.OnSwipeEnded += OnSwipeEnded;
            _menuVariables.FielderControllSwipeMonitor.OnSwipeStarted += OnSwipeStarted;
            _menuVariables.FielderControllSwipeMonitor.OnSwipeEnded += OnSwipeEnded;
            _menuVariables.FlyBallIndicatorSwipeMonitor.OnSwipeStarted += OnSwipeStarted;
            _menuVariables.FlyBallIndicatorSwipeMonitor.OnSwipeEnded += OnSwipeEnded;
            _menuVariables.DifficultySwipeMonitor.OnSwipeStarted += OnSwipeStarted;
            _menuVariables.DifficultySwipeMonitor.OnSwipeEnded += OnSwipeEnded;

            // Override default yes/no buttons.
            UIEventDeviceListener.Get(_menuVariables.ConfirmYesButton).onItemPressed += OnConfirmYes;
            UIEventDeviceListener.Get(_menuVariables.ConfirmNoButton).onItemPressed += OnConfirmNo;

            // Listen for back
            AddInputBackListener(OnBackInput);

			// Runs after every listener is in place, so code reacting to the entry already sees a
			// fully wired screen.
			OnEntered();

			_menuVariables.AnimationController.ResetTrigger("PC");
        }

        /// <summary>
        /// Unhooks what Show and SetButtonData added, then starts the outro. The base hide is not
        /// called here: DelayHide calls it once the outro clip has finished. RemoveStepperListeners
        /// iterates _optionsNav, so it depends on SetScreenState having built that list.
        /// </summary>
        public override void Hide()
        {
            // Clear button listeners.
            if (_buttonsInfos != null)
            {
                foreach (GameObject button in _buttonsInfos.Keys)
                {
                    UIEventDeviceListener.Get(button).onItemPressed -= OnButtonSelect;
                }
            }

            RemoveStepperListeners();

            _menuVariables.FavTeamSwipeMonitor.OnSwipeStarted -= OnSwipeStarted;
            _menuVariables.FavTeamSwipeMonitor.OnSwipeEnded -= OnSwipeEnded;
            _menuVariables.FielderControllSwipeMonitor.OnSwipeStarted -= OnSwipeStarted;
            _menuVariables.FielderControllSwipeMonitor.OnSwipeEnded -= OnSwipeEnded;
            _menuVariables.FlyBallIndicatorSwipeMonitor.OnSwipeStarted -= OnSwipeStarted;
            _menuVariables.FlyBallIndicatorSwipeMonitor.OnSwipeEnded -= OnSwipeEnded;
            _menuVariables.DifficultySwipeMonitor.OnSwipeStarted -= OnSwipeStarted;
            _menuVariables.DifficultySwipeMonitor.OnSwipeEnded -= OnSwipeEnded;

            UIEventDeviceListener.Get(_menuVariables.ConfirmYesButton).onItemPressed -= OnConfirmYes;
            UIEventDeviceListener.Get(_menuVariables.ConfirmNoButton).onItemPressed -= OnConfirmNo;

            // Drops the options focus group for the primary device, so navigation stops reaching
            // this screen's rows while the outro plays.
            UIScreenViewMgr.Instance.FocusController.ResetFocusGroup(PrimaryDevice);

            // Cleanup
            RemoveInputBackListener();

            // The coroutine runs on the SimulationDataManager singleton. Its first step runs at
            // once, finds _outroAnimFinished still false from Show, and yields; the Outro trigger
            // below is therefore set before the wait really begins.
            ManagerSingleton<SimulationDataManager>.Instance.StartCoroutine(DelayHide());

			// Start the out animation sequence
			_menuVariables.AnimationController.SetTrigger("Outro");
        }
		#endregion

		#region Query
		/// <summary>
		/// Records the horizontal start of a swipe for whichever of the four monitors sent it,
		/// matched by Unity instance ID. A monitor that matches none of them is ignored.
		/// </summary>
		public void OnSwipeStarted(UISwipeMonitor mntr, int swipeId, Vector2 swipePos)
        {
            if (mntr.GetInstanceID() == _menuVariables.FavTeamSwipeMonitor.GetInstanceID())
            {
                _favTeamSwipeCache = swipePos.x;
            }
            else if (mntr.GetInstanceID() == _menuVariables.FielderControllSwipeMonitor.GetInstanceID())
            {
                _fielderControlSwipeCache = swipePos.x;
            }
            else if (mntr.GetInstanceID() == _menuVariables.FlyBallIndicatorSwipeMonitor.GetInstanceID())
            {
                _flyBallIndicatorSwipeCache = swipePos.x;
            }
            else if (mntr.GetInstanceID() == _menuVariables.DifficultySwipeMonitor.GetInstanceID())
            {
                _difficultySwipeCache = swipePos.x;
            }
        }

        /// <summary>
        /// Turns a finished swipe into one stepper step by comparing its end x with the start x
        /// cached for that monitor. A larger end x steps next and a smaller one steps previous. For
        /// example, a swipe from x 120 to x 300 calls ChangeValue(eNext) once. Equal positions
        /// change nothing, and the cache returns to 0 afterwards.
        /// </summary>
        public void OnSwipeEnded(UISwipeMonitor mntr, int swipeId, Vector2 swipePos)
        {
            if (mntr.GetInstanceID() == _menuVariables.FavTeamSwipeMonitor.GetInstanceID())
            {
                // Only the favourite team stepper also requires the arrow's BoxCollider to be
                // enabled, so a swipe does nothing in a direction whose arrow is switched off.
                if (swipePos.x > _favTeamSwipeCache
                    && _menuVariables.FavoriteTeamStepper.GetComponent<UITextStepper>().NextIndicator.GetComponent<BoxCollider>().enabled)
                {
                    _menuVariables.FavoriteTeamStepper.GetComponent<UITextStepper>().ChangeValue(UIStepper.StepperEvent.eNext);
                }
                else if (swipePos.x < _favTeamSwipeCache
                    && _menuVariables.FavoriteTeamStepper.GetComponent<UITextStepper>().PrevIndicator.GetComponent<BoxCollider>().enabled)
                {
                    _menuVariables.FavoriteTeamStepper.GetComponent<UITextStepper>().ChangeValue(UIStepper.StepperEvent.ePrev);
                }

                _favTeamSwipeCache = 0;
            }
            else if (mntr.GetInstanceID() == _menuVariables.FielderControllSwipeMonitor.GetInstanceID())
            {
                if (swipePos.x > _fielderControlSwipeCache)
                {
                    _menuVariables.FieldingControlTypeStepper.GetComponent<UITextStepper>().ChangeValue(UIStepper.StepperEvent.eNext);
                }
                else if (swipePos.x < _fielderControlSwipeCache)
                {
                    _menuVariables.FieldingControlTypeStepper.GetComponent<UITextStepper>().ChangeValue(UIStepper.StepperEvent.ePrev);
                }

                _fielderControlSwipeCache = 0;
            }
            else if (mntr.GetInstanceID() == _menuVariables.FlyBallIndicatorSwipeMonitor.GetInstanceID())
            {
                if (swipePos.x > _flyBallIndicatorSwipeCache)
                {
                    _menuVariables.FlyBallIndicatorStepper.GetComponent<UITextStepper>().ChangeValue(UIStepper.StepperEvent.eNext);
                }
                else if (swipePos.x < _flyBallIndicatorSwipeCache)
                {
                    _menuVariables.FlyBallIndicatorStepper.GetComponent<UITextStepper>().ChangeValue(UIStepper.StepperEvent.ePrev);
                }

                _flyBallIndicatorSwipeCache = 0;
            }
            else if (mntr.GetInstanceID() == _menuVariables.DifficultySwipeMonitor.GetInstanceID())
            {
                if (swipePos.x > _difficultySwipeCache)
                {
                    _menuVariables.CpuDifficultyStepper.GetComponent<UITextStepper>().ChangeValue(UIStepper.StepperEvent.eNext);
                }
                else if (swipePos.x < _difficultySwipeCache)
                {
                    _menuVariables.CpuDifficultyStepper.GetComponent<UITextStepper>().ChangeValue(UIStepper.StepperEvent.ePrev);
                }

                _difficultySwipeCache = 0;
            }
        }

		/// <summary>
		/// Callback from OptionsVariables when a clip ends. Intro opens back input. Outro releases
		/// DelayHide and brings the global prompts back. Any other clip is ignored.
		/// </summary>
		private void OnAnimationFinished(OptionsVariables.eAnimationList clip)
		{
			switch (clip)
			{
				case OptionsVariables.eAnimationList.Intro:
					_introAnimFinished = true;
					break;
				case OptionsVariables.eAnimationList.Outro:
					_outroAnimFinished = true;

                    PromptsManager.Instance.Show();
					break;
			}
		}

		/// <summary>
		/// Waits one frame per loop until the outro clip has reported its end. Only then does it
		/// hide the background and scrim, run the base hide and call OnLeft, so the screen is not
		/// torn down in the middle of the animation.
		/// </summary>
		private IEnumerator DelayHide()
		{
			while (!_outroAnimFinished)
				yield return null;

		    SetCommonBackgroundVisibility(false);
            _menuVariables.scrimObj.SetActive(false);

			base.Hide();

			OnLeft();
		}

        /// <summary>
        /// Builds the confirm dialog's single focus row with Yes before No. It also creates an
        /// empty button map for SetButtonData to fill, and keeps the PC options object hidden.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            _optionsConfirmNav = new List<List<GameObject>>()
            {
                new List<GameObject> { _menuVariables.ConfirmYesButton, _menuVariables.ConfirmNoButton }
            };

            _buttonsInfos = new Dictionary<GameObject, CommonButtonData>();
            _menuVariables.PCOptions.SetActive(false);
        }

        /// <summary>
        /// Unhooks every registered button before clearing the map; once the map is cleared, Hide
        /// could no longer find those buttons to remove their press handlers. The three volume
        /// sliders are also reset here.
        /// </summary>
        protected override void Reset()
        {
            base.Reset();

            // Clear buttons references.
            if (_buttonsInfos != null)
            {
                foreach (GameObject button in _buttonsInfos.Keys)
                {
                    UIEventDeviceListener.Get(button).onItemPressed -= OnButtonSelect;
                }

                _buttonsInfos.Clear();
            }

            _menuVariables.MusicVolume.Reset();
            _menuVariables.SfxVolume.Reset();
            _menuVariables.VoiceVolume.Reset();
        }

        public void ResetNavFocus()
        {
            // Focused anew: the focus controller ignores a focus on the row already focused, and
            // SetStepperData has made that row's stepper inactive since.
            UIScreenViewMgr.Instance.FocusController.SetFocus(null, PrimaryDevice, true);
            UIScreenViewMgr.Instance.FocusController.SetFocus(_optionsNav[0][0], PrimaryDevice, true);
        }

        /// <summary>
        /// Hooks focus events on the first object of each row; every row built by SetScreenState
        /// holds exactly one object. Buttons and sliders are hooked as well, and OnItemFocused
        /// handles them by skipping the stepper part.
        /// </summary>
        private void SetStepperListeners()
        {
            foreach (List<GameObject> optionGroup in _optionsNav)
            {
                GameObject stepper = optionGroup[0];
                UIEventDeviceListener.Get(stepper).onItemFocused += OnItemFocused;
                UIEventDeviceListener.Get(stepper).onItemUnfocused += OnItemUnfocused;
            }
        }

        private void RemoveStepperListeners()
        {
            foreach (List<GameObject> optionGroup in _optionsNav)
            {
                GameObject stepper = optionGroup[0];
                UIEventDeviceListener.Get(stepper).onItemFocused -= OnItemFocused;
                UIEventDeviceListener.Get(stepper).onItemUnfocused -= OnItemUnfocused;
            }
        }
        
        /// <summary>
        /// Every other method relies on this lookup having found an OptionsVariables component on
        /// the screen object.
        /// </summary>
        protected override void ResolveAssets()
		{
			_menuVariables = uiObject.GetComponent<OptionsVariables>();
		}

		/// <summary>
		/// Reset runs first, while _menuVariables and _buttonsInfos still exist, because it reads
		/// both; only after that are the references dropped.
		/// </summary>
		public override void Destroy()
		{
			Reset();

			_menuVariables = null;
            _buttonsInfos = null;

            if (_optionsNav != null)
            {
                _optionsNav.Clear();
            }

			_optionsNav = null;

            if (_optionsConfirmNav != null)
            {
                _optionsConfirmNav.Clear();
            }

            _optionsConfirmNav = null;

			base.Destroy();
		}

        protected void OnBackInput(bool isDown, Device device)
        {
            // React to back only when pressed down. Skip and wait for the menu to be shown.
            if (isDown && _introAnimFinished && device == PrimaryDevice)
            {
                // Hide is handled indirectly when pressing the back button.
                _menuVariables.scrimObj.SetActive(false);
                OnBackSelected(null, true);
            }
        }
        #endregion

        #region Options Manipulation
        /// <summary>
        /// Rebuilds the focus rows from scratch in top-to-bottom screen order, then hooks the
        /// steppers and focuses row 0. Worked example: the main menu state gets 11 rows; in-game in
        /// Ranked there are 5 (two fielding steppers and three volumes); in Friendly there are 6,
        /// with CPU difficulty added after the fielding scheme.
        /// </summary>
        public void SetScreenState(OptionsType state)
        {
            _optionsNav = new List<List<GameObject>>();
            // The favourite team stepper, reset onboarding and roster buttons appear only in the
            // main menu options.
            if (state == OptionsType.MainMenuOptions)
            {
                _optionsNav.Add(new List<GameObject> { _menuVariables.FavoriteTeamStepper.gameObject });
            }

            _optionsNav.Add(new List<GameObject> { _menuVariables.FieldingControlTypeStepper.gameObject });
            _optionsNav.Add(new List<GameObject> { _menuVariables.FieldingControlSchemeStepper.gameObject });

            // Outside the main menu options, the control scheme button and fly-ball indicator are
            // left out of Friendly and Ranked modes, while CPU difficulty is left out only of
            // Ranked.
            if (state == OptionsType.MainMenuOptions || (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode != eGameMode.Friendly && ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode != eGameMode.Ranked))
            {
                _optionsNav.Add(new List<GameObject> { _menuVariables.ViewControlSchemesButton.gameObject });
            }

            if (state == OptionsType.MainMenuOptions || (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode != eGameMode.Friendly && ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode != eGameMode.Ranked))
            {
                _optionsNav.Add(new List<GameObject> { _menuVariables.FlyBallIndicatorStepper.gameObject });
            }

            // The GameMode read only matters when the state is not the main menu, because the main
            // menu state always passes this check.
            if (state == OptionsType.MainMenuOptions || ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode != eGameMode.Ranked)
            {
                _optionsNav.Add(new List<GameObject> { _menuVariables.CpuDifficultyStepper.gameObject });
            }

            _optionsNav.Add(new List<GameObject> { _menuVariables.MusicVolume.gameObject.gameObject });
            _optionsNav.Add(new List<GameObject> { _menuVariables.SfxVolume.gameObject });
            _optionsNav.Add(new List<GameObject> { _menuVariables.VoiceVolume.gameObject });

            if (state == OptionsType.MainMenuOptions)
            {
                _optionsNav.Add(new List<GameObject> { _menuVariables.ResetOnboardingButton });
                _optionsNav.Add(new List<GameObject> { _menuVariables.CheckDownloadableRostersButton });
            }
            SetStepperListeners();

            // Vertical looping lets navigation wrap from the last row back to the first.
            UIScreenViewMgr.Instance.FocusController.SetFocusGroup(_optionsNav, PrimaryDevice, UINavigation.eLoopType.Vertical);
            ResetNavFocus();
        }

        public void InitGameVersion()
        {
            _menuVariables.VersionText.text = UILocalization.kGameVersion + ": " + ManagerSingleton<GlobalData>.Instance.GameRevisionInfo.Version;
        }

        /// <summary>
        /// Fills a stepper with its label and choices and makes it loop, so stepping past the last
        /// choice wraps to the first. It starts inactive; OnItemFocused activates it when its row
        /// gains focus.
        /// </summary>
        public void SetStepperData(OptionsComponent.eOptionStepper stepperId, string description, CommonButtonData[] data)
        {
            UITextStepper stepper = GetStepper(stepperId);
            stepper.Description = description;
            stepper.Data = data;
            stepper.IsLooping = true;
            stepper.SetActive(false);
        }

        public void SetStepperValue(OptionsComponent.eOptionStepper stepperId, int value)
        {
            GetStepper(stepperId).SetValue(value);
        }

        public void SetStepperActive(OptionsComponent.eOptionStepper stepperId, bool isEnabled)
        {
            SetOptionActive(GetStepper(stepperId).gameObject, isEnabled);
        }

        /// <summary>
        /// Passes the flag straight through to the stepper's GetValue, which decides what is
        /// returned.
        /// </summary>
        public int GetStepperValue(OptionsComponent.eOptionStepper stepperId, bool getCurrentIndex = false)
        {
            return GetStepper(stepperId).GetValue(getCurrentIndex);
        }

        /// <summary>
        /// Returns null for any id without a case, including CountEnd, so callers then fail on the
        /// returned stepper.
        /// </summary>
        private UITextStepper GetStepper(OptionsComponent.eOptionStepper stepperId)
        {
            UITextStepper stepper = null;

            switch (stepperId)
            {
                case OptionsComponent.eOptionStepper.FieldingType:
                    stepper = _menuVariables.FieldingControlTypeStepper;
                    break;
                case OptionsComponent.eOptionStepper.FieldingScheme:
                    stepper = _menuVariables.FieldingControlSchemeStepper;
                    break;
                case OptionsComponent.eOptionStepper.FlyBallIndicator:
                    stepper = _menuVariables.FlyBallIndicatorStepper;
                    break;
                case OptionsComponent.eOptionStepper.CpuDifficulty:
                    stepper = _menuVariables.CpuDifficultyStepper;
                    break;
                case OptionsComponent.eOptionStepper.CountStart:
                    stepper = _menuVariables.FavoriteTeamStepper;
                    break;
            }

            return stepper;
        }

        /// <summary>
        /// Hooks both the live-change and finish callbacks on the same slider.
        /// </summary>
        public void RegisterOnSliderValueChanged(OptionsComponent.eOptionSlider sliderId, UISettingSlider.ValueChanged onValueChanged, UISettingSlider.ValueChangeFinish onValueChangeFinish)
        {
            // Ids at or past CountEnd are ignored on registration, but the unregister methods have no
            // such check.
            if (sliderId < OptionsComponent.eOptionSlider.CountEnd)
            {
                GetSlider(sliderId).OnValueChanged += onValueChanged;
                GetSlider(sliderId).OnValueChangeFinish += onValueChangeFinish;
            }
        }

        /// <summary>
        /// Same as the method above, except the finish callback hooks the inner progress bar's
        /// drag-finished event rather than the slider's own finish event.
        /// </summary>
        public void RegisterOnSliderValueChangedMobile(OptionsComponent.eOptionSlider sliderId, UISettingSlider.ValueChanged onValueChanged, UIProgressBar.OnDragFinished onValueChangeFinish)
        {
            if (sliderId < OptionsComponent.eOptionSlider.CountEnd)
            {
                GetSlider(sliderId).OnValueChanged += onValueChanged;
                GetSlider(sliderId).Slider.onDragFinished += onValueChangeFinish;
            }
        }

        /// <summary>
        /// GetStepper returns null for any id without a case below CountEnd, so such an id fails
        /// here on the null stepper.
        /// </summary>
        public void RegisterOnStepperValueChanged(OptionsComponent.eOptionStepper stepperId, UIStepper.ValueChanged onValueChanged)
        {
            if (stepperId < OptionsComponent.eOptionStepper.CountEnd)
            {
                UITextStepper stepper = GetStepper(stepperId);
                stepper.OnValueChanged += onValueChanged;
            }
        }

        /// <summary>
        /// Removes the handlers given to RegisterOnSliderValueChanged; the same delegates must be
        /// passed for the removal to take effect.
        /// </summary>
        public void UnregisterOnSliderValueChanged(OptionsComponent.eOptionSlider sliderId, UISettingSlider.ValueChanged onValueChanged, UISettingSlider.ValueChangeFinish onValueChangeFinish)
        {
            GetSlider(sliderId).OnValueChanged -= onValueChanged;
            GetSlider(sliderId).OnValueChangeFinish -= onValueChangeFinish;
        }

        public void UnregisterOnSliderValueChangedMobile(OptionsComponent.eOptionSlider sliderId, UISettingSlider.ValueChanged onValueChanged, UIProgressBar.OnDragFinished onValueChangeFinish)
        {
            GetSlider(sliderId).OnValueChanged -= onValueChanged;
            GetSlider(sliderId).Slider.onDragFinished -= onValueChangeFinish;
        }

        public void UnregisterOnStepperValueChanged(OptionsComponent.eOptionStepper StepperId, UIStepper.ValueChanged onValueChanged)
        {
            UITextStepper stepper = GetStepper(StepperId);
            stepper.OnValueChanged -= onValueChanged;
        }

        public void SetSliderDescription(OptionsComponent.eOptionSlider sliderId, string description)
        {
            GetSlider(sliderId).Description = description;
        }

        /// <summary>
        /// value is 0-1
        /// </summary>
        public void SetSliderValue(OptionsComponent.eOptionSlider sliderId, float value)
        {
            GetSlider(sliderId).Value = value;
        }

        public void SetSliderActive(OptionsComponent.eOptionSlider sliderId, bool isEnabled)
        {
            SetOptionActive(GetSlider(sliderId).gameObject, isEnabled);
        }

        /// <summary>
        /// Returns value between 0-1
        /// </summary>
        public float GetSliderValue(OptionsComponent.eOptionSlider sliderId)
        {
            return GetSlider(sliderId).Value;
        }

        /// <summary>
        /// CountStart maps to the music slider. Any id without a case returns null, and the callers
        /// then fail on the returned slider.
        /// </summary>
        private UISettingSlider GetSlider(OptionsComponent.eOptionSlider sliderId)
        {
            UISettingSlider slider = null;

            switch (sliderId)
            {
                case OptionsComponent.eOptionSlider.CountStart:
                    slider = _menuVariables.MusicVolume;
                    break;
                case OptionsComponent.eOptionSlider.SfxVolume:
                    slider = _menuVariables.SfxVolume;
                    break;
                case OptionsComponent.eOptionSlider.VoiceVolume:
                    slider = _menuVariables.VoiceVolume;
                    break;
            }

            return slider;
        }

        /// <summary>
        /// Registers a button: stores its data for OnButtonSelect, hooks its press handler and
        /// writes the data's labels into it. An id without a case leaves buttonObject null, and the
        /// dictionary store then throws ArgumentNullException.
        /// </summary>
        public void SetButtonData(OptionsComponent.eOptionButton buttonId, CommonButtonData data)
        {
            GameObject buttonObject = null;
            // Add new buttons here.
            switch (buttonId)
            {
                case OptionsComponent.eOptionButton.CountStart:
                    buttonObject = _menuVariables.ResetOnboardingButton;
                    break;
                case OptionsComponent.eOptionButton.CheckDownloadableRosters:
                    buttonObject = _menuVariables.CheckDownloadableRostersButton;
                    break;
                case OptionsComponent.eOptionButton.ViewControllerScheme:
                    buttonObject = _menuVariables.ViewControlSchemesButton;
                    break;

            }

            _buttonsInfos[buttonObject] = data;

            UIEventDeviceListener.Get(buttonObject).onItemPressed += OnButtonSelect;

            // Set the button label.
            UILabel[] infosDisplayed = buttonObject.GetComponentsInChildren<UILabel>();
            foreach (UILabel label in infosDisplayed)
            {
                if (label.name == "Description")
                {
                    label.text = data.Label;
                }
                else if (label.name == "DescriptionButton")
                {
                    label.text = data.LabelButton;
                }
            }
        }

        /// <summary>
        /// When a button is disabled while it holds focus, focus first moves to row 0, so no
        /// disabled item is left focused.
        /// </summary>
        public void SetButtonActive(OptionsComponent.eOptionButton buttonId, bool isEnabled)
        {
            GameObject button = GetButton(buttonId);

            if (!isEnabled && UIScreenViewMgr.Instance.FocusController.GetFocus(PrimaryDevice) == button)
            {
                // Reset to an enabled option.
                ResetNavFocus();
            }

            SetOptionActive(button, isEnabled);
        }

        private GameObject GetButton(OptionsComponent.eOptionButton buttonId)
        {
            GameObject button = null;

            switch (buttonId)
            {
                case OptionsComponent.eOptionButton.CountStart:
                    button = _menuVariables.ResetOnboardingButton;
                    break;
                case OptionsComponent.eOptionButton.CheckDownloadableRosters:
                    button = _menuVariables.CheckDownloadableRostersButton;
                    break;
                case OptionsComponent.eOptionButton.ViewControllerScheme:
                    button = _menuVariables.ViewControlSchemesButton;
                    break;
            }

            return button;
        }

        /// <summary>
        /// Looks the pressed object up in _buttonsInfos, so only buttons registered by
        /// SetButtonData can reach this handler without a missing-key error.
        /// </summary>
        protected void OnButtonSelect(GameObject source, Device device)
        {
            OnItemSelected(_buttonsInfos[source], device, false);
        }

        /// <summary>
        /// Sets isEnabled on the UIButtons of the object and of all its children, which covers a
        /// stepper's arrows as well. Unity's GetComponentsInChildren also returns the object's own
        /// components, so root buttons receive the same value twice.
        /// </summary>
        private void SetOptionActive(GameObject option, bool isEnabled)
        {
            UIButton[] buttons = option.GetComponents<UIButton>();

            foreach (UIButton button in buttons)
            {
                button.isEnabled = isEnabled;
            }

            UIButton[] stepperbuttons = option.GetComponentsInChildren<UIButton>();

            foreach (UIButton stepperButton in stepperbuttons)
            {
                stepperButton.isEnabled = isEnabled;
            }
        }

        /// <summary>
        /// A focused stepper becomes active. The A prompt is marked usable only when the focused
        /// item is a registered button, so it is unusable on steppers and sliders.
        /// </summary>
        protected virtual void OnItemFocused(GameObject item, Device device)
        {
            UITextStepper stepper = item.GetComponent<UITextStepper>();
            if (stepper != null)
            {
                stepper.SetActive(true);
            }

            _menuVariables.OptionsHeader.SetPromptUsable(PromptType.eA_Button, _buttonsInfos.ContainsKey(item));
        }

        /// <summary>
        /// Makes a stepper inactive again when it loses focus; other items are left unchanged.
        /// </summary>
        protected virtual void OnItemUnfocused(GameObject item, Device device)
        {
            UITextStepper stepper = item.GetComponent<UITextStepper>();
            if (stepper != null)
            {
                stepper.SetActive(false);
            }
        }

        /// <summary>
        /// Opens the confirm dialog with the roster update texts. _confirmOptionsType is not
        /// changed, so Yes and No send whatever type was last stored by ShowConfirmPopup.
        /// </summary>
        public void ShowRosterDownloadConfirmPopup()
        {
            SetConfirmFocus(true);
            UILabel label = _menuVariables.ConfirmYesButton.GetComponentInChildren<UILabel>();
            if (label != null)
                label.text = UILocalization.kPopupAnswerYes;

            label = _menuVariables.ConfirmNoButton.GetComponentInChildren<UILabel>();
            if (label != null)
                label.text = UILocalization.kPopupAnswerNo;

            _menuVariables.ConfirmTitle.text = UILocalization.kRosterUpdatePopUpTitle;
            _menuVariables.ConfirmDescription.text = UILocalization.kAskRosterUpdatePopUpDescription;
        }

        /// <summary>
        /// Opens the confirm dialog and stores the type for the Yes and No handlers. CountStart
        /// shows the onboarding reset texts. CheckDownloadableRosters shows the roster texts and
        /// also sets the global roster popup string. Any other type leaves the previous title and
        /// description.
        /// </summary>
        public void ShowConfirmPopup(OptionsComponent.eOptionButton type)
        {
            SetConfirmFocus(true);

            _confirmOptionsType = type;

            UILabel label = _menuVariables.ConfirmYesButton.GetComponentInChildren<UILabel>();
            if (label != null)
                label.text = UILocalization.kPopupAnswerYes;

            label = _menuVariables.ConfirmNoButton.GetComponentInChildren<UILabel>();
            if (label != null)
                label.text = UILocalization.kPopupAnswerNo;
         
            if (type == OptionsComponent.eOptionButton.CountStart)
            {
                _menuVariables.ConfirmTitle.text = UILocalization.kResetOnboardingTitle;
                _menuVariables.ConfirmDescription.text = UILocalization.kResetOnboardingDescription;
            }
            else if (type == OptionsComponent.eOptionButton.CheckDownloadableRosters)
            {
                ManagerSingleton<GlobalData>.Instance.GameSetup.RosterDownloadCompletePoupupString = UILocalization.kRosterUpdateResultChooseActive;
                _menuVariables.ConfirmTitle.text = UILocalization.kCheckDownloadableRosters;
                _menuVariables.ConfirmDescription.text = UILocalization.kCheckDownloadableRostersDescription;
            }
        }

        /// <summary>
        /// Swaps the primary device's focus between the two groups. The dialog row does not loop
        /// and starts on Yes. Closing restores the looping options group and puts focus back on row
        /// 0.
        /// </summary>
        protected void SetConfirmFocus(bool showConfirm)
        {
            _menuVariables.OptionsConfirmDialog.SetActive(showConfirm);

            if (showConfirm)
            {
                UIScreenViewMgr.Instance.FocusController.SetFocusGroup(_optionsConfirmNav, PrimaryDevice, UINavigation.eLoopType.None);
                UIScreenViewMgr.Instance.FocusController.SetFocus(_menuVariables.ConfirmYesButton, PrimaryDevice, true);
            }
            else
            {
                UIScreenViewMgr.Instance.FocusController.SetFocusGroup(_optionsNav, PrimaryDevice, UINavigation.eLoopType.Vertical);
                ResetNavFocus();
            }
        }

        /// <summary>
        /// The event carries the type stored by the last popup; the dialog closes after dispatch,
        /// so focus returns to the options list.
        /// </summary>
        protected void OnConfirmYes(GameObject source, Device device)
        {
            DispatchEvent(UIEventID.eOptionConfirmYes, _confirmOptionsType);
            PlaySoundEvent(UISound.SoundType.eSelect);
            SetConfirmFocus(false);
        }

        /// <summary>
        /// Like OnConfirmYes, but sends the No event and plays the back sound.
        /// </summary>
        protected void OnConfirmNo(GameObject source, Device device)
        {
            DispatchEvent(UIEventID.eOptionConfirmNo, _confirmOptionsType);
            PlaySoundEvent(UISound.SoundType.eBack);
            SetConfirmFocus(false);
        }

        #endregion
    }

}
