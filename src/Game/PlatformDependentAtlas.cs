using System;

namespace Game
{
    /// <summary>
    /// A UI atlas that differs by platform, with a variant per kind of device (the glyphs of a
    /// pad or of a keyboard).
    /// </summary>
    [Serializable]
    public class PlatformDependentAtlas : PlatformDependentObject<UIAtlas>
    {
        private int _deviceIndex = 1;

        /// <summary>
        /// The device variant used.
        /// </summary>
        public int DeviceIndex
        {
            get { return _deviceIndex; }
            set { _deviceIndex = value; }
        }

        protected override int VariantIndex
        {
            get { return _deviceIndex; }
        }
    }
}
