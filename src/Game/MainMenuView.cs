/*
 * Drives the main menu: a vertical list of section buttons, one of which can open a sub-menu list
 * beneath it, with controller focus, button prompts and intro and outro animations. Show starts
 * the 2D intro at once or when the stadium scene reports its doors opening, and input listeners
 * and focus are only enabled once that intro finishes. SetMainMenuDB must run before SetSubMenuDB,
 * FocusMainMenu or FocusSubMenu, since it creates both scroll lists and the main navigation group.
 * Opening a sub-menu pushes the main buttons below its section down and closing it pulls them
 * back, so _subMenuClosed, _currentSelection and the sub list's renderer count must stay in step
 * between those steps. Hide waits for the sub-menu close tween, the outro or a screen wipe before
 * the base screen is hidden.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;

using GameFramework;
using GameFramework.debug;
using Math = System.Math;

namespace Game
{
	public class MainMenuView : UIScreenView
	{
		/// <summary>
		/// Visible-row count given to both scroll lists when SetMainMenuDB builds them.
		/// </summary>
		protected const int kNumberOfVisibleItems = 5;
		protected const int kSubMenuButtonsMin = 2;
		protected const float kLockedAlpha = 0.3f;
		protected const float kFullAlpha = 1.0f;
		protected const float kReflectionLockedAlpha = 0.1f;
		protected const float kReflectionFullAlpha = 0.3f;
		/// <summary>
		/// Step between consecutive main buttons: ClearSubMenu puts button z at z times this, so
		/// button 2 sits at (0, -196, 0). The same y step sizes the gap opened under a section for
		/// its sub-menu.
		/// </summary>
		protected readonly Vector3 kButtonDelta = new Vector3(0.0f, -98.0f, 0.0f);
		protected readonly Vector3 kSubMenuDelta = new Vector3(0.0f, -98.0f, 0.0f);
		/// <summary>
		/// Base local position of the sub-menu container, before SetSubMenuDB adds the chosen
		/// section button's position and kSubMenuDelta.
		/// </summary>
		protected readonly Vector3 kSubMenuOrigin = new Vector3(-450f, 350f, 0f);
		/// <summary>
		/// Horizontal slide for the sub-menu: opening tweens it 40 units right of its placed
		/// position, and closing tweens it 40 units back left.
		/// </summary>
		protected readonly Vector3 kAnimOffset = new Vector3(40f, 0.0f, 0.0f);
		private const float _kPS4PromptsSpacing = 75.0f;
		
		protected MainMenuVariables _menuVariables;
		
		// Main menu data.
		protected Dictionary<GameObject, CommonButtonData> _mainMenuInfos;
		private UIScrollList<CommonButtonData> _scrollList;
		private UIScrollList<CommonButtonData> _subScrollList;
		private bool _isLeaderboardsButtonVisible;

		/// <summary>
		/// Focus-controller navigation group: one single-item row per unlocked main button, so
		/// vertical navigation skips locked buttons.
		/// </summary>
		protected List<List<GameObject>> _mainMenuNav;
		
		/// <summary>
		/// Maps each sub-menu renderer to its button data. Locked entries are kept here but left
		/// out of _subMenuNav.
		/// </summary>
		protected Dictionary<GameObject, CommonButtonData> _subMenuInfos;
		protected List<List<GameObject>> _subMenuNav;

		/// <summary>
		/// Section whose sub-menu was last built. Cast to int, it indexes the main renderers, and
		/// the buttons after it are the ones shifted to make room.
		/// </summary>
		protected MainMenuComponent.eMainMenuSection _currentSelection = MainMenuComponent.eMainMenuSection.NoSelection;
		protected bool _subMenuClosed = true;
		/// <summary>
		/// Set when the Intro clip finishes. It gates Focus restoring focus and the wait in
		/// WaitForIntroThenAnimateSubMenu.
		/// </summary>
		protected bool _introAnimFinished;

		/// <summary>
		/// Raised when the leaderboard screen is requested. It blocks further generic input until
		/// Show clears it.
		/// </summary>
		public bool TransferingToLeaderboards;
		private bool _optionsMenuOpen;
		private bool _transitionToControllerScreen;
		private bool _transitionToRosterListScreen;
		private bool _goingIntoGame;

		public bool IsLeaderboardsButtonVisible { get { return _isLeaderboardsButtonVisible; } }
		public bool SubMenuClosed { get { return _subMenuClosed; } }
		public bool TransitionToControllerScreen { get { return _transitionToControllerScreen; } }
		public bool TransitionToRosterListScreen { get { return _transitionToRosterListScreen; } set { _transitionToRosterListScreen = value; } }
		public bool GoingIntoGame { get { return _goingIntoGame; } set { _goingIntoGame = value; } }
		
		/// <summary>
		/// Alpha given to locked buttons in both lists.
		/// </summary>
		protected float kLowAlpha = 0.2f;

		protected readonly string kFocusedButtonSprite = "menu_selectedButton";

		public MainMenuView(UIScreenID uiScreenId, UnityEngine.Object prefab, GameObject destObj) : base(uiScreenId, prefab, destObj)
		{
		}

		public override void Show()
		{
		    // These flags are cleared before base.Show, so a screen shown again after Options or
		    // leaderboards accepts generic input.
		    this._optionsMenuOpen = false;
		    this.TransferingToLeaderboards = false;
		    this._introAnimFinished = false;
		    base.Show();

		    ManagerSingleton<SimulationDataManager>.Instance.LoadAndSetActiveRoster();

		    this.SetCommonBackgroundVisibility(false);

		    // The menu intro plays now only if the stadium has no animation running or has reached
		    // DoorsOpen. Otherwise On3dSceneAnimationFinished starts it when the doors open.
		    if (ManagerSingleton<FrontEndSceneManager>.Instance.GetCurrentAnimatorState(FrontEndSceneManager.eAnimationControllerType.Stadium) == FrontEndSceneManager.eAnimationList.None
		        || ManagerSingleton<FrontEndSceneManager>.Instance.GetCurrentAnimatorState(FrontEndSceneManager.eAnimationControllerType.Stadium) == FrontEndSceneManager.eAnimationList.DoorsOpen)
		    {
		        this.PlayScreenAnimation(MainMenuVariables.eAnimationControllerType.Menu2D, MainMenuVariables.eAnimationList.Intro);
		    }
		    // Subscribed on each Show and removed in Hide, so the handler is attached once per
		    // visit.
		    ManagerSingleton<FrontEndSceneManager>.Instance.On3dSceneAnimationFinished += On3dSceneAnimationFinished;
		    this.OnEntered();
		}

		public override void Hide()
		{
		    base.RemoveInputBackListener();
		    UIScreenViewMgr.Instance.FocusController.Deactivate();
		    // With a sub-menu open and no game starting, the close tween runs first:
		    // OnSubMenuClosed then plays the outro, and the outro's finish calls base.Hide and
		    // OnLeft. When going into a game, both branches instead wait for the blade wipe to
		    // close before hiding.
		    if (_currentSelection != MainMenuComponent.eMainMenuSection.NoSelection && _subMenuClosed == false)
		    {
		        if (!this.GoingIntoGame)
		        {
		            this.CloseSubMenuAnim();
		        }
		        else
		        {
		            ManagerSingleton<BladeScreenWipe>.Instance.WipeScreenToStateWithDelay(0f, BladeScreenWipe.eWipeState.Closed, () => { base.Hide(); this.OnLeft(); });
		        }
		    }
		    else
		    {
		        // In this branch focus is reset here directly; in the sub-menu branch the same
		        // reset happens in OnSubMenuClosed.
		        UIScreenViewMgr.Instance.FocusController.UnsetFocus();
		        UIScreenViewMgr.Instance.FocusController.ResetDevicesMapping();
		        UIScreenViewMgr.Instance.FocusController.ResetFocusGroup(Device.UnityInputDevice1); //Reset to console

		        if (!this.GoingIntoGame)
		        {
		            this.PlayScreenAnimation(MainMenuVariables.eAnimationControllerType.Menu2D, MainMenuVariables.eAnimationList.Outro);
		        }
		        else
		        {
		            ManagerSingleton<BladeScreenWipe>.Instance.WipeScreenToStateWithDelay(0f, BladeScreenWipe.eWipeState.Closed, () => { base.Hide(); this.OnLeft(); });
		        }
		    }

		    ManagerSingleton<FrontEndSceneManager>.Instance.On3dSceneAnimationFinished -= On3dSceneAnimationFinished;
		    ManagerSingleton<PromptsManager>.Instance.Clear();		}

		private void CloseSubMenuAnim()
		{
		    // Slides the container back by kAnimOffset over a 0.1 second tween, the duration
		    // argument of TweenPosition.Begin. OnSubMenuClosed runs once when it finishes, because
		    // the true argument removes the delegate after one call.
		    Vector3 subMenuTarget = _menuVariables.SubMenuContainer.gameObject.transform.localPosition - kAnimOffset;
		    TweenPosition tween = TweenPosition.Begin(_menuVariables.SubMenuContainer, kReflectionLockedAlpha, subMenuTarget);
		    tween.PlayForward();
		    EventDelegate.Add(tween.onFinished, OnSubMenuClosed, true);
		}

		private void OnSubMenuClosed()
		{
		    _subMenuClosed = true;
		    // Undoes the shift SetSubMenuDB applied. With 3 sub renderers the offset is 3 * -98 =
		    // -294, and subtracting it moves each button after the section up by 294. It reads the
		    // sub renderer count, so it comes before ClearSubMenu resets the sub list.
		    float xOffset = _subScrollList.Renderers.Count * kButtonDelta.y;
		    for (int z = (int)_currentSelection + 1; z < _scrollList.Renderers.Count; ++z)
		    {
		        _scrollList.Renderers[z].gameObject.transform.localPosition -= new Vector3(0f, xOffset, 0f);
		    }
		    ClearSubMenu();
		    UIScreenViewMgr.Instance.FocusController.UnsetFocus();
		    UIScreenViewMgr.Instance.FocusController.ResetDevicesMapping();
		    UIScreenViewMgr.Instance.FocusController.ResetFocusGroup(Device.UnityInputDevice1); //Reset to console
		    this.PlayScreenAnimation(MainMenuVariables.eAnimationControllerType.Menu2D, MainMenuVariables.eAnimationList.Outro);
		}

		public IEnumerator WaitForIntroThenAnimateSubMenu(MainMenuComponent.eMainMenuSection parentSection, List<CommonButtonData> subMenuData, int subSection)
		{
		    // Yields one frame at a time until the Intro clip has finished, then builds and
		    // focuses the sub-menu. subSection is read from _subMenuNav by FocusSubMenu, so it
		    // counts unlocked sub items only.
		    while (!_introAnimFinished)
		    {
		        yield return null;
		    }
		    this.SetSubMenuDB(parentSection, subMenuData);
		    this.FocusSubMenu((int) parentSection, subSection);
		}

		private void PlayScreenAnimation(MainMenuVariables.eAnimationControllerType controllerType, MainMenuVariables.eAnimationList animationType)
		{
		    int controllerIdx = (int)controllerType;
		    int clipIdx = (int)animationType;

		    // The enum values index the AnimationController array and the clip list directly, so
		    // the array order must match eAnimationControllerType.
		    if (_menuVariables.AnimationController != null && _menuVariables.AnimationController.Length > controllerIdx && _menuVariables.AnimationController[controllerIdx] != null)
		    {
		        PlayAnimation(_menuVariables.AnimationController[controllerIdx], clipIdx);
		    }
		    else
		    {
		        // Something has gone wrong.  Ensure we don't stay stuck by simulating an animation complete event.
		        OnAnimationFinished(animationType);
		    }
		}

	    private void OnAnimationFinished(MainMenuVariables.eAnimationList clip)
	    {
	        // Reached from the MenuVariables animation event and directly from
	        // PlayScreenAnimation's fallback. Intro's finish is where the back and generic input
	        // listeners are added and focus is activated. Outro's finish hides the screen.
	        switch (clip)
	        {
	            case MainMenuVariables.eAnimationList.Intro:
	                _introAnimFinished = true;
	                AddInputBackListener(OnBackInput);
	                AddInputGenericListener(OnGenericInput);
	                UIScreenViewMgr.Instance.FocusController.Activate();
	                DispatchEvent(UIEventID.eIntroAnimationComplete, PrimaryDevice);
	                break;

	            case MainMenuVariables.eAnimationList.Outro:
	                base.Hide();
	                this.OnLeft();
	                break;

	            case MainMenuVariables.eAnimationList.SubMenuOutro:

	                break;

	            case MainMenuVariables.eAnimationList.RefreshAnimationCallback:
	                break;
	        }
	    }

		private void On3dSceneAnimationFinished(FrontEndSceneManager.eAnimationList clip)
	    {
	        switch (clip)
	        {
	            // Stadium Intro completion is forwarded as an event. DoorsOpen starts the 2D menu
	            // intro that Show deferred.
	            case FrontEndSceneManager.eAnimationList.Intro:
	                DispatchEvent(UIEventID.eStadiumIntroFinished, this);
	                break;

	            case FrontEndSceneManager.eAnimationList.DoorsOpen:
	                this.PlayScreenAnimation(MainMenuVariables.eAnimationControllerType.Menu2D, MainMenuVariables.eAnimationList.Intro);
	                break;
	        }
	    }
		
	    /// <summary>
	    /// A popup over the menu (Options, the roster size ...) takes the controller's focus with it
	    /// as it leaves: the menu takes it back on the item its list focused last, and Options opens again.
	    /// </summary>
	    public override void Focus()
	    {
	        base.Focus();
	        _optionsMenuOpen = false;
	        // Focus is only restored when nothing holds it. SelectedIndex indexes the renderer
	        // list of the active list: the main list when _subMenuClosed, the sub list otherwise.
	        if (_introAnimFinished && UIScreenViewMgr.Instance.FocusController.GetFocus(PrimaryDevice) == null)
	        {
	            UIScrollList<CommonButtonData> list = _subMenuClosed ? _scrollList : _subScrollList;
	            UIScreenViewMgr.Instance.FocusController.SetFocusGroup(_subMenuClosed ? _mainMenuNav : _subMenuNav, PrimaryDevice, UINavigation.eLoopType.Vertical, UISound.SoundEvent.eGeneric, true);
	            UIScreenViewMgr.Instance.FocusController.SetFocus(list.Renderers[list.SelectedIndex].gameObject, PrimaryDevice, true);
	        }
	    }

	    public void SetLeaderboardPromptStatus(bool usable)
	    {
	        // The stored flag gates the leaderboard action in OnGenericInput, and the Y prompt is
	        // shown as usable or not to match.
	        _isLeaderboardsButtonVisible = usable;
	        ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eY_Button, usable);
	    }

	    protected override void Reset()
	    {
	        base.Reset();

	        // Handlers are removed from each button's listener before the map is dropped, since
	        // the listeners stay on the GameObjects.
	        if (_mainMenuInfos != null)
	        {
	            foreach (GameObject go in _mainMenuInfos.Keys)
	            {
	                UIEventDeviceListener.Get(go).onItemReleased -= OnMainMenuSelect;
	            }
	            _mainMenuInfos = null;
	        }
	        _mainMenuNav = null;

	        ResetSubMenu();
	    }

	    private void ResetSubMenu()
	    {
	        if (_subMenuInfos != null)
	        {
	            foreach (GameObject go in _subMenuInfos.Keys)
	            {
	                UIEventDeviceListener.Get(go).onItemPressed -= OnSubMenuSelect;
	            }
	            _subMenuInfos = null;
	        }
	        _subMenuNav = null;
	    }

	    protected override void ResolveAssets()
	    {
	        // Caches MainMenuVariables, sets the Back and Options prompts, then sets the
	        // leaderboard prompt from platform support.
	        _menuVariables = uiObject.GetComponent<MainMenuVariables>();
	        GameObject stadium = GameObject.FindGameObjectWithTag("MainMenusStadium");

	        Transform frontPanel = uiObject.transform.FindChild("MainMenuFrontPanel");

	        List<ButtonPrompt> buttonPrompts = new List<ButtonPrompt>(new ButtonPrompt[] {       //Store Values in List
	            new ButtonPrompt(PromptType.eB_Button, UILocalization.kPromptBack), 
	            new ButtonPrompt(PromptType.eX_Button, UILocalization.kOptionsLabel), 
	        });

	        ManagerSingleton<PromptsManager>.Instance.Set(buttonPrompts);

	        if (!Utils.CanDisplayLeaderboards())
	        {
	            SetLeaderboardPromptStatus(false);
	        }
	        else if (Utils.CanDisplayLeaderboards())
	        {
	            SetLeaderboardPromptStatus(true);
	        }

	        // Animation finish events from the menu object drive OnAnimationFinished; Destroy
	        // removes this handler.
	        _menuVariables.OnAnimationFinished += OnAnimationFinished;
	    }

	    protected void OnMainMenuSelect(GameObject source, Device device)
	    {
	        if (device == PrimaryDevice)
	        {
	            // A main-button press while a sub-menu is open backs out of it first, then selects
	            // the new section. The IsLocked flag is passed on.
	            if (!_subMenuClosed)
	            {
	                OnBackSelected(null, true);
	            }

	            OnItemSelected(_mainMenuInfos[source], device, _mainMenuInfos[source].IsLocked);
	        }
	    }

	    protected void OnSubMenuSelect(GameObject source, Device device)
	    {
	        if (device == PrimaryDevice)
	        {
	            // Locked sub items play the error sound instead of dispatching a selection.
	            if (!_subMenuInfos[source].IsLocked)
	            {
	                Game.EventData.ItemSelectionData data = new Game.EventData.ItemSelectionData(device, _subMenuInfos[source]);
	                DispatchEvent(UIEventID.eSubMenuItemSelection, data);
	                PlaySoundEvent(UISound.SoundType.eSelect);
	            }
	            else
	            {
	                PlaySoundEvent(UISound.SoundType.eError);
	            }
	        }
	    }

	    protected void OnBackInput(bool isDown, Device device)
	    {
	        // Back acts on press, while the generic actions in OnGenericInput act on release.
	        if (device == PrimaryDevice && isDown)
	        {
	            OnBackSelected(null, true);
	        }
	    }

	    protected void OnGenericInput(UIFocusController.GenericInputs input, bool isDown, Device device)
        {
            // Generic input is ignored while Options is open or the leaderboard screen is being
            // opened.
            if (_optionsMenuOpen || TransferingToLeaderboards)
	        {	            
                return;
            }

	        if (device == PrimaryDevice && !isDown)
	        {
	            switch (input)
	            {
	                case UIFocusController.GenericInputs.Action2:
	                {
	                    if (IsLeaderboardsButtonVisible)
	                    {
	                        // The pressing device's sign-in is checked before the leaderboard
	                        // event is dispatched.
	                        if (!Core.IsUserSignedIn((uint) device, true))
	                        {
	                            DisplaySignInMessage(UILocalization.kXboxLiveWarningTitle, UILocalization.kXboxLiveNoLeaderboards);
	                        }
	                        else
	                        {
	                            TransferingToLeaderboards = true;
	                            DispatchEvent(UIEventID.eShowLeaderboards, device);
	                        }
	                    }
	                    break;
	                }                 
	                
	                case UIFocusController.GenericInputs.Action1:
	                {
	                    // Cleared in Focus when Options has closed, in OnScrollListEvent when the next item
	                    // is selected, or in Show.
	                    _optionsMenuOpen = true;
	                    DispatchEvent(UIEventID.eOpenGameOptions, device);
	                    break;
	                }
	            }
	        }
	    }
	    
	    private void DisplaySignInMessage(string title, string message)
	    {
	    }
	    
	    public override void Destroy()
	    {
	        // Reset unhooks the button listeners. The animation handler is removed before the
	        // reference is cleared.
	        Reset();
	        _menuVariables.OnAnimationFinished -= OnAnimationFinished;
            _menuVariables = null;
	        base.Destroy();
	    }
	    
	    /// <summary>
	    /// These flags are only set here; other screens read them through the
	    /// TransitionToControllerScreen and TransitionToRosterListScreen properties.
	    /// </summary>
	    public void PrepForTransitionToControllerScreen()
	    {
	        _transitionToControllerScreen = true;
	    }

	    public void PrepForTransitionToRosterListScreen()
	    {
	        _transitionToRosterListScreen = true;
	    }

	    #region Set Menu Content
	    public void SetMainMenuDB(List<CommonButtonData> mainMenuData)
	    {
	        // Clears the open section and builds both scroll lists on the shared renderer prefab:
	        // the main list in MenuContainer, the sub list in SubMenuContainer.
	        _currentSelection = MainMenuComponent.eMainMenuSection.NoSelection;

	        this._mainMenuNav = new List<List<GameObject>> {new List<GameObject>()};
	        _mainMenuInfos = new Dictionary<GameObject, CommonButtonData>();
	        _scrollList = new UIScrollList<CommonButtonData>(_menuVariables.MenuContainer, _menuVariables.MainMenuRenderer, kNumberOfVisibleItems, kButtonDelta);
	        _subScrollList = new UIScrollList<CommonButtonData>(_menuVariables.SubMenuContainer, _menuVariables.MainMenuRenderer, kNumberOfVisibleItems, kButtonDelta);
	        
	        if (mainMenuData.Count > 0)
	        {
	            _scrollList.SetData(mainMenuData);
	        }
	        
	        this._mainMenuNav = new List<List<GameObject>>();
	        // Renderers are indexed by data position, so each data item needs a renderer. Locked
	        // items are dimmed to kLowAlpha and left out of _mainMenuInfos and _mainMenuNav.
	        for (int index = 0; index < mainMenuData.Count; ++index)
	        {
	            if (mainMenuData[index].IsLocked)
	            {
	                _scrollList.Renderers[index].GetComponent<UIObjectAlpha>().Alpha = kLowAlpha;
	            }
	            else
	            {
	                this._mainMenuNav.Add(new List<GameObject>() { _scrollList.Renderers[index].gameObject });
	                _mainMenuInfos.Add(_scrollList.Renderers[index].gameObject, mainMenuData[index]);
	            }
	        }

	        // With no data, no focus group is set.
	        if (mainMenuData.Count > 0)
	        {
	            UIScreenViewMgr.Instance.FocusController.SetFocusGroup(_mainMenuNav, PrimaryDevice, UINavigation.eLoopType.Vertical, UISound.SoundEvent.eGeneric, true);
	        }
	    }

	    public void SetSubMenuDB(MainMenuComponent.eMainMenuSection parentSection, List<CommonButtonData> subMenuData)
	    {
	        _currentSelection = parentSection;
	        
	        _subMenuNav = new List<List<GameObject>>();
	        _subMenuInfos = new Dictionary<GameObject, CommonButtonData>();
	        
	        // Placement example: for section 1, whose button sits at (0, -98, 0), the container
	        // lands at (-450, 350, 0) + (0, -98, 0) + (0, -98, 0) = (-450, 154, 0), then tweens to
	        // (-410, 154, 0).
	        _menuVariables.SubMenuContainer.gameObject.transform.localPosition = kSubMenuOrigin;
	        
	        if (subMenuData.Count > 0)
	        {
	            _subScrollList.SetData(subMenuData);
	        }
	        
	        // Move submenu to the proper location.
	        GameObject sectionButton = _scrollList.Renderers[(int)parentSection].gameObject;
	        _menuVariables.SubMenuContainer.gameObject.transform.localPosition += (sectionButton.transform.localPosition + kSubMenuDelta);
	        
	        // Offset submenu for animation.
	        Vector3 submenuTarget = _menuVariables.SubMenuContainer.gameObject.transform.localPosition + kAnimOffset;
	        TweenPosition.Begin(_menuVariables.SubMenuContainer, kReflectionLockedAlpha, submenuTarget);

	        // Offset main menu section for sub-menu room.
	        float xOffset = _subScrollList.Renderers.Count * kButtonDelta.y;
	        for (int z = (int) _currentSelection + 1; z < _scrollList.Renderers.Count; ++z)
	        {
	            _scrollList.Renderers[z].gameObject.transform.localPosition += new Vector3(0f, xOffset, 0f);
	        }

	        _subMenuNav = new List<List<GameObject>>();
	        for (int index = 0; index < subMenuData.Count; ++index)
	        {
	            if (subMenuData[index].IsLocked)
	            {
	                _subScrollList.Renderers[index].GetComponent<UIObjectAlpha>().Alpha = kLowAlpha;
	            }
	            else
	            {
	                _subMenuNav.Add(new List<GameObject> { _subScrollList.Renderers[index].gameObject });
	            }
	            // Locked sub items stay in the info map, so selecting one plays the error sound.
	            _subMenuInfos.Add(_subScrollList.Renderers[index].gameObject, subMenuData[index]);
	        }

	        // By putting this here, the user can't navigate subMenus where every item is disabled.
	        if (subMenuData.Count > 0)
	        {
	            UIScreenViewMgr.Instance.FocusController.SetFocusGroup(_subMenuNav, PrimaryDevice, UINavigation.eLoopType.Vertical, UISound.SoundEvent.eGeneric, true);
	        }
	    }

	    public void ClearSubMenu()
	    {
	        // Puts the container back on the main container and every main button back at z *
	        // kButtonDelta, which also clears any shift left by SetSubMenuDB.
	        _menuVariables.SubMenuContainer.gameObject.transform.localPosition = _menuVariables.MenuContainer.transform.localPosition;
	        _subScrollList.Reset();
	        for (int z = 0; z < _scrollList.Renderers.Count; ++z)
	        {
	            _scrollList.Renderers[z].gameObject.transform.localPosition = z * kButtonDelta;
	        }

	        if (_subMenuInfos != null)
	        {
	            _subMenuInfos.Clear();
	        }
	    }

	    public void FocusMainMenu(int selectedIndex)
	    {
	        // Focus returns to the main list. Scroll-list events are switched from the sub list to
	        // the main list and the direct release handlers are removed, so main selection arrives
	        // through OnScrollListEvent.
	        UIScreenViewMgr.Instance.FocusController.SetFocusGroup(_mainMenuNav, PrimaryDevice, UINavigation.eLoopType.Vertical, UISound.SoundEvent.eGeneric, true);
	        // selectedIndex is the section's place in the renderer list, locked items included (the
	        // navigation list holds unlocked items only).
	        UIScreenViewMgr.Instance.FocusController.SetFocus(_scrollList.Renderers[selectedIndex].gameObject, PrimaryDevice, true);
	        _scrollList.Renderers[selectedIndex].GetComponentInChildren<UILabel>().color = ManagerSingleton<MenuColors>.Instance.FocusTextColor;

	        _subScrollList.OnScrollListEvent -= OnScrollListEvent;
	        _scrollList.OnScrollListEvent += OnScrollListEvent;

	        foreach (GameObject go in _mainMenuInfos.Keys)
	        {
	            UIEventDeviceListener.Get(go).onItemReleased -= OnMainMenuSelect;
	        }

	        if (_subMenuInfos != null)
	        {
	            _subMenuInfos.Clear();
	        }
	        _subMenuClosed = true;
	    }

	    public void FocusSubMenu(int mainSectionIndex, int selectedIndex)
	    {
	        // selectedIndex indexes _subMenuNav, which holds unlocked items only. The parent
	        // section's button is released and given the focused sprite and text colour, so it
	        // stays highlighted while focus is in the sub-menu.
	        UIScreenViewMgr.Instance.FocusController.SetFocusGroup(_subMenuNav, PrimaryDevice, UINavigation.eLoopType.Vertical, UISound.SoundEvent.eGeneric, true);
	        UIScreenViewMgr.Instance.FocusController.SetFocus(_subMenuNav[selectedIndex][0], PrimaryDevice, true);
	        _subMenuNav[selectedIndex][0].GetComponentInChildren<UILabel>().color = ManagerSingleton<MenuColors>.Instance.FocusTextColor;

	        UICamera.Notify(_scrollList.Renderers[mainSectionIndex].gameObject, "OnPress", false);
	        _scrollList.Renderers[mainSectionIndex].GetComponentInChildren<UISprite>().spriteName = kFocusedButtonSprite;
	        _scrollList.Renderers[mainSectionIndex].GetComponentInChildren<UILabel>().color = ManagerSingleton<MenuColors>.Instance.FocusTextColor;

	        // While a sub-menu is open, sub-list events drive selection. Main buttons react to
	        // release through OnMainMenuSelect, which closes the sub-menu first.
	        _subScrollList.OnScrollListEvent += OnScrollListEvent;
	        _scrollList.OnScrollListEvent -= OnScrollListEvent;

	        foreach (GameObject go in _mainMenuInfos.Keys)
	        {
	            UIEventDeviceListener.Get(go).onItemReleased += OnMainMenuSelect;
	        }
	        _subMenuClosed = false;
	    }
	    #endregion

	    protected void OnScrollListEvent(eScrollListEvents scrollListEvent, UIScrollList<CommonButtonData> scrollList, Device device, object obj)
	    {
	        // While Options is open, only ItemSelected gets through; it clears the flag and is
	        // then handled normally.
	        if (_optionsMenuOpen)
	        {
	            if (scrollListEvent == eScrollListEvents.ItemSelected)
	            {
	                Log.Network("settings _optionsMenuOpen back to false");
	                _optionsMenuOpen = false;
	            }
	            else
	            {
	                return;
	            }
	        }
	        switch (scrollListEvent)
	        {
	            case eScrollListEvents.ItemSelected:
	            {
	                // obj carries the data index of the selected item. A reverse lookup by value
	                // finds its renderer. The key is null if a main item is locked or the value isn't
	                // found.
	                CommonButtonData buttonData = scrollList.Data[(int)obj];
	                
	                if (scrollList == _subScrollList)
	                {
	                    this.OnSubMenuSelect(_subMenuInfos.FirstOrDefault(x => x.Value == buttonData).Key, device);
	                }
	                else if (scrollList == _scrollList)
	                {
	                    this.OnMainMenuSelect(_mainMenuInfos.FirstOrDefault(x => x.Value == buttonData).Key, device); 
	                }
	                break;
	            }

	            case eScrollListEvents.ItemFocused:
	                break;

	            case eScrollListEvents.ItemUnfocused:
	                break;
	        }
	    }
	}
}
