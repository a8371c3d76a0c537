/*
 * Connects the game to platform sign-in and in-app purchase services through static state.
 * Ownership of unlockable content is stored in PlayerPrefs under a prefixed ItemId with the value
 * "BOUGHT", and that key is checked before InAppPurchasesManager is asked. The purchase manager is
 * wired up lazily by InitializeIAPManager, which moves _iapStatus from Off to Initialized. The
 * items-fetched handlers then move it to Started or ErrorOnStart. Buy requests made before Started
 * wait in _pendingBuyRequest and are sent once items arrive, or dropped if fetching fails.
 */
using System;
using System.Collections.Generic;
using GameFramework;
using UnityEngine;

namespace Game
{
    public class Core
    {
        public static Action OnInviteAccepted;
        /// <summary>
        /// Prepended to an item's ItemId to build its ownership key in PlayerPrefs, so ItemId "abc"
        /// is stored under "ContentUnlockedKey_abc".
        /// </summary>
        private static string kPlayerProfileKeySuffix;
        /// <summary>
        /// Tracks the purchase manager's start-up; only Started lets the code query Purchases or
        /// buy directly.
        /// </summary>
        private static IAPStatus _iapStatus;
        /// <summary>
        /// Content the player asked to buy before the store finished fetching items; it is emptied
        /// on both fetch success and fetch failure.
        /// </summary>
        private static List<UnlockableContentInfo> _pendingBuyRequest;
        public static Action OnTitleLicenseChanged;

        public static Action OnStorageDeviceListChanged;

        /// <summary>
        /// Off means the handlers are not subscribed yet. Initialized means a fetch is under way.
        /// ErrorOnStart makes the next InitializeIAPManager call fetch again.
        /// </summary>
        private enum IAPStatus
        {
            Off,
            Initialized,
            Started,
            ErrorOnStart
        }

        static Core()
        {
            // Empty delegates let these events be invoked with no subscribers without a null
            // check.
            OnTitleLicenseChanged = delegate { };
            OnStorageDeviceListChanged = delegate { };
            OnInviteAccepted = delegate { };
            kPlayerProfileKeySuffix = "ContentUnlockedKey_";
            _iapStatus = IAPStatus.Off;
            _pendingBuyRequest = new List<UnlockableContentInfo>();
        }
    
        public static SystemLanguage GetAccountLanguage()
        {
            return Application.systemLanguage;
        }

        public static bool IsUserSignedIn(uint user, bool checkMultiplayer = true)
        {
            return GamePlatformServicesManager.Instance.IsLogged || GamePlatformServicesManager.Instance.IsPlayerAuthenticated;
        }

        public enum ePermissionID
        {
            runOnlineMultiplayer,
            viewOnlineLeaderboards
        }

        public enum eParentalControlFeatures
        {
            Multiplayer
        }

        public static bool IsRestrictedByParentalControl(int minimalAgeRequirement)
        {
            return false;
        }

        public static void Update()
        {
        }

        public static void RequestSignIn(bool online)
        {
        }

        public static void MessageBox(string title, string message)
        {
            Debug.Log(message);
        }

        public static void MessageBoxYesNo(string title, string message, Action<bool> callback)
        {
        }

        public static void Initialize()
        {
            GamePlatformServicesManager service = GamePlatformServicesManager.Instance;
        }

        public static void Destroy()
        {
        }

        /// <summary>
        /// Answers through resultCallback, synchronously on every path here, with the second
        /// argument always false. A PlayerPrefs key wins first. Otherwise the live Purchases list
        /// is consulted only once the store has Started, so while it is still starting the answer
        /// is false. info.IndexInData must be a valid index into the catalog's Items.
        /// </summary>
        public static void IsContentUnlocked(UnlockableContentInfo info, Action<bool, bool> resultCallback)
        {
            InitializeIAPManager();
            if (PlayerPrefs.HasKey(kPlayerProfileKeySuffix + InAppPurchasesManager.Instance.InAppPurchasesData.Items[info.IndexInData].ItemId))
            {
                resultCallback(true, false);
            }
            else if (_iapStatus == IAPStatus.Started)
            {
                ValidateIfContentIsBought(info, resultCallback);
            }
            else
            {
                resultCallback(false, false);
            }
        }

        public static bool IsMultiplayerAllowed(Device device)
        {
            return false;
        }

