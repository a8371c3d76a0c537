/*
 * Narrows the focus controller's screen-wide focus, unfocus, press and release events down to one
 * object: each handler forwards only when the event's object is the one this component sits on.
 * Get adds the component if missing and subscribes it to the controller once; OnDestroy
 * unsubscribes.
 */
using GameFramework;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Reports, for one widget, the focus controller's focus, unfocus, press and release of that
    /// widget together with the device that caused them.
    /// </summary>
    public class UIEventDeviceListener : MonoBehaviour
    {
        public delegate void DeviceDelegate(GameObject go, Device device);

        /// <summary>
        /// Empty defaults let the handlers below call them with no null check.
        /// </summary>
        public DeviceDelegate onItemFocused = delegate { };
        public DeviceDelegate onItemUnfocused = delegate { };
        public DeviceDelegate onItemPressed = delegate { };
        public DeviceDelegate onItemReleased = delegate { };

        /// <summary>
        /// Null until Listen subscribes; it doubles as the flag that subscription has happened.
        /// </summary>
        private UIFocusController _focusController;

        /// <summary>
        /// The listener of the object, added on first use.
        /// </summary>
        public static UIEventDeviceListener Get(GameObject go)
        {
            UIEventDeviceListener listener = go.GetComponent<UIEventDeviceListener>();
            if (listener == null)
            {
                listener = go.AddComponent<UIEventDeviceListener>();
            }
            // Called on every Get, but Listen returns early once subscribed, so repeated Get calls
            // add no duplicate handlers.
            listener.Listen();
            return listener;
        }

        private void Listen()
        {
            if (_focusController != null)
            {
                return;
            }
            // Needs UIScreenViewMgr.Instance and its FocusController to exist at the first Get.
            _focusController = UIScreenViewMgr.Instance.FocusController;
            _focusController.OnFocusEvent += OnFocus;
            _focusController.OnUnfocusEvent += OnUnfocus;
            _focusController.OnPressEvent += OnPressed;
            _focusController.OnReleaseEvent += OnReleased;
        }

        private void OnDestroy()
        {
            // Unsubscribing here stops the controller from calling handlers of a destroyed
            // component.
            if (_focusController != null)
            {
                _focusController.OnFocusEvent -= OnFocus;
                _focusController.OnUnfocusEvent -= OnUnfocus;
                _focusController.OnPressEvent -= OnPressed;
                _focusController.OnReleaseEvent -= OnReleased;
                _focusController = null;
            }
        }

        private void OnFocus(GameObject go, Device device)
        {
            // The controller reports every object's events to every listener; this filter keeps
            // only this object's.
            if (ReferenceEquals(go, gameObject))
            {
                onItemFocused(go, device);
            }
        }

        private void OnUnfocus(GameObject go, Device device)
        {
            if (ReferenceEquals(go, gameObject))
            {
                onItemUnfocused(go, device);
            }
        }

        private void OnPressed(GameObject go, Device device)
        {
            if (ReferenceEquals(go, gameObject))
            {
                onItemPressed(go, device);
            }
        }

        private void OnReleased(GameObject go, Device device)
        {
            if (ReferenceEquals(go, gameObject))
            {
                onItemReleased(go, device);
            }
        }
    }
}
