namespace Game
{
    /// <summary>
    /// A set of on/off flags, one bit each, addressed by the flag's number (an enum value cast to
    /// uint).
    /// </summary>
    public class Flags
    {
        private ulong _bits;

        public void SetFlag(uint flag)
        {
            _bits |= 1UL << (int)flag;
        }

        public void ClearFlag(uint flag)
        {
            _bits &= ~(1UL << (int)flag);
        }

        public bool GetFlag(uint flag)
        {
            return (_bits & (1UL << (int)flag)) != 0;
        }

        public void ClearAllFlags()
        {
            _bits = 0;
        }
    }
}
