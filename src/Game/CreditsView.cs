/*
 * Shows the credits screen, which reacts only to the back input of its primary device. Show
 * activates the focus controller and adds the back listener before OnEntered. Hide removes them
 * before the base hides the screen, then calls OnLeft.
 */
using GameFramework;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The credits screen; back leaves it.
    /// </summary>
    public class CreditsView : UIScreenView
    {
        public CreditsView(UIScreenID uiScreenId, Object prefab, GameObject destObj)
            : base(uiScreenId, prefab, destObj)
        {
        }

        public override void Show()
        {
            base.Show();
            UIScreenViewMgr.Instance.FocusController.Activate();
            AddInputBackListener(OnBackInput);
            OnEntered();
        }

        public override void Hide()
        {
            RemoveInputBackListener();
            UIScreenViewMgr.Instance.FocusController.Deactivate();
            base.Hide();
            OnLeft();
        }

        protected override void ResolveAssets()
        {
        }

        private void OnBackInput(bool isDown, Device device)
        {
            // Only the press leaves, not the release.
            if (isDown && device == PrimaryDevice)
            {
                OnBackSelected();
            }
        }
    }
}
