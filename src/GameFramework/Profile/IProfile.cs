namespace GameFramework.Profile
{
    /// <summary>
    /// A player's profile: the device it signed in on, whether it lives on this machine, and
    /// whether its saves may be written.
    /// </summary>
    public interface IProfile
    {
        Device Device { get; }

        bool IsLocalProfile { get; }

        bool IsSaveEnabled { get; set; }

        bool IsGuest { get; }

        bool CanUnlockTrophies { get; }

        /// <summary>
        /// The player's online name, or null when the profile has none.
        /// </summary>
        string Name { get; }
    }
}
