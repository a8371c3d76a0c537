namespace GameFramework
{
    public static class UtilsHelper
    {
        /// <summary>
        /// One bit per value: each enum value is a bit index, e.g. values 0 and 3 give 0b1001.
        /// </summary>
        public static uint GetBitMask<T>(params T[] values)
        {
            uint mask = 0;
            foreach (T value in values)
            {
                mask |= 1u << System.Convert.ToInt32(value);
            }
            return mask;
        }
    }
}
