// Plain stand-in for the Unity engine API (UnityEngine): Input, fed by the start through Input.Set* calls.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>
    /// Holds the input state the start sets between frames. GetXDown/GetXUp are true during the one frame
    /// that follows the change.
    /// </summary>
    public static class Input
    {
        private static readonly Dictionary<string, bool> _buttons = new Dictionary<string, bool>();
        private static readonly Dictionary<string, int> _buttonChanged = new Dictionary<string, int>();
        private static readonly Dictionary<KeyCode, bool> _keys = new Dictionary<KeyCode, bool>();
        private static readonly Dictionary<KeyCode, int> _keyChanged = new Dictionary<KeyCode, int>();
        private static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
        private static Touch[] _touches = new Touch[0];

        // ---- driver API: the start feeds input with these.

        public static void SetButton(string name, bool down)
        {
            bool was;
            _buttons.TryGetValue(name, out was);
            if (was == down) return;
            _buttons[name] = down;
            _buttonChanged[name] = Time.frameCount;
        }

        public static void SetAxis(string name, float value) { _axes[name] = value; }

        public static void SetKey(KeyCode key, bool down)
        {
            bool was;
            _keys.TryGetValue(key, out was);
            if (was == down) return;
            _keys[key] = down;
            _keyChanged[key] = Time.frameCount;
        }

        public static void SetMousePosition(Vector3 position) { mousePosition = position; }

        public static void SetTouches(Touch[] touches) { _touches = touches ?? new Touch[0]; }

        internal static void BeginFrame() { }

        internal static void Reset()
        {
            _buttons.Clear();
            _buttonChanged.Clear();
            _keys.Clear();
            _keyChanged.Clear();
            _axes.Clear();
            _touches = new Touch[0];
            mousePosition = Vector3.zero;
        }

        // ---- the engine's own surface.

        private static bool ChangedThisFrame<T>(Dictionary<T, int> changed, T key)
        {
            int frame;
            return changed.TryGetValue(key, out frame) && frame == Time.frameCount;
        }

        public static bool GetButton(string buttonName)
        {
            bool down;
            return _buttons.TryGetValue(buttonName, out down) && down;
        }
        public static bool GetButtonDown(string buttonName) { return GetButton(buttonName) && ChangedThisFrame(_buttonChanged, buttonName); }
        public static bool GetButtonUp(string buttonName) { return !GetButton(buttonName) && ChangedThisFrame(_buttonChanged, buttonName); }

        public static float GetAxis(string axisName)
        {
            float v;
            return _axes.TryGetValue(axisName, out v) ? v : 0f;
        }

        public static bool GetKey(KeyCode key)
        {
            bool down;
            return _keys.TryGetValue(key, out down) && down;
        }
        public static bool GetKeyDown(KeyCode key) { return GetKey(key) && ChangedThisFrame(_keyChanged, key); }
        public static bool GetKeyUp(KeyCode key) { return !GetKey(key) && ChangedThisFrame(_keyChanged, key); }

        public static bool anyKey
        {
            get
            {
                foreach (bool v in _keys.Values) if (v) return true;
                foreach (bool v in _buttons.Values) if (v) return true;
                return false;
            }
        }

        public static bool anyKeyDown
        {
            get
            {
                foreach (KeyValuePair<KeyCode, bool> kv in _keys) if (kv.Value && ChangedThisFrame(_keyChanged, kv.Key)) return true;
                foreach (KeyValuePair<string, bool> kv in _buttons) if (kv.Value && ChangedThisFrame(_buttonChanged, kv.Key)) return true;
                return false;
            }
        }

        public static Vector3 mousePosition { get; private set; }
        public static Vector3 acceleration { get { return Vector3.zero; } }
        public static Touch[] touches { get { return (Touch[])_touches.Clone(); } }
    }
}
