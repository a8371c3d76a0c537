/*
 * Drives a roster picker screen that lists saved rosters in one of three modes: choosing a roster
 * (Select), loading or deleting one (LoadDelete), or picking a slot to save into (Save).
 * PopulateScreen first fixes where each fixed entry goes with SetupListIndexes, then asks the main
 * user to reload rosters. The reload callback, LoadRosterListData, builds the row data, fills the
 * scroll list, sets focus and turns input back on. While a load, save or delete is pending,
 * ActivateWaitIcon detaches input and scroll handlers and DeactivateWaitIcon reattaches them, so
 * these calls come in pairs. Confirm and delete inputs are read on button release and turned into
 * roster changes or UI events.
 */
using System;
using System.Collections.Generic;
using GameFramework;
using Game.SaveGame;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Preload and PopulateScreen both branch on CurrentScreenMode, so the mode must be set before
    /// either is called.
    /// </summary>
    public class ManageRosterListView : UIScreenView
    {
        /// <summary>
        /// None lists only user rosters, starting at row 0, and shows just the back prompt.
        /// </summary>
        public enum eScreenMode
        {
            None,
            LoadDelete,
            Save,
            Select,
        }

        /// <summary>
        /// Chooses which sub-icon ActivateWaitIcon shows beside the shared wait icon; deleting a
        /// roster also uses Save.
        /// </summary>
        public enum eWaitIconType
        {
            Load,
            Save
        }
        /// <summary>
        /// The values index _rosterTypeIndexPosition and Count sizes that array. The order matters
        /// because EditableIndex reads slot 3, which is UserRosters.
        /// </summary>
        private enum eRosterGroupType
        {
            DefaultRoster,
            DownloadedRoster,
            CreateNewRoster,
            UserRosters,
            Count
        }

        private ManageRosterListView.eScreenMode _screenMode = ManageRosterListView.eScreenMode.None;

        /// <summary>
        /// Name of the row under the cursor, refreshed on every handled release in OnGenericInput.
        /// In Save mode, confirming Create New replaces it with a generated unique name, which
        /// SaveSelectedRosterWithCurrentList later saves under.
        /// </summary>
        private string _selectedRoster;

        private UIScrollList<RosterData> _rosterList;
        protected ManageRosterListVariables _menuVariables;
        /// <summary>
        /// Row under the cursor, fed by scroll list Index events and reset in LoadRosterListData.
        /// It is -1 until a list has loaded, and OnGenericInput treats that value as no selection.
        /// </summary>
        private int _index = -1;
        private List<RosterData> _rosterData = new List<RosterData>();
        private readonly static int _kNumberOfVisibleItems = 12;

        /// <summary>
        /// Offset between row buttons: each row sits 60 units below the previous one.
        /// </summary>
        private readonly static Vector3 _kRosterListButtonDelta = new Vector3(0.0f, -60.0f, 0.0f);
        /// <summary>
        /// Focus grid for the focus controller: one single-item row per scroll list renderer,
        /// rebuilt on every list load.
        /// </summary>
        private List<List<GameObject>> _rosterNav = null;
        private eRosterType rosterType;
        /// <summary>
        /// Start row of each group, indexed by eRosterGroupType; -1 marks a group absent in the
        /// current mode. For LoadDelete with a downloadable roster it holds Default 0, Downloaded
        /// 1, CreateNew -1, UserRosters 2.
        /// </summary>
        int[] _rosterTypeIndexPosition = new int[((int)ManageRosterListView.eRosterGroupType.Count)];

        public ManageRosterListView(UIScreenID uiScreenId, UnityEngine.Object prefab, GameObject destObj)
            : base(uiScreenId, prefab, destObj)
        {
        }

        /// <summary>
        /// Returns -1 for a group not shown in this mode, so equality tests against a loaded _index
        /// never match it.
        /// </summary>
        private int GetIndexPosForType(ManageRosterListView.eRosterGroupType type)
        {
            return _rosterTypeIndexPosition[(int)type];
        }

        public ManageRosterListView.eScreenMode CurrentScreenMode
        {
            get { return _screenMode; }
            set { _screenMode = value; }
        }

        public string SelectedRoster
        {
            get { return _selectedRoster; }
            private set { _selectedRoster = value; }
        }

        /// <summary>
        /// True for rows at or past the first user roster row; slot 3 is UserRosters.
        /// </summary>
        private bool EditableIndex(int index)
        {
            return index >= _rosterTypeIndexPosition[3];
        }

        /// <summary>
        /// Marks every group absent before SetupListIndexes assigns the groups the current mode
        /// shows. ConvertAll returns a new array of the same length.
        /// </summary>
        private void InitializeRosterIndexList()
        {
            _rosterTypeIndexPosition = Array.ConvertAll(_rosterTypeIndexPosition, x => -1);
        }
        
        // Save the current selected roster with current team list
        public void SaveSelectedRosterWithCurrentList(Action callback)
        {
            // This method never calls DeactivateWaitIcon, so input stays detached until something
            // else calls it, for example the callback passed in.
            ActivateWaitIcon(eWaitIconType.Save);
            var name = SelectedRoster;
            // The active name is set before saving, so CreateRosterNameList flags this roster as
            // active on the next rebuild.
            ManagerSingleton<GlobalData>.Instance.Session.MainUser.SetActiveRosterName(name);
            ManagerSingleton<GlobalData>.Instance.Session.MainUser.SaveCurrentTeamListAsRoster(name, ManagerSingleton<GlobalData>.Instance.Session.MainUser.Options.RosterType, callback);
        }

        /// <summary>
        /// Blocks list scrolling, back input and generic input while a load or save is pending,
        /// then shows the wait icon with one of its two sub-icons. Removing an event handler that
        /// is not attached has no effect.
        /// </summary>
        private void ActivateWaitIcon(ManageRosterListView.eWaitIconType iconType)
        {
            _rosterList.OnScrollListEvent -= new UIScrollList<RosterData>.ScrollListEvent(this.OnScrollListEvent);
            RemoveInputBackListener();
            RemoveInputGenericListener();
            
            _menuVariables.WaitIcon.SetActive(true);
            if (iconType == ManageRosterListView.eWaitIconType.Load)
            {
                _menuVariables.LoadIcon.SetActive(true);
                _menuVariables.SaveIcon.SetActive(false);
            }
            else
            {
                _menuVariables.LoadIcon.SetActive(false);
                _menuVariables.SaveIcon.SetActive(true);
            }
        }

        /// <summary>
        /// Reverse of ActivateWaitIcon: hides the icon and reattaches the three handlers. Each
        /// ActivateWaitIcon should be matched by exactly one call here, because the scroll handler
        /// is added with += and a second call would subscribe it twice.
        /// </summary>
        public void DeactivateWaitIcon()
        {
            _menuVariables.WaitIcon.SetActive(false);
            AddInputBackListener(this.OnBackInput);
            AddInputGenericListener(this.OnGenericInput);
            _rosterList.OnScrollListEvent += new UIScrollList<RosterData>.ScrollListEvent(this.OnScrollListEvent);
        }

        /// <summary>
        /// Select and LoadDelete put the original roster at 0 and, when one is available, the
        /// downloaded roster at 1. Save puts Create New at 0. User rosters follow at the next free
        /// row, so Select with no downloadable roster gives Default 0 and UserRosters 1.
        /// </summary>
        private void SetupListIndexes()
        {
            InitializeRosterIndexList();
            
            int index = 0;
            
            if (CurrentScreenMode == ManageRosterListView.eScreenMode.Select)
            {
                _rosterTypeIndexPosition[(int)ManageRosterListView.eRosterGroupType.DefaultRoster] = index++;
                if (RosterUtils.HasDownloadableRoster)
                {
                    _rosterTypeIndexPosition[(int)ManageRosterListView.eRosterGroupType.DownloadedRoster] = index++;
                }
                
            }
            else if (CurrentScreenMode == ManageRosterListView.eScreenMode.LoadDelete)
            {
                _rosterTypeIndexPosition[(int)ManageRosterListView.eRosterGroupType.DefaultRoster] = index++;

                if(RosterUtils.HasDownloadableRoster)
                {
                    _rosterTypeIndexPosition[(int)ManageRosterListView.eRosterGroupType.DownloadedRoster] = index++;
                }
            }
            else if (CurrentScreenMode == ManageRosterListView.eScreenMode.Save)
            {
                _rosterTypeIndexPosition[(int)ManageRosterListView.eRosterGroupType.CreateNewRoster] = index++;
            }
            // Set in every mode, including None, where user rosters start at 0.
            _rosterTypeIndexPosition[(int)ManageRosterListView.eRosterGroupType.UserRosters] = index;
        }

        /// <summary>
        /// LoadRosterListData runs as the reload callback and turns input back on.
        /// </summary>
        private void ReloadUserRosterList()
        {
            ActivateWaitIcon(eWaitIconType.Load);
            ManagerSingleton<GlobalData>.Instance.Session.MainUser.ReloadRosters(this.LoadRosterListData);
        }

        /// <summary>
        /// Builds _rosterData from the user's saved rosters, then inserts the fixed rows at the
        /// positions from SetupListIndexes, so that method must run first. A row is flagged active
        /// when its name equals the active roster name. The original roster counts as active when
        /// that name is null, which ResetRosterToDefault sets.
        /// </summary>
        private void CreateRosterNameList()
        {
            _rosterData = new List<RosterData>();
            var widgetRoster = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveRosterName;

            List<RBIRoster> rosters = ManagerSingleton<GlobalData>.Instance.Session.MainUser.Rosters.UserRosters;
            // Populate Rosters
            foreach (RBIRoster roster in rosters)
            {
                _rosterData.Add(new RosterData(roster.Name, roster.Name == widgetRoster, roster.SaveDate));
            }

            // Default is inserted before Downloaded so both land where SetupListIndexes put them.
            // With user rosters A and B the list becomes Original, Downloaded, A, B, matching
            // positions 0, 1 and 2.
            if (CurrentScreenMode == eScreenMode.Select)
            {
                int defaultRosterIndex = GetIndexPosForType(ManageRosterListView.eRosterGroupType.DefaultRoster);
                if (defaultRosterIndex > -1)
                {
                    _rosterData.Insert(defaultRosterIndex, new RosterData(UILocalization.kOriginalRosterName, widgetRoster == null));
                }

                int downloadRosterIndex = GetIndexPosForType(ManageRosterListView.eRosterGroupType.DownloadedRoster);
                if (downloadRosterIndex > -1)
                {
                    // The downloaded row is active when the active name equals its name, which
                    // SetRostersToDownloadedRoster sets.
                    _rosterData.Insert(downloadRosterIndex, new RosterData(UILocalization.kDownloadedRosterName, UILocalization.kDownloadedRosterName == widgetRoster));
                }
            }
            else if (CurrentScreenMode == eScreenMode.LoadDelete)
            {
                int defaultRosterIndex = GetIndexPosForType(ManageRosterListView.eRosterGroupType.DefaultRoster);
                if (defaultRosterIndex > -1)
                {
                    _rosterData.Insert(defaultRosterIndex, new RosterData(UILocalization.kOriginalRosterName, widgetRoster == null));
                }

                int downloadRosterIndex = GetIndexPosForType(ManageRosterListView.eRosterGroupType.DownloadedRoster);
                if (downloadRosterIndex > -1)
                {
                    _rosterData.Insert(downloadRosterIndex, new RosterData(UILocalization.kDownloadedRosterName, UILocalization.kDownloadedRosterName == widgetRoster));
                }
            }
            else if (CurrentScreenMode == eScreenMode.Save)
            {
                // Add the 'Create New...' option
                int createNewIndex = GetIndexPosForType(ManageRosterListView.eRosterGroupType.CreateNewRoster);
                if (createNewIndex > -1)
                {
                    _rosterData.Insert(createNewIndex, UILocalization.kRosterCreateNewName);
                }
            }
        }

        /// <summary>
        /// Hide removes the scroll handler, but Show does not add it back; it returns when
        /// LoadRosterListData calls DeactivateWaitIcon.
        /// </summary>
        public override void Show()
        {
            base.Show();

            SetCommonBackgroundVisibility(true);

            UIScreenViewMgr.Instance.FocusController.Activate();
            AddInputBackListener(this.OnBackInput);
            AddInputGenericListener(this.OnGenericInput);
            OnEntered();
        }

        /// <summary>
        /// Detaches every handler and clears the button prompts before base.Hide, then reports
        /// OnLeft last.
        /// </summary>
        public override void Hide()
        {
            _rosterList.OnScrollListEvent -= new UIScrollList<RosterData>.ScrollListEvent(this.OnScrollListEvent);
            RemoveInputBackListener();
            RemoveInputGenericListener();
            UIScreenViewMgr.Instance.FocusController.Deactivate();
            ManagerSingleton<PromptsManager>.Instance.Clear();
            base.Hide();
            OnLeft();
        }

        /// <summary>
        /// Init and every wait-icon call read _menuVariables, so this must have run before them.
        /// </summary>
        protected override void ResolveAssets()
        {
            var frontPanel = uiObject.transform.FindChild("ManageRosterListFrontPanel");
            _menuVariables = uiObject.GetComponent<ManageRosterListVariables>();
        }

        /// <summary>
        /// Acts on press (isDown true), unlike OnGenericInput, which acts on release. Only the
        /// primary device can go back.
        /// </summary>
        private void OnBackInput(bool isDown, Device device)
        {
            if (isDown && device == PrimaryDevice)
            {
                OnBackSelected(null, true);
            }
        }

        /// <summary>
        /// Resets the base view before dropping the variables reference, then lets the base destroy
        /// the UI.
        /// </summary>
        public override void Destroy()
        {
            base.Reset();
            _menuVariables = null;
            base.Destroy();
        }

        /// <summary>
        /// Builds the scroll list inside the variables' container from the renderer prefab, with 12
        /// visible rows and the 60-unit downward step, and starts listening for its events.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            _rosterList = new UIScrollList<RosterData>(
                _menuVariables.RosterListContainer,
                _menuVariables.RendererPrefab,
                ManageRosterListView._kNumberOfVisibleItems,
                ManageRosterListView._kRosterListButtonDelta,
                false);

            _rosterList.OnScrollListEvent += new UIScrollList<RosterData>.ScrollListEvent(this.OnScrollListEvent);
        }

        /// <summary>
        /// Clears the old prompts, picks the button prompts and title for the current mode, then
        /// pushes the prompts. Select and Save offer back and select, and LoadDelete adds load and
        /// delete. Any other mode offers only back and leaves the title as it was.
        /// </summary>
        public void Preload()
        {
            ManagerSingleton<PromptsManager>.Instance.Clear();
                List<ButtonPrompt> promptList;

            if (CurrentScreenMode == ManageRosterListView.eScreenMode.Save || CurrentScreenMode == ManageRosterListView.eScreenMode.Select)
            {
                promptList = new List<ButtonPrompt>{
                     new ButtonPrompt(PromptType.eB_Button, UILocalization.kPromptBack),
                     new ButtonPrompt(PromptType.eA_Button, UILocalization.kPromptSelect)
                };
            }
            else if (CurrentScreenMode == ManageRosterListView.eScreenMode.LoadDelete)
            {
                promptList = new List<ButtonPrompt>{
                     new ButtonPrompt(PromptType.eB_Button, UILocalization.kPromptBack),
                     new ButtonPrompt(PromptType.eA_Button, UILocalization.kPromptLoad),
                     new ButtonPrompt(PromptType.eX_Button, UILocalization.kPromptDelete)
                };
            }
            else
            {
                promptList = new List<ButtonPrompt>{
                     new ButtonPrompt(PromptType.eB_Button, UILocalization.kPromptBack)
                };
            }

            if (CurrentScreenMode == ManageRosterListView.eScreenMode.Select)
            {
                _menuVariables.ScreenTitle.text = UILocalization.kManageRosterListSelectTitle;
            }
            else if (CurrentScreenMode == ManageRosterListView.eScreenMode.LoadDelete)
            {
                _menuVariables.ScreenTitle.text = UILocalization.kManageRosterListLoadDeleteTitle;
            }
            else if (CurrentScreenMode == ManageRosterListView.eScreenMode.Save)
            {
                _menuVariables.ScreenTitle.text = UILocalization.kManageRosterListSaveTitle;
            }

            ManagerSingleton<PromptsManager>.Instance.Set(promptList, true, null);
        }

        /// <summary>
        /// Entry point that fills the list: it fixes the group positions, then starts the
        /// asynchronous reload whose callback populates the rows.
        /// </summary>
        public void PopulateScreen()
        {
            SetupListIndexes();
            ReloadUserRosterList();
        }

        // Load the rosters list and arrange the focus where the player is already in on the roster list
        public void LoadRosterListData()
        {

            // Also the callback after reloads and deletes, so it ends by reattaching input through
            // DeactivateWaitIcon.
            _index = 0;

            CreateRosterNameList();
                _rosterList.ReleaseData();
            _rosterList.SetData(_rosterData);
            // Row 1 is the downloaded roster's place. Focus starts there only when such a roster
            // exists and the one-shot DefaultToDownloadRoster flag was set; the flag is cleared
            // after every load.
            if (RosterUtils.HasDownloadableRoster && ManagerSingleton<GlobalData>.Instance.GameSetup.DefaultToDownloadRoster)
            {
                _index = 1;
            }
            ManagerSingleton<GlobalData>.Instance.GameSetup.DefaultToDownloadRoster = false;

            // _rosterNav[_index] needs at least _index + 1 renderers.
            _rosterNav = new List<List<GameObject>>();

            foreach (var renderer in _rosterList.Renderers)
            {
                _rosterNav.Add(new List<GameObject>() { renderer.gameObject });
            }
            // Highlights every row whose label matches the row at _index. The SetFocus that
            // follows then focuses _index itself, which matters if several rows share that label.
            UpdateBackground(_rosterNav[_index][0].GetComponent<RosterDataRenderer>().RosterName.text);
            UIScreenViewMgr.Instance.FocusController.SetFocusGroup(_rosterNav, PrimaryDevice, UINavigation.eLoopType.None, UISound.SoundEvent.eGeneric, true);

            UIScreenViewMgr.Instance.FocusController.SetFocus(_rosterNav[_index][0], PrimaryDevice, true);

            DeactivateWaitIcon();
        }

        // Delete the selected user configurable roster
        public void DeleteSelectedRoster()
        {
            // Does nothing for a null or empty name. After the delete, the list is rebuilt through
            // LoadRosterListData, which also turns input back on.
            if (SelectedRoster != null && SelectedRoster.Length > 0)
            {
                ActivateWaitIcon(eWaitIconType.Save);
                ManagerSingleton<GlobalData>.Instance.Session.MainUser.DeleteRoster(SelectedRoster, this.LoadRosterListData);
            }
        }

        /// <summary>
        /// Only Index events from the primary device matter; their payload is the new row as a
        /// boxed int.
        /// </summary>
        protected void OnScrollListEvent(eScrollListEvents scrollListEvent, UIScrollList<RosterData> scrollList, Device device, object obj)
        {
            if (device != PrimaryDevice)
            {
                return;
            }

            switch (scrollListEvent)
            {
                case eScrollListEvents.Index:
                    {
                        _index = (int)obj;
                        break;
                    }
                default:
                    break;
            }
        }
        /// <summary>
        /// Callback once LoadRoster completes: marks the roster type as current, copies the loaded
        /// roster into the simulation team list, reports the selection and turns input back on.
        /// </summary>
        private void SelectedRosterIsLoaded()
        {
            rosterType = eRosterType.Current;
            ManagerSingleton<GlobalData>.Instance.Session.MainUser.Options.RosterType = eRosterType.Current;
            ManagerSingleton<SimulationDataManager>.Instance.SetLoadedRosterAsTeamList();
            DispatchEvent(UIEventID.eItemSelection, null);
            DeactivateWaitIcon();
        }
        /// <summary>
        /// Setting the active name to null makes CreateRosterNameList flag the original roster as
        /// active on the next rebuild.
        /// </summary>
        public void ResetRosterToDefault()
        {
            rosterType = eRosterType.Original;
            ManagerSingleton<GlobalData>.Instance.Session.MainUser.Options.RosterType = eRosterType.Original;
            ManagerSingleton<GlobalData>.Instance.Session.MainUser.SetActiveRosterName(null);
            ManagerSingleton<GlobalData>.Instance.Session.MainUser.LoadDefaultRoster();
            ManagerSingleton<SimulationDataManager>.Instance.SetOriginalTeamList();
        }

        /// <summary>
        /// Sets the downloaded roster name as the active name, which CreateRosterNameList matches
        /// to flag the downloaded row as active.
        /// </summary>
        public void SetRostersToDownloadedRoster()
        {
            rosterType = eRosterType.Current;
            ManagerSingleton<SimulationDataManager>.Instance.SetUpdatedTeamList();
            ManagerSingleton<SimulationDataManager>.Instance.UpdateUpdatedTeamList();
            ManagerSingleton<GlobalData>.Instance.Session.MainUser.SetActiveRosterName(UILocalization.kDownloadedRosterName);
            ManagerSingleton<GlobalData>.Instance.Session.MainUser.LoadCurrentRoster();
            ManagerSingleton<GlobalData>.Instance.Session.MainUser.Options.RosterType = eRosterType.Current;
        }

        /// <summary>
        /// Gives every row whose label equals rosterName an opaque white background and every other
        /// row a fully transparent one, refocusing on each match. With several matches, the last
        /// one keeps focus.
        /// </summary>
        public void UpdateBackground(string rosterName)
        {
            for (int i = 0; i < _rosterNav.Count; i++)
            {
                if (_rosterNav[i][0].GetComponent<RosterDataRenderer>().RosterName.text == rosterName)
                {
                    _rosterNav[i][0].GetComponent<RosterDataRenderer>().Background.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                    UIScreenViewMgr.Instance.FocusController.SetFocusGroup(_rosterNav, PrimaryDevice, UINavigation.eLoopType.None, UISound.SoundEvent.eGeneric, true);
                    UIScreenViewMgr.Instance.FocusController.SetFocus(_rosterNav[i][0], PrimaryDevice, true);
                }
                else
                {
                    _rosterNav[i][0].GetComponent<RosterDataRenderer>().Background.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
                }
            }
        }

        /// <summary>
        /// Acts only on release (isDown false) from the primary device. It first records the name
        /// under the cursor, or null when _index is outside _rosterData. It then handles confirm
        /// (InputsCountStart) and, in LoadDelete mode, Action1.
        /// </summary>
        private void OnGenericInput(UIFocusController.GenericInputs input, bool isDown, Device device)
        {

            if (device != PrimaryDevice || isDown)
            {
                return;
            }
            if( _rosterData != null && _index >= 0 && _index < _rosterData.Count && _rosterData[_index] != null)
            {
                SelectedRoster = _rosterData[_index].RosterName;
            }
            else
            {
                SelectedRoster = null;
            }

            bool sendEvent = false;
            switch (input)
            {
                case UIFocusController.GenericInputs.InputsCountStart:
                {
                    // The original and downloaded rosters apply at once and dispatch the
                    // selection. A user roster loads asynchronously, and SelectedRosterIsLoaded
                    // dispatches once the load finishes.
                    if (CurrentScreenMode == ManageRosterListView.eScreenMode.LoadDelete)
                    {
                         if (_index == GetIndexPosForType(eRosterGroupType.DefaultRoster))
                        {
                            sendEvent = true;
                            ResetRosterToDefault();
                            DispatchEvent(UIEventID.eItemSelection, null);
                        }
                        else if (RosterUtils.HasDownloadableRoster && _index == GetIndexPosForType(eRosterGroupType.DownloadedRoster))
                        {
                            sendEvent = true;
                            SetRostersToDownloadedRoster();
                            DispatchEvent(UIEventID.eItemSelection, null);
                        }
                        else if (_index >= GetIndexPosForType(eRosterGroupType.UserRosters))
                        {
                            ActivateWaitIcon(eWaitIconType.Load);
                            sendEvent = true;
                            ManagerSingleton<GlobalData>.Instance.Session.MainUser.SetActiveRosterName(SelectedRoster);
                            ManagerSingleton<GlobalData>.Instance.Session.MainUser.LoadRoster(SelectedRoster, this.SelectedRosterIsLoaded);
                        }
                    }
                    else if (CurrentScreenMode == ManageRosterListView.eScreenMode.Select)
                    {
                        // Here the original roster goes through SelectedRosterIsLoaded right away,
                        // which dispatches the selection and hides the wait icon shown just
                        // before.
                        if (_index == GetIndexPosForType(eRosterGroupType.DefaultRoster))
                        {
                            ActivateWaitIcon(eWaitIconType.Load);
                            sendEvent = true;
                            ResetRosterToDefault();
                            // Confirm the selected roster
                            SelectedRosterIsLoaded();
                          }
                        else if (RosterUtils.HasDownloadableRoster && _index == GetIndexPosForType(eRosterGroupType.DownloadedRoster))
                        {
                            ActivateWaitIcon(eWaitIconType.Load);
                            sendEvent = true;
                            SetRostersToDownloadedRoster();
                            DispatchEvent(UIEventID.eItemSelection, null);
                        }
                        else if (_index >= GetIndexPosForType(eRosterGroupType.UserRosters))
                        {

                            ActivateWaitIcon(eWaitIconType.Load);
                            sendEvent=true;
                            ManagerSingleton<GlobalData>.Instance.Session.MainUser.SetActiveRosterName(SelectedRoster);
                            // Confirm the selected roster
                            ManagerSingleton<GlobalData>.Instance.Session.MainUser.LoadRoster(SelectedRoster, this.SelectedRosterIsLoaded);
                        }
                    }
                    else if (CurrentScreenMode == ManageRosterListView.eScreenMode.Save)
                    {
                        // Create New stores a fresh unique name as SelectedRoster for the later
                        // save. A user row keeps its own name and raises the overwrite event
                        // instead.
                        if (_index == GetIndexPosForType(eRosterGroupType.CreateNewRoster))
                        {
                            sendEvent = true;
                            SelectedRoster = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GetUniqueRosterName();
                            DispatchEvent(UIEventID.eManageRosterListCreateNew, null);
                        }
                        else if (_index >= GetIndexPosForType(eRosterGroupType.UserRosters))
                        {
                            sendEvent = true;
                            DispatchEvent(UIEventID.eManageRosterListOverwriteRoster, null);
                        }

                    }
  
                    // The select sound plays on every confirm, even when no row branch matched.
                    UISound.Play(UISound.SoundType.eSelect, UISound.SoundEvent.eGeneric, true);
                    break;
                }
                case UIFocusController.GenericInputs.Action1      :
                {
                    // Deleting applies only to rows at or past the first user roster; earlier rows
                    // play the error sound. Other modes ignore this button.
                    if (CurrentScreenMode == ManageRosterListView.eScreenMode.LoadDelete)
                    {
                        if (_index >= _rosterTypeIndexPosition[(int)ManageRosterListView.eRosterGroupType.UserRosters])
                        {
                            if (_index == GetIndexPosForType(eRosterGroupType.DefaultRoster))
                            {
                                sendEvent = true;
                                DispatchEvent(UIEventID.eManageRosterListDeleteDefaultRoster, null);
                            }
                            else if (_index == GetIndexPosForType(eRosterGroupType.DownloadedRoster))
                            {
                                sendEvent = true;
                                DispatchEvent(UIEventID.eManageRosterListDeleteDownloadedRoster, null);
                            }
                            else if (_index >= GetIndexPosForType(eRosterGroupType.UserRosters))
                            {
                                sendEvent = true;
                                DispatchEvent(UIEventID.eManageRosterListDeleteRoster, null);
                            }
                            UISound.Play(UISound.SoundType.eSelect, UISound.SoundEvent.eGeneric, true);
                        }
                        else
                        {
                            UISound.Play(UISound.SoundType.eError, UISound.SoundEvent.eGeneric, true);
                        }
                    }
                        break;
                }
            }
        }
    }
}
