using System;
using System.Collections.Generic;
using UnityEngine;
using GameFramework;
using GameFramework.debug;

namespace Game
{
    /// <summary>
    /// Tracks which unlockable content is owned, checking one item at a time through callbacks, and
    /// keeps the last roster update result.
    /// </summary>
    public class GameContentAcessibilityManager : Singleton<GameContentAcessibilityManager>
    {
        public event Action OnUnlockableContentCheckCompleted = delegate {};
        public event RosterUpdateTask.OnRosterResultHandler OnRosterUpdated = delegate {};

        private List<UnlockableContentInfo> _unlockableContentInfos;
        private List<bool> _unlockableContentUnlocked;
        private int _unlockableContentTestedCount;

        [DebugMenuInspect("No name", "No Category")]
        private eRosterServerType _rosterServerType;

        [DebugMenuInspect("No name", "No Category")]
        private eRosterUpdateResult _rosterUpdateResult;

        [DebugMenuInspect("No name", "No Category")]
        private eRosterUpdateError _rosterUpdateError;

        [DebugMenuInspect("No name", "No Category")]
        private int _rosterDeviceID;
        
        [DebugMenuInspect("No name", "No Category")]
        private bool _updatedRosterAllowed;

        [DebugMenuInspect("No name", "No Category")]
        private int _rosterVersion;

        public GameContentAcessibilityManager()
        {
            _unlockableContentInfos = new List<UnlockableContentInfo>();
            _unlockableContentUnlocked = new List<bool>();
            _unlockableContentTestedCount = 0;
            _rosterVersion = -1;
	
            // Adds one entry per content type in enum order, so a content type cast to int indexes
            // both lists. This relies on FullVersion being value 0.
            for (eUnlockableContentType contentType = eUnlockableContentType.FullVersion; contentType < eUnlockableContentType.COUNT; ++contentType)
            {
                _unlockableContentInfos.Add(contentType.GetInfo());
                _unlockableContentUnlocked.Add(false);
            }
            
            // If Core answers synchronously, OnUnlockableContentCheckCompleted can fire here,
            // before any listener has subscribed.
            TestRemainingUnlockableContent();

            Core.OnTitleLicenseChanged += OnTitleLicenseChanged;
            Core.OnStorageDeviceListChanged += OnStorageDeviceListChanged;

            _rosterServerType = eRosterServerType.Live;
            _rosterUpdateResult = eRosterUpdateResult.None;
            _rosterUpdateError = eRosterUpdateError.None;
            _rosterDeviceID = -1;
            RosterUpdateTask.OnResult += OnRosterUpdateResult;
            // Replaces the Live default set above with the configured server type.
            _rosterServerType = ManagerSingleton<GlobalData>.Instance.RosterUpdateSettings.RosterServerType;
        }

        public bool IsTrialMode
        {
            get
            {
                return !IsContentUnlocked(eUnlockableContentType.FullVersion);
            }
        }
        
        public eRosterServerType GetRosterServerType()
        {
            return _rosterServerType;
        }

        public int GetRosterDeviceID()
        {
            return _rosterDeviceID;
        }

        /// <summary>
        /// Flag indicating if it's allowed to update the roster that is on the device.
        /// </summary>
        public bool IsUpdatedRosterAllowed
        {
            get
            {
                return _updatedRosterAllowed;
            }
        }

        /// <summary>
        /// The version of the roster that is on the device.
        /// </summary>
        public int RosterVersion
        {
            get
            {
                return _rosterVersion;
            }
        }

        /// <summary>
        /// Whether online mode is allowed to be played, based on the last roster update result
        /// </summary>
        public bool IsOnlinePlayAllowed
        {
            get;
            private set;
        }
        
        /// <summary>
        /// Returns TRUE if the unlockable content test has completed
        /// </summary>
        public bool IsUnlockableContentCheckCompleted()
        {
            // Also false while a re-check started by UpdateUnlockableContentStatus is still
            // running.
            return _unlockableContentTestedCount == _unlockableContentInfos.Count;
        }
        
        /// <summary>
        /// Returns TRUE if the unlockable content is unlocked. FALSE if not.
        /// </summary>
        public bool IsContentUnlocked(eUnlockableContentType contentType)
        {
            // Flags are only OR-ed in, so content once marked unlocked stays unlocked after a
            // later re-check reports false.
            return _unlockableContentUnlocked[(int)contentType];
        }
        
        /// <summary>
        /// Show a specific unlockable content in the store
        /// </summary>
        public void ShowContentInStore(GameFramework.Device device, eUnlockableContentType contentType)
        {
            Core.ShowUnlockableContentInStore(device, _unlockableContentInfos[(int)contentType]);
        }
        
        /// <summary>
        /// Checks to see which unlockable content are unlocked
        /// </summary>
        public void UpdateUnlockableContentStatus()
        {
            // Resets only the counter. Unlocked flags from earlier checks are kept.
            _unlockableContentTestedCount = 0;
            TestRemainingUnlockableContent();
        }

        /// <summary>
        /// Check for the next unlockable content availability
        /// </summary>
        private void TestRemainingUnlockableContent()
        {
            // Each result calls back into this method, so items are checked strictly in order. The
            // completion event fires once the counter reaches the count.
            if (_unlockableContentTestedCount < _unlockableContentInfos.Count)
            {
                UnlockableContentInfo info = _unlockableContentInfos[_unlockableContentTestedCount];
                if (info.AlwaysUnlocked)
                {
                    ContentUnlockedCallback(true, false); // If content is AlwaysUnlocked then it's unlocked.  Use a local callback rather than calling the base layer
                }
                else
                {
                    Core.IsContentUnlocked(info, ContentUnlockedCallback);
                }
            }
            else
            {
                OnUnlockableContentCheckCompleted();
            }
        }

        /// <summary>
        /// Callback that happens when the test for a particular unlockable content check happens
        /// </summary>
        private void ContentUnlockedCallback(bool unlocked, bool corrupted)
        {
            if (corrupted && _unlockableContentTestedCount == 1)
            {
                // the content tested at index 1 is downloadable content whose data is corrupted
                Core.MessageBox(UILocalization.kDataCorrupted_Title, UILocalization.kDataCorrupted_DLC);
            }

            // The result is applied to the item at the current counter, so each request must be
            // answered exactly once.
            _unlockableContentUnlocked[_unlockableContentTestedCount] |= unlocked;
            _unlockableContentTestedCount++;

            UpdateUnlockableContentDebug();
            TestRemainingUnlockableContent();
        }

        private void OnTitleLicenseChanged()
        {
            UpdateUnlockableContentStatus();
        }

        private void UpdateUnlockableContentDebug()
        {
        }

        void OnRosterUpdateResult(eRosterUpdateResult result, eRosterUpdateError error, bool validUpdatedRoster, int deviceID, int rosterVersion, int downloadedRosterSizeKB)
        {
            _rosterUpdateResult = result;
            _rosterUpdateError = error;
            _rosterDeviceID = deviceID;
            _updatedRosterAllowed = validUpdatedRoster;
            _rosterVersion = rosterVersion;

            // Stays false until the first roster result arrives. Only a refused update or a
            // cancelled download blocks online play; errors still allow it.
            IsOnlinePlayAllowed = (result != eRosterUpdateResult.UserRefusedUpdate) && (result != eRosterUpdateResult.DownloadCancelled);

            // State is stored before listeners run, so handlers can read the updated getters.
            OnRosterUpdated(result, error, validUpdatedRoster, deviceID, rosterVersion, downloadedRosterSizeKB);
        }

        void OnStorageDeviceListChanged()
        {
        }
    }
}
