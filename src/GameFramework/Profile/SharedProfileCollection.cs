using System.Collections.Generic;

namespace GameFramework.Profile
{
    /// <summary>
    /// One local profile, on the main device, whose save files every local player shares.
    /// </summary>
    public class SharedProfileCollection : IProfileCollection
    {
        private readonly List<IProfile> _profiles = new List<IProfile>();

        public event System.Action OnReady = delegate { };
        public event System.Action<IProfile> OnSignIn = delegate { };
        public event System.Action<IProfile> OnSignOut = delegate { };
        public event System.Action<IProfile> OnProfileRemoved = delegate { };
        public event System.Action OnStorageSelectionFailure = delegate { };
        public event System.Action<Device> OnMainUserChanged = delegate { };

        public int Count
        {
            get { return _profiles.Count; }
        }

        public IProfile this[int index]
        {
            get { return _profiles[index]; }
        }

        public bool IsMainUserProfileChangeAllowed { get; set; }

        /// <summary>
        /// Signs in the profile of the main device and raises OnReady at once.
        /// </summary>
        public void RetrieveProfiles(Device mainDevice, bool isSaveEnabled)
        {
            _profiles.Clear();
            IProfile profile = new LocalProfile(mainDevice, isSaveEnabled);
            _profiles.Add(profile);
            OnSignIn(profile);
            OnReady();
        }

        public void Execute()
        {
        }

        public void Dispose()
        {
            _profiles.Clear();
        }
    }
}
