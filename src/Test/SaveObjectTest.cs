/*
 * Round-trip test for typed save objects. Once profiles are ready, it builds a SaveObject for
 * ClassSaveObjectTestA with a one-byte version, saves a fresh instance, loads it back after a
 * successful save, and compares the two by their ToString output. Execute must be called
 * repeatedly to drive the save object and does nothing until the profiles are ready. Each step is
 * started from the previous step's completion callback.
 */
using UnityEngine;
using System;
using System.IO;

using GameFramework;
using GameFramework.Profile;
using GameFramework.SaveGame;

namespace Test
{
    public class SaveObjectTest
    {
        private const String _gameIdentifier = "RBITestSaveObject";

        private IProfileCollection _profiles;
        private SaveObject<ClassSaveObjectTestA, Version> _saveGame;

        private Byte[] _workBuffer;
        private String _userData = "testUserData";

        private ClassSaveObjectTestA _saveData;
        private Version _saveVersion = new Version();

        public SaveObjectTest()
        {
            this._workBuffer = new Byte[10000];

            // Subscribing before RetrieveProfiles puts the ready handler in place even if the
            // event fires during that call.
            this._profiles = ProfileCollectionFactory.Create(_gameIdentifier, 1048576ul);
            this._profiles.OnReady += OnProfilesLoaded;
            this._profiles.RetrieveProfiles(Device.UnityInputDevice1, true);
        }

        public void Execute()
        {
            if (this._saveGame != null)
                this._saveGame.Execute();
        }

        private void Test()
        {
            Debug.Log("SaveGameTests - Begin");

            // Handlers are attached before Save, so both the save completion and the later load
            // completion reach this test.
            this._saveGame.OnLoadDone += LoadDone;
            this._saveGame.OnSaveDone += SaveDone;

            this._saveData = new ClassSaveObjectTestA();

            Debug.Log("SaveGameTests - Save- Begin");
            this._saveGame.Save(this._saveData);
        }

        private void LoadDone(ClassSaveObjectTestA newObj, Operation.eResult result, object userData)
        {
            Debug.Log("SaveGameTests - Load - End");

            // Matching depends only on what ToString includes, and it also requires a successful
            // load result.
            if (newObj.ToString().Equals(this._saveData.ToString()) && result == Operation.eResult.Success)
            {
                Debug.Log("SaveGameTests - Success");
            }
            else
            {
                Debug.Log("SaveGameTests - Failure");
            }

            Debug.Log("SaveGameTests - End");
        }

        private void SaveDone(Operation.eResult result, object userData)
        {
            Debug.Log("SaveGameTests - Save- End");

            // A load is attempted only after a successful save; a failed save ends the test here.
            if (result == Operation.eResult.Success)
            {
                Debug.Log("SaveGameTests - Save - Success");

                this._saveGame.Load();
            }
            else
            {
                Debug.Log("SaveGameTests - Save - Failed");
            }
        }

        private void OnProfilesLoaded()
        {
            this._saveGame = new SaveObject<ClassSaveObjectTestA, Version>(this._saveVersion, "TestSaveObject.sav", 0, _gameIdentifier, "title", "description", this._profiles[0], this._userData);

            this.Test();
        }

        /// <summary>
        /// One-byte version tag: SetFrom reads one byte and Serialize writes one byte, and
        /// IsCompatible accepts only another Version holding the same byte. _version starts at 0
        /// and changes only through SetFrom.
        /// </summary>
        private class Version : GameFramework.IVersion
        {
            private Byte _version;

            public void SetFrom(Stream stream)
            {
                // ReadByte returns -1 at the end of the stream, and the cast turns that into 255.
                this._version = (Byte)stream.ReadByte();
            }

            public void Serialize(Stream stream)
            {
                stream.WriteByte(this._version);
            }

            public bool IsCompatible(IVersion version)
            {
                Version v = version as Version;
                return (v != null && v._version == this._version);
            }

            public int Number
            {
                get { return this._version; }
            }
        }
    }
}