        /// <summary>
        /// Copies ownership from the store's Purchases list into PlayerPrefs for each catalog item
        /// found there, raising OnTitleLicenseChanged once per matched item. Before Started this
        /// only begins initialization and restores nothing.
        /// </summary>
        public static void RestorePurchases()
        {
            InitializeIAPManager();
            if (_iapStatus == IAPStatus.Started)
            {
                foreach (InAppPurchasesData.ItemData itemData in InAppPurchasesManager.Instance.InAppPurchasesData.Items)
                {
                    foreach (var purchase in InAppPurchasesManager.Instance.Purchases)
                    {
                        if (itemData.ItemId == purchase)
                        {
                            PlayerPrefs.SetString(kPlayerProfileKeySuffix + itemData.ItemId, "BOUGHT");
                            OnTitleLicenseChanged();
                            // An item is counted once even if it appears more than once in
                            // Purchases.
                            break;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Called only after the store has Started. A purchase found here is cached in PlayerPrefs,
        /// so later checks are answered without the store.
        /// </summary>
        private static void ValidateIfContentIsBought(UnlockableContentInfo info, Action<bool, bool> resultCallback)
        {
            if (InAppPurchasesManager.Instance.Purchases.Contains(InAppPurchasesManager.Instance.InAppPurchasesData.Items[info.IndexInData].ItemId))
            {
                PlayerPrefs.SetString(kPlayerProfileKeySuffix + InAppPurchasesManager.Instance.InAppPurchasesData.Items[info.IndexInData].ItemId, "BOUGHT");
                resultCallback(true, false);
            }
            else
            {
                resultCallback(false, false);
            }
        }

        /// <summary>
        /// Subscribing only from Off keeps the handlers from being attached twice. From Initialized
        /// or Started nothing happens.
        /// </summary>
        private static void InitializeIAPManager()
        {
            if (_iapStatus == IAPStatus.Off)
            {
                //Subscribe EventHandlers
                InAppPurchasesManager.Instance.OnPurchaseSucceeded += OnPurchaseSucceededHandler;
                InAppPurchasesManager.Instance.OnGetItemsSucceeded += OnGetItemsSucceededHandler;
                InAppPurchasesManager.Instance.OnGetItemsFailed += OnGetItemsFailedHandler;
                _iapStatus = IAPStatus.Initialized;
            }
            else if (_iapStatus == IAPStatus.ErrorOnStart)
            {
                InAppPurchasesManager.Instance.ReFetchItems();
                _iapStatus = IAPStatus.Initialized;
            }
        }
        
        private static void OnPurchaseSucceededHandler(PurchaseReceipt receipt)
        {
            PlayerPrefs.SetString(kPlayerProfileKeySuffix + receipt.ItemId, "BOUGHT");
            OnTitleLicenseChanged();
        }

        /// <summary>
        /// The status must become Started before the queue is flushed, so that purchases requested
        /// afterwards go straight to PurchaseItem.
        /// </summary>
        private static void OnGetItemsSucceededHandler(Dictionary<string, StoreItem> items)
        {
            _iapStatus = IAPStatus.Started;
            foreach (UnlockableContentInfo info in _pendingBuyRequest)
            {
                InAppPurchasesManager.Instance.PurchaseItem(InAppPurchasesManager.Instance.InAppPurchasesData.Items[info.IndexInData].ItemId);
            }
            _pendingBuyRequest.Clear();
        }

        /// <summary>
        /// Queued requests are discarded, so the player must request them again after a later fetch
        /// succeeds.
        /// </summary>
        private static void OnGetItemsFailedHandler()
        {
            _iapStatus = IAPStatus.ErrorOnStart;
            _pendingBuyRequest.Clear();
        }
        
        /// <summary>
        /// Buys at once when the store has Started. Otherwise it starts or retries initialization
        /// and queues the request. Calling twice before start-up queues the item twice, and both
        /// requests are bought when the queue is flushed.
        /// </summary>
        public static void ShowUnlockableContentInStore(Device device, UnlockableContentInfo info)
        {
            //Add Item in a list to buy after initialize
            
            if(_iapStatus==IAPStatus.Started)
            {
                InAppPurchasesManager.Instance.PurchaseItem(InAppPurchasesManager.Instance.InAppPurchasesData.Items[info.IndexInData].ItemId);
            }
            else
            {
                InitializeIAPManager();
                _pendingBuyRequest.Add(info);
            }
        }

        public static bool IsVersionUpdated()
        {
            throw new NotSupportedException();
        }

        public static void NotifyMultiplayerInUse()
        {
            throw new NotSupportedException();
        }
    }
}
