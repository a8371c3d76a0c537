using GameFramework.Profile;
using GameFramework.SaveGame;

namespace GameFramework
{
    /// <summary>
    /// A request to read a save file of a profile. OutBuffer holds the file and Result the
    /// outcome once SaveFile has carried it out and run the callback.
    /// </summary>
    public class LoadOperation
    {
        public LoadOperation(string gameIdentifier, IProfile profile, string filename, int slot, System.Action<LoadOperation> onCompleted)
        {
            GameIdentifier = gameIdentifier;
            Profile = profile;
            Filename = filename;
            Slot = slot;
            OnCompleted = onCompleted;
            OutBuffer = new byte[0];
        }

        public string GameIdentifier { get; private set; }
        public IProfile Profile { get; private set; }
        public string Filename { get; private set; }
        public int Slot { get; private set; }
        public System.Action<LoadOperation> OnCompleted { get; private set; }

        public byte[] OutBuffer { get; internal set; }

        public Operation.eResult Result { get; internal set; }

        public bool Succeeded
        {
            get { return Result == Operation.eResult.Success; }
        }
    }
}
