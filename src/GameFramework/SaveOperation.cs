using GameFramework.Profile;
using GameFramework.SaveGame;

namespace GameFramework
{
    /// <summary>
    /// A request to write InBuffer as a save file of a profile. Result is set and the callback
    /// run when SaveFile has carried it out.
    /// </summary>
    public class SaveOperation
    {
        public SaveOperation(string gameIdentifier, IProfile profile, string filename, string title, string description, int slot, System.Action<SaveOperation> onCompleted)
        {
            GameIdentifier = gameIdentifier;
            Profile = profile;
            Filename = filename;
            Title = title;
            Description = description;
            Slot = slot;
            OnCompleted = onCompleted;
            InBuffer = new byte[0];
        }

        public string GameIdentifier { get; private set; }
        public IProfile Profile { get; private set; }
        public string Filename { get; private set; }
        public string Title { get; private set; }
        public string Description { get; private set; }
        public int Slot { get; private set; }
        public System.Action<SaveOperation> OnCompleted { get; private set; }

        public byte[] InBuffer { get; set; }

        public Operation.eResult Result { get; internal set; }

        public bool Succeeded
        {
            get { return Result == Operation.eResult.Success; }
        }
    }
}
