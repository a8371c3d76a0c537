using UnityEngine;

namespace GameFramework
{
    /// <summary>
    /// A snapshot of one device's focus state in the UI focus controller.
    /// </summary>
    public class FocusData
    {
        public GameObject Focus;
        public Device DeviceMapping;
        public Game.UISound.SoundEvent HighlightSound;
        public Game.UINavigation NavGroup;
        public bool SyncSound;
    }
}
