/*
 * Describes where an asset bundle lives: either a path relative to ResourceStreamer's bundle
 * directory, or a bundle inside an archive at an absolute path. It also carries a global-storage
 * flag and a device id, which is -1 when unset. FullPath addresses the bundle itself, while
 * FilePath addresses the file that has to be opened.
 */
namespace GameFramework.Bundle
{
    public class BundlePath
    {
        public BundlePath(string bundle)
        {
            BundleRelativePath = bundle;
            _archiveAbsolutePath = null;
            LoadFromGlobalStorage = false;
            DeviceID = -1;
        }

        public BundlePath(string archivePath, string bundleRelativePath, bool loadFromGlobalStorage, int deviceID = -1)
        {
            BundleRelativePath = bundleRelativePath;
            _archiveAbsolutePath = archivePath;
            LoadFromGlobalStorage = loadFromGlobalStorage;
            DeviceID = deviceID;
        }

        public string BundleRelativePath
        {
            get;
            private set;
        }

        public bool IsArchive
        {
            get
            {
                // Any non-null archive path, even an empty string, marks this as an archive.
                return _archiveAbsolutePath != null;
            }

        }

        public bool LoadFromGlobalStorage
        {
            get;
            private set;
        }

        public int DeviceID
        {
            get;
            private set;
        }

        public string FullPath
        {
            get
            {
                string path;
                if (IsArchive)
                {
                    // For example, archive "Data/pack" with relative "ui/menu" gives
                    // "Data/pack/ui/menu". The non-archive branch inserts no separator, so
                    // kBundleDirectory must end with one.
                    path = _archiveAbsolutePath + "/";
                }
                else
                {
                    path = ManagerSingleton<ResourceStreamer>.Instance.kBundleDirectory;
                }
                path += BundleRelativePath;
                return path;
            }
        }

        
        public string FilePath
        {
            get
            {
                string path;
                if (IsArchive)
                {
                    // For archives this is the archive file alone, not the bundle inside it;
                    // otherwise it equals FullPath.
                    path = _archiveAbsolutePath;
                }
                else
                {
                    path = ManagerSingleton<ResourceStreamer>.Instance.kBundleDirectory + BundleRelativePath;
                }
                return path;
            }
        }

        private string _archiveAbsolutePath;

        /// <summary>
        /// Lets a plain string stand wherever a BundlePath is expected, producing the non-archive
        /// form with DeviceID -1.
        /// </summary>
        public static implicit operator BundlePath(string bundle)
        {
            return new BundlePath(bundle);
        }
    }
}
