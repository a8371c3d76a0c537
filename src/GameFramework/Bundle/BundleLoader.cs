using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace GameFramework.Bundle
{
    /// <summary>
    /// Loads queued asset bundles, one per Execute call, in the order LoadBundle was called, and
    /// reports each through OnLoaded with its full path, the bundle and its assets by name. A
    /// bundle inside an archive is first copied out of the archive to a file under
    /// Application.temporaryCachePath.
    /// </summary>
    public class BundleLoader
    {
        public enum ErrorCode
        {
            Success,
            Failure,
        }

        public event System.Action<string, AssetBundle, Dictionary<string, Object>, ErrorCode> OnLoaded = delegate { };

        private readonly Queue<BundlePath> _pending = new Queue<BundlePath>();

        public void LoadBundle(BundlePath bundlePath)
        {
            _pending.Enqueue(bundlePath);
        }

        public void Execute(float deltaTime)
        {
            if (_pending.Count == 0)
            {
                return;
            }

            BundlePath bundlePath = _pending.Dequeue();
            string bundleFile = bundlePath.IsArchive ? ExtractFromArchive(bundlePath) : bundlePath.FullPath;
            AssetBundle assetBundle = (bundleFile != null) ? AssetBundle.CreateFromFile(bundleFile) : null;

            if (assetBundle == null)
            {
                OnLoaded(bundlePath.FullPath, null, null, ErrorCode.Failure);
                return;
            }

            Dictionary<string, Object> assets = new Dictionary<string, Object>();
            foreach (Object asset in assetBundle.LoadAll())
            {
                if (asset != null)
                {
                    assets[asset.name] = asset;
                }
            }
            OnLoaded(bundlePath.FullPath, assetBundle, assets, ErrorCode.Success);
        }

        /// <summary>
        /// Each archived file is a 4-byte checksum followed by its content; a file whose checksum
        /// does not match is not extracted. Returns null when the bundle cannot be extracted.
        /// </summary>
        private static string ExtractFromArchive(BundlePath bundlePath)
        {
            try
            {
                byte[] buffer = File.ReadAllBytes(bundlePath.FilePath);
                Archive archive;
                if (Archive.Create(buffer, 0, buffer.Length, out archive) != Archive.ErrorCode.Success)
                {
                    return null;
                }

                for (int i = 0; i < archive.FileCount; ++i)
                {
                    Archive.FileInfo fileInfo = archive.GetFileInfo(i);
                    if (fileInfo.RelativePath != bundlePath.BundleRelativePath)
                    {
                        continue;
                    }

                    int savedChecksum = System.BitConverter.ToInt32(archive.Buffer, fileInfo.Offset);
                    if (savedChecksum != Hash.Jenkins96.ComputeHash(archive.Buffer, fileInfo.Offset + 4, fileInfo.Length))
                    {
                        return null;
                    }

                    string path = Path.Combine(Application.temporaryCachePath, bundlePath.BundleRelativePath);
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    using (FileStream stream = File.Create(path))
                    {
                        stream.Write(archive.Buffer, fileInfo.Offset + 4, fileInfo.Length);
                    }
                    return path;
                }
            }
            catch (IOException)
            {
            }
            return null;
        }
    }
}
