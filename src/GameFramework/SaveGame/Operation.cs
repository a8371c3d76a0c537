namespace GameFramework.SaveGame
{
    public static class Operation
    {
        /// <summary>
        /// Outcome of a save or load.
        /// </summary>
        public enum eResult
        {
            Success,
            NotEnoughMemory,
            AccessDenied,
            Corrupted,
            DeviceRemoved,
            InvalidName,
            InvalidUserBuffer,
        }
    }
}
