namespace GameFramework.Profile
{
    /// <summary>
    /// A profile of a player on this machine, without an online account.
    /// </summary>
    public class LocalProfile : IProfile
    {
        public LocalProfile(Device device, bool isSaveEnabled)
        {
            Device = device;
            IsSaveEnabled = isSaveEnabled;
        }

        public Device Device { get; private set; }

        public bool IsLocalProfile
        {
            get { return true; }
        }

        public bool IsSaveEnabled { get; set; }

        /// <summary>
        /// A local profile is a full player, never a guest.
        /// </summary>
        public bool IsGuest
        {
            get { return false; }
        }

        public bool CanUnlockTrophies
        {
            get { return true; }
        }

        /// <summary>
        /// A local profile has no online account, so no online name.
        /// </summary>
        public string Name
        {
            get { return null; }
        }
    }
}
