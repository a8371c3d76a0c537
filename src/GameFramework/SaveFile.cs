using System.Collections.Generic;
using System.IO;
using GameFramework.Profile;
using GameFramework.SaveGame;

namespace GameFramework
{
    /// <summary>
    /// The save files of a game, under Application.persistentDataPath in a folder named after the
    /// game. Save and Load queue operations; each Execute carries out the oldest one and runs its
    /// callback.
    /// </summary>
    public class SaveFile
    {
        private readonly string _gameIdentifier;
        private readonly IProfile _profile;
        private readonly Queue<System.Action> _pending = new Queue<System.Action>();

        public SaveFile(string gameIdentifier, IProfile profile)
        {
            _gameIdentifier = gameIdentifier;
            _profile = profile;
        }

        private string GetPath(string filename)
        {
            // For example, identifier "mygame" and file "slot1" give
            // persistentDataPath/mygame/slot1.
            return Path.Combine(Path.Combine(UnityEngine.Application.persistentDataPath, _gameIdentifier), filename);
        }

        public void Save(SaveOperation operation)
        {
            _pending.Enqueue(() =>
            {
                // Result is set before OnCompleted runs, so the callback sees it.
                operation.Result = Write(operation);
                if (operation.OnCompleted != null)
                {
                    operation.OnCompleted(operation);
                }
            });
        }

        public void Load(LoadOperation operation)
        {
            _pending.Enqueue(() =>
            {
                operation.Result = Read(operation);
                if (operation.OnCompleted != null)
                {
                    operation.OnCompleted(operation);
                }
            });
        }

        public void Execute()
        {
            if (_pending.Count > 0)
            {
                // Each call runs only one operation, so N queued operations need N calls and
                // finish in the order they were queued.
                _pending.Dequeue()();
            }
        }

        /// <summary>
        /// The file is written to a temporary name first and then moved over the old one, so a
        /// failed write keeps the previous save.
        /// </summary>
        private Operation.eResult Write(SaveOperation operation)
        {
            // A missing profile, or one with saving off, denies the write before the disk is
            // touched.
            if (_profile == null || _profile.IsSaveEnabled == false)
            {
                return Operation.eResult.AccessDenied;
            }
            if (string.IsNullOrEmpty(operation.Filename))
            {
                return Operation.eResult.InvalidName;
            }
            if (operation.InBuffer == null)
            {
                return Operation.eResult.InvalidUserBuffer;
            }

            try
            {
                string path = GetPath(operation.Filename);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                // The temporary file sits next to the target, so the move stays within one folder.
                string temporaryPath = path + ".tmp";
                File.WriteAllBytes(temporaryPath, operation.InBuffer);
                // With overwrite set to true, the move replaces an existing save instead of
                // throwing.
                File.Move(temporaryPath, path, true);
                return Operation.eResult.Success;
            }
            catch (System.UnauthorizedAccessException)
            {
                return Operation.eResult.AccessDenied;
            }
            catch (IOException exception)
            {
                // Disk-full codes map to NotEnoughMemory, and every other I/O error maps to
                // AccessDenied.
                uint code = (uint)(exception.HResult & 0xffff);
                if (code == BaseFileWriterTask.kDiskFullErrorCode || code == BaseFileWriterTask.kNotEnoughSpaceOnDiskErrorCode)
                {
                    return Operation.eResult.NotEnoughMemory;
                }
                return Operation.eResult.AccessDenied;
            }
        }

        /// <summary>
        /// A missing file is reported as InvalidName.
        /// </summary>
        private Operation.eResult Read(LoadOperation operation)
        {
            // Reading needs a profile but, unlike writing, does not check IsSaveEnabled.
            if (_profile == null)
            {
                return Operation.eResult.DeviceRemoved;
            }
            if (string.IsNullOrEmpty(operation.Filename))
            {
                return Operation.eResult.InvalidName;
            }

            try
            {
                string path = GetPath(operation.Filename);
                if (File.Exists(path) == false)
                {
                    return Operation.eResult.InvalidName;
                }
                // OutBuffer is set only on success. On failure it keeps whatever it held before.
                operation.OutBuffer = File.ReadAllBytes(path);
                return Operation.eResult.Success;
            }
            catch (System.UnauthorizedAccessException)
            {
                return Operation.eResult.AccessDenied;
            }
            catch (IOException)
            {
                return Operation.eResult.AccessDenied;
            }
        }
    }
}
