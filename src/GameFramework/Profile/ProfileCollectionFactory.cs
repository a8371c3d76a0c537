namespace GameFramework.Profile
{
    public static class ProfileCollectionFactory
    {
        /// <summary>
        /// The game's profiles on this machine: one shared profile. gameIdentifier names the
        /// folder of its save files; saveSize is the space a save needs.
        /// </summary>
        public static IProfileCollection Create(string gameIdentifier, ulong saveSize)
        {
            return new SharedProfileCollection();
        }
    }
}
