/*
 * Hashes a range of bytes by folding it, 12 bytes at a time, into three 32-bit words read
 * little-endian, and scrambling those words with Mix after each block. The last 0 to 11 bytes and
 * the total length are then added, a final Mix runs, and c becomes the result.
 */
namespace GameFramework.Hash
{
    /// <summary>
    /// Bob Jenkins' 96-bit mixing hash (lookup2) over bytes, with an initial value of 0. The
    /// 32-bit result is returned as an int.
    /// </summary>
    public static class Jenkins96
    {
        /// <summary>
        /// Seeds both a and b, while c starts at the initial value 0.
        /// </summary>
        private const uint kGoldenRatio = 0x9e3779b9;

        public static int ComputeHash(byte[] data)
        {
            // Hashes the whole array; a null array throws when Length is read.
            return ComputeHash(data, 0, data.Length);
        }

        public static int ComputeHash(byte[] data, int offset, int length)
        {
            uint a = kGoldenRatio;
            uint b = kGoldenRatio;
            uint c = 0;
            int k = offset;
            int remaining = length;

            // For example, a length of 25 runs this loop twice over 24 bytes and leaves remaining
            // at 1 for the switch.
            while (remaining >= 12)
            {
                a += ReadUInt(data, k);
                b += ReadUInt(data, k + 4);
                c += ReadUInt(data, k + 8);
                Mix(ref a, ref b, ref c);
                k += 12;
                remaining -= 12;
            }

            // The lowest byte of c is kept for the length.
            c += (uint)length;
            // Each case adds its byte and falls through with goto case to the lower ones. For
            // remaining 5, data[k+4] goes into b, then data[k+3] down to data[k] go into a.
            switch (remaining)
            {
                case 11: c += (uint)data[k + 10] << 24; goto case 10;
                case 10: c += (uint)data[k + 9] << 16; goto case 9;
                case 9: c += (uint)data[k + 8] << 8; goto case 8;
                case 8: b += (uint)data[k + 7] << 24; goto case 7;
                case 7: b += (uint)data[k + 6] << 16; goto case 6;
                case 6: b += (uint)data[k + 5] << 8; goto case 5;
                case 5: b += data[k + 4]; goto case 4;
                case 4: a += (uint)data[k + 3] << 24; goto case 3;
                case 3: a += (uint)data[k + 2] << 16; goto case 2;
                case 2: a += (uint)data[k + 1] << 8; goto case 1;
                case 1: a += data[k]; break;
            }
            Mix(ref a, ref b, ref c);

            // The bits are reinterpreted, so a c of 2^31 or more comes out negative.
            return unchecked((int)c);
        }

        private static uint ReadUInt(byte[] data, int index)
        {
            // The bytes are little-endian: data[index] is the lowest byte.
            return data[index] | ((uint)data[index + 1] << 8) | ((uint)data[index + 2] << 16) | ((uint)data[index + 3] << 24);
        }

        private static void Mix(ref uint a, ref uint b, ref uint c)
        {
            // Unchecked so that wrapping subtraction cannot throw in a checked build.
            unchecked
            {
                a -= b; a -= c; a ^= (c >> 13);
                b -= c; b -= a; b ^= (a << 8);
                c -= a; c -= b; c ^= (b >> 13);
                a -= b; a -= c; a ^= (c >> 12);
                b -= c; b -= a; b ^= (a << 16);
                c -= a; c -= b; c ^= (b >> 5);
                a -= b; a -= c; a ^= (c >> 3);
                b -= c; b -= a; b ^= (a << 10);
                c -= a; c -= b; c ^= (b >> 15);
            }
        }
    }
}
