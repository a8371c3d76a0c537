/*
 * Round-trip test for raw save files. The constructor starts profile retrieval; once profiles are
 * ready, a known string is encoded to bytes, saved, loaded back and compared, and each step starts
 * from the previous step's completion callback. Execute must be called repeatedly to drive the
 * pending operation, and it does nothing until the profiles are ready.
 */
using UnityEngine;
using System;

using GameFramework;
using GameFramework.Profile;
using GameFramework.SaveGame;

namespace Test
{
    public class SaveFileTests : UnityEngine.MonoBehaviour
    {
        private const string _gameIdentifier = "RBITestSaveFile";
        private const string _kTestSavedString = "This string is used to test the file writing";
        private const string _kFilename = "TestSaveGame.sav";

        private IProfileCollection _profiles;
        private SaveFile _saveGame = null;

        private SaveOperation _saveOperation;
        private LoadOperation _loadOperation;

        public SaveFileTests()
        {
            // Subscribing before RetrieveProfiles puts the ready handler in place even if the
            // event fires during that call.
            this._profiles = ProfileCollectionFactory.Create(_gameIdentifier, 1048576ul);
            this._profiles.OnReady += OnProfilesLoaded;
            this._profiles.RetrieveProfiles(Device.UnityInputDevice1, true);
        }

        private void Test()
        {
            Debug.Log("SaveGameTests - Begin");

            Debug.Log("SaveGameTests - Save - Begin");
            this._saveGame.Save(this._saveOperation);
        }

        public void Execute()
        {
            if (this._saveGame != null)
                this._saveGame.Execute();
        }

        /// <summary>
        /// Copies the raw UTF-16 code units in machine byte order, two bytes per char, with no
        /// encoding step, so "ab" becomes 4 bytes.
        /// </summary>
        private static Byte[] GetBytes(String str)
        {
            Byte[] bytes = new Byte[str.Length * sizeof(Char)];
            System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
            return bytes;
        }

        /// <summary>
        /// Inverse of GetBytes: every two bytes become one char.
        /// </summary>
        private static String GetString(Byte[] bytes)
        {
            Char[] chars = new Char[bytes.Length / sizeof(Char)];
            System.Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
            return new String(chars);
        }

        /// <summary>
        /// The load starts as soon as the save completes, whatever the save's own result.
        /// </summary>
        private void OnSaveOperationCompleted(SaveOperation operation)
        {
            Debug.Log("SaveGameTests - Save - End");

            Debug.Log("SaveGameTests - Load - Begin");
            this._saveGame.Load(this._loadOperation);
        }

        private void OnLoadOperationCompleted(LoadOperation operation)
        {
            Debug.Log("SaveGameTests - Load - End");

            String readStr = GetString(operation.OutBuffer);

            // Passes only when the decoded text equals the original and the load reported success.
            if (readStr.Equals(_kTestSavedString) && operation.Succeeded)
            {
                Debug.Log("SaveGameTests - End - Success");
            }
            else
            {
                Debug.Log("SaveGameTests - End - Failure");
                Debug.Log("    - Saved string: " + _kTestSavedString);
                Debug.Log("    - Loaded string: " + readStr);
            }
        }

        /// <summary>
        /// All three objects use the first profile, and both operations use the same file name, so
        /// the load reads back what the save wrote. InBuffer is filled before Test starts the save.
        /// </summary>
        private void OnProfilesLoaded()
        {
            this._saveGame = new SaveFile(_gameIdentifier, this._profiles[0]);
            this._saveOperation = new SaveOperation(_gameIdentifier, this._profiles[0], _kFilename, "title", "description", 0, OnSaveOperationCompleted);
            this._saveOperation.InBuffer = GetBytes(_kTestSavedString);
            this._loadOperation = new LoadOperation(_gameIdentifier, this._profiles[0], _kFilename, 0, OnLoadOperationCompleted);

            this.Test();
        }
    }
}
