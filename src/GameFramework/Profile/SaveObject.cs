using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using GameFramework.SaveGame;

namespace GameFramework.Profile
{
    /// <summary>
    /// Saves and loads one object of type T as a file of a profile: the version stamp first,
    /// then the object in binary serialization. A load that fails hands a new T() to OnLoadDone,
    /// so callers always get an object. Execute must be called until the callbacks have run.
    /// </summary>
    public class SaveObject<T, V>
        where T : class, new()
        where V : IVersion, new()
    {
        private readonly V _version;
        private readonly string _filename;
        private readonly int _slot;
        private readonly string _gameIdentifier;
        private readonly string _title;
        private readonly string _subtitle;
        private readonly IProfile _profile;
        private readonly object _userData;
        private readonly SaveFile _saveFile;

        public event System.Action<T, Operation.eResult, object> OnLoadDone = delegate { };
        public event System.Action<Operation.eResult, object> OnSaveDone = delegate { };
        public event System.Action OnLoadStart = delegate { };
        public event System.Action OnSaveStart = delegate { };

        public SaveObject(V version, string filename, int slot, string gameIdentifier, string title, string subtitle, IProfile profile, object userData = null)
        {
            _version = version;
            _filename = filename;
            _slot = slot;
            _gameIdentifier = gameIdentifier;
            _title = title;
            _subtitle = subtitle;
            _profile = profile;
            _userData = userData;
            _saveFile = new SaveFile(gameIdentifier, profile);
        }

        /// <summary>
        /// The object last loaded or handed to Save; null before either. It is set before
        /// OnLoadDone is raised, so every listener sees the loaded object.
        /// </summary>
        public T Data { get; private set; }

        /// <summary>
        /// Whether the file is known to exist: a load or a save of it has succeeded.
        /// </summary>
        public bool HasFile { get; private set; }

        public void Save(T obj)
        {
            Data = obj;
            SaveOperation operation = new SaveOperation(_gameIdentifier, _profile, _filename, _title, _subtitle, _slot, OnSaveOperationCompleted);
            using (MemoryStream stream = new MemoryStream())
            {
                _version.Serialize(stream);
                new BinaryFormatter().Serialize(stream, obj);
                operation.InBuffer = stream.ToArray();
            }
            _saveFile.Save(operation);
            OnSaveStart();
        }

        public void Load()
        {
            _saveFile.Load(new LoadOperation(_gameIdentifier, _profile, _filename, _slot, OnLoadOperationCompleted));
            OnLoadStart();
        }

        public void Execute()
        {
            _saveFile.Execute();
        }

        private void OnSaveOperationCompleted(SaveOperation operation)
        {
            if (operation.Result == Operation.eResult.Success)
            {
                HasFile = true;
            }
            OnSaveDone(operation.Result, _userData);
        }

        /// <summary>
        /// A file whose version is not compatible, or that cannot be read back, is Corrupted.
        /// </summary>
        private void OnLoadOperationCompleted(LoadOperation operation)
        {
            Operation.eResult result = operation.Result;
            T obj = null;

            if (result == Operation.eResult.Success)
            {
                try
                {
                    using (MemoryStream stream = new MemoryStream(operation.OutBuffer))
                    {
                        V savedVersion = new V();
                        savedVersion.SetFrom(stream);
                        if (_version.IsCompatible(savedVersion))
                        {
                            obj = new BinaryFormatter().Deserialize(stream) as T;
                        }
                    }
                }
                catch (System.Exception)
                {
                    obj = null;
                }

                if (obj == null)
                {
                    result = Operation.eResult.Corrupted;
                }
            }

            if (result == Operation.eResult.Success)
            {
                HasFile = true;
            }
            Data = obj ?? new T();
            OnLoadDone(Data, result, _userData);
        }
    }
}
