/*
 * A save-file version stored as a four-byte int, written with BitConverter in the machine's byte
 * order. A stream shorter than four bytes yields int.MaxValue as the invalid marker.
 */
using System;
using System.IO;
using GameFramework;
using UnityEngine;

namespace Game
{
    [Serializable]
    public class Version : GameFramework.IVersion
    {
        const int kInvalidVersion = 0x7FFFFFFF;
        const int kSizeofVersion = 4; //sizeof(int)
        [SerializeField]
        int _version;

        public Version()
        {
        }

        public int Number
        {
            get
            {
                return _version;
            }
        }

        public override string ToString()
        {
            return _version.ToString();
        }

        /// <summary>
        /// The length check uses the whole stream length, not the bytes remaining after the current
        /// position.
        /// </summary>
        public void SetFrom(Stream stream)
        {
            long length = stream.Length;

            if (length >= kSizeofVersion)
            {
                byte[] data = new byte[kSizeofVersion];
                stream.Read(data, 0, kSizeofVersion);
                _version = BitConverter.ToInt32(data, 0);
            }
            else
            {
                _version = kInvalidVersion;
            }
        }

        public void Serialize(Stream stream)
        {
            byte[] data = BitConverter.GetBytes(_version);
            stream.Write(data, 0, kSizeofVersion);
        }

        /// <summary>
        /// Accepts any Version except the invalid marker; the version numbers themselves are not
        /// compared.
        /// </summary>
        public bool IsCompatible(GameFramework.IVersion olderVersion)
        {
            Version version = olderVersion as Version;
            return version != null && version._version != kInvalidVersion;
        }
    }
}
