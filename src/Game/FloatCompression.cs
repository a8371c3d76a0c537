using UnityEngine;

namespace Game
{
    /// <summary>
    /// Packs floats in [-max, max] into shorts or bytes for the network stream, and back.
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
        /// -max maps to 0, 0 to 127, max to 254.
        /// </summary>
        public static byte FloatToByte(float value, float max)
        {
            return (byte)Mathf.RoundToInt((Mathf.Clamp(value / max, -1.0f, 1.0f) + 1.0f) * 127.0f);
        }

        public static float ByteToFloat(byte value, float max)
        {
            return (value / 127.0f - 1.0f) * max;
        }
    }
}
