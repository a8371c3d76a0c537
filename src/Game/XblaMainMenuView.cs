/*
 * Drives the main menu screen: a vertically looping scroll list of buttons built from
 * CommonButtonData, with prompts for options and leaderboards. Show plays the 2D intro right away
 * or waits for the 3D scene's DoorsOpen clip. When the intro finishes, input and focus are wired.
 * Hide tears down input at once and starts the outro, and base.Hide and OnLeft run only when the
 * outro finishes. SetMainMenuDB must run after ResolveAssets and before any focus or selection
 * call, because it builds the scroll list, nav grid and button map that those calls read.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using GameFramework;
using UnityEngine;

namespace Game
{
    public class XblaMainMenuView : UIScreenView
    {
        /// <summary>
        /// Alpha given to the renderers of locked entries, which leaves them faint but visible.
        /// </summary>
        protected const float kLockedAlpha = 0.3f;
        protected XblaMainMenuVariables _menuVariables;
        /// <summary>
        /// Passed to UIScrollList as the spacing between button renderers, so each button steps 98
        /// units downward.
        /// </summary>
        protected readonly Vector3 kButtonDelta = new Vector3(0.0f, -98.0f, 0.0f);
        /// <summary>
        /// Maps each unlocked button's renderer GameObject to its data; locked entries have no key,
        /// so looking one up with the indexer throws.
        /// </summary>
        protected Dictionary<GameObject, CommonButtonData> _mainMenuInfos;
        protected UIScrollList<CommonButtonData> _scrollList;
        /// <summary>
        /// Focus grid for the focus controller: one single-item row per unlocked button, kept in
        /// list order.
        /// </summary>
        protected List<List<GameObject>> _mainMenuNav;

        private bool _optionsMenuOpen;
        private bool _isLeaderboardsButtonVisible;
        private bool _transitionToControllerScreen;
        private bool _transitionToRosterListScreen;
        /// <summary>
        /// Set when leaderboards are requested and cleared in Show; while it is true, generic input
        /// is ignored.
        /// </summary>
        public  bool TransferingToLeaderboards;
        
        public bool IsLeaderboardsButtonVisible
        {
            get { return _isLeaderboardsButtonVisible; }
        }

        public bool TransitionToControllerScreen
        {
            get{ return _transitionToControllerScreen; }
        }

        public bool TransitionToRosterListScreen
        {
            get{ return _transitionToRosterListScreen; }
        }

        public XblaMainMenuView(UIScreenID uiScreenId, UnityEngine.Object prefab, GameObject destObj) : base(uiScreenId, prefab, destObj)
        {
        }

        public override GameFramework.Device PrimaryDevice
        {
            // Read from the session's main user on every access; the setter stores nothing.
            get{ return ManagerSingleton<GlobalData>.Instance.Session.MainUser.Device; }
            set {}
        }

        public override void Show()
        {
            // Both overlay flags are reset on every Show, so the screen accepts generic input
            // again after returning from options or leaderboards.
            _optionsMenuOpen = false;
            TransferingToLeaderboards = false;
            base.Show();

            SetCommonBackgroundVisibility(false);

            // When the stadium animator reports None, the intro starts now; otherwise
            // On3dSceneAnimationFinished starts it once DoorsOpen finishes.
            if(ManagerSingleton<FrontEndSceneManager>.Instance.GetCurrentAnimatorState(FrontEndSceneManager.eAnimationControllerType.Stadium) == FrontEndSceneManager.eAnimationList.None)
            {
                PlayScreenAnimation(XblaMainMenuVariables.eAnimationControllerType.XBLAMainMenu2D, XblaMainMenuVariables.eAnimationList.Intro);
            }

            ManagerSingleton<FrontEndSceneManager>.Instance.On3dSceneAnimationFinished += On3dSceneAnimationFinished;
            // Subscribes through the factory's shared instance; Hide removes the same handler.
            UIScreenFactory.XblaMainMenuViewInstance.OnUIScreenViewEvent += OnUICallback;
            OnEntered();
        }

        public override void Hide()
        {
            // Input and focus are torn down immediately, so no input is handled while the outro
            // plays.
            RemoveInputGenericListener();
            RemoveInputBackListener();
            UIScreenViewMgr.Instance.FocusController.Deactivate();
            ResetFocus();
            ManagerSingleton<FrontEndSceneManager>.Instance.On3dSceneAnimationFinished -= On3dSceneAnimationFinished;
            UIScreenFactory.XblaMainMenuViewInstance.OnUIScreenViewEvent -= OnUICallback;
            ManagerSingleton<PromptsManager>.Instance.Clear();
            
            // base.Hide and OnLeft wait for the Outro callback in OnAnimationFinished, which
            // arrives only if the animator at index 0 exists and plays the clip.
            PlayScreenAnimation(XblaMainMenuVariables.eAnimationControllerType.XBLAMainMenu2D, XblaMainMenuVariables.eAnimationList.Outro);
        }

        protected void OnBackInput(bool isDown, GameFramework.Device device)
        {
            // Ignores releases and input from any device other than the primary one.
            if(device == PrimaryDevice && isDown)
            {
                OnBackSelected(null);
            }
        }
        
        private void OnUICallback(UIEventID eventId, object obj)
        {
            //If it's during any videoplayback
            if ((ManagerSingleton<GlobalData>.Instance.IsVideoPlaying == true) || (ManagerSingleton<GlobalData>.Instance.Session.IsReady == false))
            {
                return;
            }

            switch (eventId)
            {
            case UIEventID.eScreenFocused:
                // Options, when open, has closed.
                _optionsMenuOpen = false;
                // Returning from options restores focus to the first button, but only when the
                // primary device has nothing focused.
                if (UIScreenViewMgr.Instance.FocusController.GetFocus(PrimaryDevice) == null)
                {
                    FocusMainMenu(0);
                }
                break;
            }
        }

        /// <summary>
        /// Starts playing the screen animation
        /// </summary>
        /// <param name="controllerType">The type of animator controller</param>
        /// <param name="animationType">The animation clip to play</param>
        private void PlayScreenAnimation(XblaMainMenuVariables.eAnimationControllerType controllerType, XblaMainMenuVariables.eAnimationList animationType)
        {
            // The enum values act as numbers: controllerType picks the animator and animationType
            // becomes the clip, so XBLAMainMenu2D with Outro gives animator 0 and clip 1.
            int index = (int)controllerType;
            int clip = (int)animationType;

            // A missing array, a too-short array or a null slot makes the call do nothing instead
            // of throwing.
            if( _menuVariables.AnimationController != null
                && _menuVariables.AnimationController.Length > index
                && _menuVariables.AnimationController[index] != null)
            {
                PlayAnimation(_menuVariables.AnimationController[index], clip);
            }
        }
        
        private void OnAnimationFinished(XblaMainMenuVariables.eAnimationList clip)
        {
            switch (clip)
            {
            case XblaMainMenuVariables.eAnimationList.Intro:
                // Input is wired only after the intro finishes, so this screen does not handle
                // presses made during the intro.
                AddInputGenericListener(OnGenericInput);
                AddInputBackListener(OnBackInput);
                UIScreenViewMgr.Instance.FocusController.Activate();
                if(UIScreenViewMgr.Instance.FocusController.GetFocus(PrimaryDevice) == null)
                {
                    FocusMainMenu(0);
                }
                break;
            case XblaMainMenuVariables.eAnimationList.Outro:
                // Removes the handler that FocusMainMenu added; this requires _scrollList to exist
                // from SetMainMenuDB.
                _scrollList.OnScrollListEvent -= OnScrollListEvent;
                base.Hide();
                OnLeft();
                break;
            }

        }

        private void On3dSceneAnimationFinished(FrontEndSceneManager.eAnimationList clip)
        {
            switch (clip)
            {
                case FrontEndSceneManager.eAnimationList.Intro:
                    // The end of the 3D intro is forwarded as an event, with this view as the
                    // payload.
                    DispatchEvent(UIEventID.eStadiumIntroFinished, this);
                    break;
                case FrontEndSceneManager.eAnimationList.DoorsOpen:
                    PlayScreenAnimation(XblaMainMenuVariables.eAnimationControllerType.XBLAMainMenu2D, XblaMainMenuVariables.eAnimationList.Intro);
                    break;
            }
        }

        protected override void Reset()
        {
            base.Reset();
            // Unhooks any onItemPressed handlers from the button objects before the map is
            // dropped.
            if(_mainMenuInfos != null)
            {
                foreach(var kvp in _mainMenuInfos)
                {
                    UIEventDeviceListener.Get(kvp.Key).onItemPressed -= OnMainMenuSelect;
                }
                _mainMenuInfos = null;
            }
            _mainMenuNav = null;
        }

        private void OnNewAddUser(User user, bool isMainUser)
        {
            // Only the main user's name is shown; a null profile name shows the literal text
            // NullProfile.
            if(isMainUser)
            {
                if(user.Profile.Name != null)
                {
                    _menuVariables.GamerTag.text = user.Profile.Name;
                }
                else
                {
                    _menuVariables.GamerTag.text = "NullProfile";
                }
            }
        }

        // Resolve the various assets associated with this screen
        protected override void ResolveAssets()
        {
            _menuVariables = uiObject.GetComponent<XblaMainMenuVariables>();
            // This subscription is matched by the removal in Destroy.
            _menuVariables.OnAnimationFinished += OnAnimationFinished;

            Transform panel = uiObject.transform.FindChild("XblaMainMenuFrontPanel");

			// Only the X prompt is registered here; the Y prompt's usability is set just below.
			List<ButtonPrompt> navPrompts = new List<ButtonPrompt>{
				new ButtonPrompt(PromptType.eX_Button, UILocalization.kOptionsLabel)
			};
			
			ManagerSingleton<PromptsManager>.Instance.Set(navPrompts, true);

            // The leaderboard availability check decides both the stored flag and whether the Y
            // prompt is usable.
            if(!Utils.CanDisplayLeaderboards())
            {
                SetLeaderboardPromptStatus(false);
            }
            else if( Utils.CanDisplayLeaderboards() )
            {
                SetLeaderboardPromptStatus(true);
            }
            
            GameObject stadium = GameObject.FindGameObjectWithTag("MainMenusStadium");
        }

        protected void OnMainMenuSelect(GameObject source, GameFramework.Device device)
        {
            if (device == PrimaryDevice)
            {
                // Throws KeyNotFoundException if source is not an unlocked button in
                // _mainMenuInfos.
                OnItemSelected(_mainMenuInfos[source], device, _mainMenuInfos[source].IsLocked);
            }
        }
        protected void OnGenericInput(UIFocusController.GenericInputs input, bool isDown, GameFramework.Device device)
        {
            //--- Step 1:  Check under any overlay screens
            if(_optionsMenuOpen || TransferingToLeaderboards)
            {
                return;  
            }   

            //--- Step 2:  The input was not handled by an overlay screen, handle base screen input
            if( !isDown )
            {
                switch( input )
                {
                    // Action2 requests leaderboards only while the Y prompt is usable; the flag
                    // then blocks generic input until the next Show.
                    case UIFocusController.GenericInputs.Action2:
                    {
                        if(_isLeaderboardsButtonVisible)
                        {
                            TransferingToLeaderboards = true;
                            DispatchEvent(UIEventID.eLeaderboardRequest, device);
                        }
                        break;
                    }
                    case UIFocusController.GenericInputs.Action1:
                    {
                        // The flag is cleared again by a screen-focused event or by a scroll-list
                        // selection.
                        _optionsMenuOpen = true;
                        DispatchEvent(UIEventID.eOpenGameOptions, device);
                        break;
                    }
                }
            }
        }

        // Perform any cleanup necessary to destroy this screen
        public override void Destroy()
        {
            // Reset unhooks the button handlers before the animation subscription and the
            // component reference are dropped.
            Reset();
            _menuVariables.OnAnimationFinished -= OnAnimationFinished;
            _menuVariables = null;
            
            base.Destroy();
        }

        public void PrepForTransitionToControllerScreen()
        {
            // Only sets the flag; the matching property exposes it to callers.
            _transitionToControllerScreen = true;
        }

        public void PrepForTransitionToRosterListScreen()
        {
            _transitionToRosterListScreen = true;
        }

        public void SetMainMenuDB( List<CommonButtonData> mainMenuData )
        {
            _mainMenuNav = new List<List<GameObject>> { new List<GameObject>() };
            _mainMenuInfos = new Dictionary<GameObject, CommonButtonData>();
            // Sized to the data count; Renderers is indexed the same way as mainMenuData in the
            // loop below.
            _scrollList = new UIScrollList<CommonButtonData>(_menuVariables.XBLAMainMenuContainer, _menuVariables.XBLAMainMenuRenderer, mainMenuData.Count, kButtonDelta);
            if(mainMenuData.Count > 0) 
            { 
                _scrollList.SetData( mainMenuData ); 
            }

            _mainMenuNav = new List<List<GameObject>>();
            // Example: data [A, B locked, C] fades B to 0.3 and builds rows [A] and [C], so focus
            // index 1 means C.
            for(int i = 0; i < mainMenuData.Count; i++)
            {
                if(mainMenuData[i].IsLocked)
                {
                    _scrollList.Renderers[i].GetComponent<UIObjectAlpha>().Alpha = kLockedAlpha;
                }
                else
                {
                    _mainMenuNav.Add(new List<GameObject>() { _scrollList.Renderers[i].gameObject});
                    _mainMenuInfos.Add( _scrollList.Renderers[i].gameObject, mainMenuData[i] );
                }
            }

            if(mainMenuData.Count > 0) 
            { 
                // With no data, no focus group is set; FocusMainMenu(0) needs at least one
                // unlocked entry to have a row to index.
                UIScreenViewMgr.Instance.FocusController.SetFocusGroup(_mainMenuNav, PrimaryDevice, UINavigation.eLoopType.Vertical); 
            }
        }

        public void FocusMainMenu( int selectedIndex )
        {
            UIScreenViewMgr.Instance.FocusController.SetFocusGroup( _mainMenuNav, PrimaryDevice, UINavigation.eLoopType.Vertical );
            // selectedIndex counts unlocked entries only, because locked entries have no row.
            UIScreenViewMgr.Instance.FocusController.SetFocus( _mainMenuNav[selectedIndex][0], PrimaryDevice );
            // Scroll-list events are handled from the first focus onward; the outro removes the
            // handler.
            _scrollList.OnScrollListEvent += OnScrollListEvent;
        }

        // When a new primary device connects this function gets called, if there was no previous primary device the old one will be null
        public void SetPrimaryDevice(GameFramework.Device primaryDevice)
        {
            //--- Step 1:  Hold a copy of who has the current focus 
            GameObject currentFocus = UIScreenViewMgr.Instance.FocusController.GetFocus(PrimaryDevice);

            //--- Step 2:  Assign the new primary device
            PrimaryDevice = primaryDevice;

            //--- Step 3:  Reset the focus controller
            ResetFocus();

            //--- Step 4:  Set the new focus group
            UIScreenViewMgr.Instance.FocusController.SetFocusGroup( _mainMenuNav, PrimaryDevice, UINavigation.eLoopType.Vertical );

            //--- Step 5:  Re-apply the current item focused with this new device
            UIScreenViewMgr.Instance.FocusController.SetFocus(currentFocus, PrimaryDevice);           
        }

        private void ResetFocus()
        {
            // Used by Hide and SetPrimaryDevice; the group reset always targets UnityInputDevice1,
            // whatever PrimaryDevice is.
            UIScreenViewMgr.Instance.FocusController.UnsetFocus();
            UIScreenViewMgr.Instance.FocusController.ResetDevicesMapping();
            UIScreenViewMgr.Instance.FocusController.ResetFocusGroup(GameFramework.Device.UnityInputDevice1);
        }

        public void SetLeaderboardPromptStatus(bool usable)
        {
            _isLeaderboardsButtonVisible = usable;
            // Keeps the Y prompt's usability and the Action2 check in agreement.
            ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eY_Button, usable);
        }


        protected void OnScrollListEvent(eScrollListEvents scrollListEvent, UIScrollList<CommonButtonData> scrollList, Device device, object obj)
        {
            // While options is open, only an item selection gets through, and it also marks
            // options as closed.
            if(_optionsMenuOpen)
            {
                if(scrollListEvent == eScrollListEvents.ItemSelected)
                {
                    _optionsMenuOpen = false;
                }
                else return;
            }

            switch(scrollListEvent)
            {
                case eScrollListEvents.ItemSelected:
                    // obj carries the selected position in scrollList.Data as a boxed int.
                    CommonButtonData buttonData = scrollList.Data[(int)obj];
                    // Finds the renderer by data reference; a locked entry has no match, so the
                    // default pair's null key makes the indexer below throw.
                    GameObject source = _mainMenuInfos.Where(x => x.Value == buttonData).FirstOrDefault().Key;
                    OnItemSelected( _mainMenuInfos[source], device, _mainMenuInfos[source].IsLocked );
                    break;
                case eScrollListEvents.ItemFocused:
                    break;
                case eScrollListEvents.ItemUnfocused:
                    break;

            }
        }
    }
}
