using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Holds the UI focus controller and the live screen views, and passes events raised outside
    /// the UI (network, game) to every live view's listeners.
    /// </summary>
    public class UIScreenViewMgr : ManagerSingleton<UIScreenViewMgr>
    {
        private UIFocusController _focusController;
        private readonly List<UIScreenView> _views = new List<UIScreenView>();

        /// <summary>
        /// The focus controller is made with the manager, so that it has started before the first
        /// screen uses it.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            _focusController = FocusController;
        }

        public UIFocusController FocusController
        {
            get
            {
                if (_focusController == null)
                {
                    _focusController = GetComponent<UIFocusController>();
                    if (_focusController == null)
                    {
                        _focusController = gameObject.AddComponent<UIFocusController>();
                    }
                }
                return _focusController;
            }
        }

        /// <summary>
        /// Raises the event on every live view.
        /// </summary>
        public void DispatchEvent(UIEventID eventId, object obj)
        {
            foreach (UIScreenView view in _views.ToArray())
            {
                view.DispatchEvent(eventId, obj);
            }
        }

        internal void RegisterView(UIScreenView view)
        {
            _views.Add(view);
        }

        internal void UnregisterView(UIScreenView view)
        {
            _views.Remove(view);
        }
    }
}
