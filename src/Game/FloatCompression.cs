using UnityEngine;

namespace Game
{
    /// <summary>
    /// Packs floats in [-max, max] into shorts or signed bytes for the network stream, and back.
    /// </summary>
    public static class FloatCompression
    {
        public static short FloatToShort(float value, float max)
        {
            return (short)Mathf.RoundToInt(Mathf.Clamp(value / max, -1.0f, 1.0f) * short.MaxValue);
        }

        public static float ShortToFloat(short value, float max)
        {
            return (value / (float)short.MaxValue) * max;
        }

        /// <summary>
        /// -max maps to -127, max to 127.
        /// </summary>
        public static sbyte FloatToByte(float value, float max)
        {
            return (sbyte)Mathf.RoundToInt(Mathf.Clamp(value / max, -1.0f, 1.0f) * sbyte.MaxValue);
        }

        public static float ByteToFloat(sbyte value, float max)
        {
            return (value / (float)sbyte.MaxValue) * max;
        }
    }
}
