using GameFramework;
using GFAsyncLib;
using GFContextLib;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The screen of a menu context: creates its view under the UI layer and shows it on enter,
    /// passes focus changes to it, and hides and destroys it on leave.
    /// </summary>
    public class MenuComponent : GFContextComponent
    {
        private readonly string _uiLayerName;
        private readonly UIScreenID _uiScreenId;
        private UIScreenView _view;

        public MenuComponent(string uiLayerName, UIScreenID uiScreenId)
            : base(new ActionTaskCount(0, 0, 1, 1, 1, 1))
        {
            _uiLayerName = uiLayerName;
            _uiScreenId = uiScreenId;
        }

        /// <summary>
        /// The name shown for a local device's player.
        /// </summary>
        public static string GetDeviceName(Device device)
        {
            return device.ToString();
        }

        /// <summary>
        /// The name shown for the main user.
        /// </summary>
        public static string GetMainUserName()
        {
            return GetDeviceName(ManagerSingleton<GlobalData>.Instance.Session.MainUser.Device);
        }

        protected override GFAsyncTask Enter(uint aActionTask)
        {
            // The layers are tagged objects of the loaded UI scene.
            GameObject layer = GameObject.FindGameObjectWithTag(_uiLayerName);
            _view = UIScreenFactory.CreateScreenFromID(_uiScreenId, layer);
            if (_view != null)
            {
                _view.Show();
            }
            return base.Enter(aActionTask);
        }

        protected override GFAsyncTask Leave(uint aActionTask)
        {
            if (_view != null)
            {
                _view.Hide();
                _view.Destroy();
                _view = null;
                UIScreenFactory.DestroyScreenFromID(_uiScreenId);
            }
            return base.Leave(aActionTask);
        }

        protected override GFAsyncTask Focus(uint aActionTask)
        {
            if (_view != null)
            {
                _view.Focus();
            }
            return base.Focus(aActionTask);
        }

        protected override GFAsyncTask Unfocus(uint aActionTask)
        {
            if (_view != null)
            {
                _view.Unfocus();
            }
            return base.Unfocus(aActionTask);
        }
    }
}
