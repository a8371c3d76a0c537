/*
 * Shows the controls screen as pages of ControlInformation objects, filtered by platform and by
 * the primary device's fielding scheme, and turns them with the bumpers. Show activates the focus
 * controller and registers the back and generic listeners, and Hide undoes both. InitScreen sets
 * PrimaryDevice and builds the page list, and input checks depend on both. The page index wraps in
 * both directions.
 */
using System.Collections.Generic;
using GameFramework;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The controls screen: pages of control layouts for the platform and the user's fielding
    /// control scheme, turned with the bumpers; back leaves.
    /// </summary>
    public class ControlsView : UIScreenView
    {
        /// <summary>
        /// The pages matching the current platform and scheme, sorted by their index. The list is
        /// rebuilt on every InitScreen call.
        /// </summary>
        private readonly List<ControlsEntry> _pages = new List<ControlsEntry>();
        private int _currentPage;

        public ControlsView(UIScreenID uiScreenId, Object prefab, GameObject destObj)
            : base(uiScreenId, prefab, destObj)
        {
        }

        public override void Show()
        {
            base.Show();
            UIScreenViewMgr.Instance.FocusController.Activate();
            AddInputBackListener(OnBackInput);
            AddInputGenericListener(OnGenericInput);
            OnEntered();
        }

        public override void Hide()
        {
            RemoveInputBackListener();
            RemoveInputGenericListener();
            UIScreenViewMgr.Instance.FocusController.Deactivate();
            base.Hide();
            OnLeft();
        }

        /// <summary>
        /// Shows the first page of the layouts that match the platform and the device's scheme.
        /// </summary>
        public void InitScreen(Device device)
        {
            PrimaryDevice = device;

            ePlatforms platform = Application.platform.GetRbiPlatform();
            eFielderControlScheme scheme = ManagerSingleton<GlobalData>.Instance.Session.FindUser(device).Options.FieldingControlScheme;

            _pages.Clear();
            // Passing true includes inactive children, so pages hidden earlier are still found.
            // Every page is disabled, and afterwards only the current one is enabled.
            foreach (ControlInformation information in uiObject.GetComponentsInChildren<ControlInformation>(true))
            {
                bool matches = information.Platform == platform && information.ControlType == scheme;
                information.Enable(false);
                if (matches)
                {
                    _pages.Add(information);
                }
            }
            _pages.Sort((a, b) => a.GetIndex().CompareTo(b.GetIndex()));

            _currentPage = 0;
            ShowPage(0);
        }

        protected override void ResolveAssets()
        {
        }

        private void ShowPage(int page)
        {
            // With no matching pages, the modulo below would divide by zero, so paging does
            // nothing and no page is shown.
            if (_pages.Count == 0)
            {
                return;
            }
            _pages[_currentPage].Enable(false);
            // Adding Count before the modulo keeps the index non-negative. With 3 pages, page -1
            // becomes (-1+3)%3 = 2, and page 3 becomes 0.
            _currentPage = (page + _pages.Count) % _pages.Count;
            _pages[_currentPage].Enable(true);
        }

        private void OnBackInput(bool isDown, Device device)
        {
            if (isDown && device == PrimaryDevice)
            {
                OnBackSelected();
            }
        }

        private void OnGenericInput(UIFocusController.GenericInputs input, bool isDown, Device device)
        {
            // Only presses from the primary device turn pages.
            if (!isDown || device != PrimaryDevice)
            {
                return;
            }

            switch (input)
            {
                case UIFocusController.GenericInputs.RightBumper:
                    PlaySoundEvent(UISound.SoundType.eHighlight);
                    ShowPage(_currentPage + 1);
                    break;
                case UIFocusController.GenericInputs.LeftBumper:
                    PlaySoundEvent(UISound.SoundType.eHighlight);
                    ShowPage(_currentPage - 1);
                    break;
            }
        }
    }
}
