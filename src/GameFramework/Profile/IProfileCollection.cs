/*
 * Profiles are indexed from 0 to Count minus 1. Events report sign-ins, sign-outs, removals,
 * storage selection failures and changes of the main user's device to subscribers.
 */
namespace GameFramework.Profile
{
    /// <summary>
    /// The signed-in profiles. RetrieveProfiles fills the collection and raises OnReady.
    /// </summary>
    public interface IProfileCollection : System.IDisposable
    {
        event System.Action OnReady;
        event System.Action<IProfile> OnSignIn;
        event System.Action<IProfile> OnSignOut;
        event System.Action<IProfile> OnProfileRemoved;
        event System.Action OnStorageSelectionFailure;
        event System.Action<Device> OnMainUserChanged;

        int Count { get; }

        IProfile this[int index] { get; }

        bool IsMainUserProfileChangeAllowed { get; set; }

        void RetrieveProfiles(Device mainDevice, bool isSaveEnabled);

        void Execute();
    }
}
