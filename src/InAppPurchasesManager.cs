using UnityEngine;
using System.Collections.Generic;

public class InAppPurchasesManager : MonoBehaviour
{
	//Delegates for the events
	public delegate void OnRetrieveCompletedTransactionsFinishedHandler();
	public delegate void OnRetrieveCompletedTransactionsFailedHandler(string error);
	public delegate void OnPurchaseSucceededHandler (PurchaseReceipt receipt);
	public delegate void OnPurchaseCancelledHandler(string itemId);
	public delegate void OnPurchaseFailedHandler(string itemId);
	public delegate void OnGetItemsSucceededHandler(Dictionary<string, StoreItem> items);
	public delegate void OnGetItemsFailedHandler();
	

	#region Singleton
	static private InAppPurchasesManager _instance = null;
	
	static public InAppPurchasesManager Instance
	{
		get
		{
			if (_instance == null)
			{
				// The lazily created object is named after the type so it can be found in the
				// hierarchy; Awake then overwrites _instance with this same component.
				GameObject go = new GameObject(typeof(InAppPurchasesManager).ToString());
				_instance = go.AddComponent<InAppPurchasesManager>();
			}
			return _instance;
		}
	}

	private InAppPurchasesManager(){}
	#endregion
	

	#region Events
	//OnRetrieveCompletedTransactionsFinished event broadcast when RetrieveCompletedTransactions process completed processing all transactions
	public event OnRetrieveCompletedTransactionsFinishedHandler OnRetrieveCompletedTransactionsFinished = delegate {};	
	//OnRetrieveCompletedTransactionsFailed event broadcast when RetrieveCompletedTransactions process failed , include error as a parameter of the failure reason
	public event OnRetrieveCompletedTransactionsFailedHandler OnRetrieveCompletedTransactionsFailed = delegate {};	
	//OnPurchaseSucceeded event broadcast when purchasing an item process completed successfully , include an item id as a parameter
	public event OnPurchaseSucceededHandler OnPurchaseSucceeded = delegate {};
	//OnPurchaseCancelled event broadcast when purchasing an item process  cancelled , include an item id as a parameter
	public event OnPurchaseCancelledHandler OnPurchaseCancelled = delegate {};
	//OnPurchaseFailed event broadcast when purchasing an item process  failed , include an item id as a parameter
	public event OnPurchaseFailedHandler OnPurchaseFailed = delegate {};
	//OnGetItemsSucceeded event broadcast when retrieving all the item data process succeeded , retunr the data as items dictionary where the key is the item id as string and the value is a StoreItem that contains all the item data from the server
	public event OnGetItemsSucceededHandler OnGetItemsSucceeded = delegate {};
	//OnGetItemsFailed event broadcast when retrieving item data process failed
	public event OnGetItemsFailedHandler OnGetItemsFailed = delegate {};
	#endregion

	#region Members
	public InAppPurchasesData InAppPurchasesData;					//In app purchases data that holds a list of all the item ids
	[System.NonSerialized]
	public List<string> Purchases = new List<string>();				//Holds a list of all the purchases id in the order they were purchased in
	public static string licenseKeyPart1 = "YOUR_LICENSE_KEY_PART1";		//Google license key
	
	private Dictionary<string, StoreItem> _fetchedItems = new Dictionary<string, StoreItem>();		//Dictionary of all the items where the key is the item id as string and the value is a StoreItem that contains all the item data from the server
	
	#endregion
	
	#region Messages
	
	// Awake is called when the script instance is being loaded.

	void Awake()
	{
		// Awake sets the instance, so a manager already placed in a scene replaces any earlier one
		// instead of a second being created by Instance.
		_instance = this;
		// Kept across scene loads so the purchase list and subscribers survive level changes.
		DontDestroyOnLoad(this);

		//Load the InAppPurchasesData dedicated object from the resources folder
		InAppPurchasesData = Resources.Load("InAppPurchasesData") as InAppPurchasesData;
	}
	
	// OnDestroy is called when the MonoBehaviour will be destroyed.
	void OnDestroy () 
	{
	}
	
	
	// Use this for initialization
	void Start () 
	{
		//Fetch items information from the server
		ReFetchItems();
	}

	#endregion
	
	#region Public Methods
	
	/// <summary>
	/// Re-fetchs the items from the server , and updates all the items price and availability.
	/// </summary>
	public void ReFetchItems()
	{
		// InAppPurchasesData is loaded from Resources in Awake; if no asset named
		// InAppPurchasesData exists the cast yields null and this call throws.
		FetchItemsInfo(InAppPurchasesData.GetAllItemsId());
	}

	#endregion
	
	#region Private Methods	
	
	/// <summary>
	/// Fetchs the items information from the server. call OnGetItemsSucceeded if operation not null or empty
	/// </summary>
	/// <param name='storeItems'>
	/// Store items id list to retrieve from the server.
	/// </param>
	private void FetchItemsInfo(string[] storeItems)
	{

		//handle success invocation
		if(storeItems.Length > 0  && OnGetItemsSucceeded != null)
		{
			//create a dummy items dictionary using the item ids that were passed in and broadcast it as the response to the fetchItemsInfo process
			Dictionary<string,StoreItem> items = new Dictionary<string, StoreItem>();
			// Add throws on a repeated id, so the item list must hold each id only once.
			foreach(string itemId in storeItems)
			{
				StoreItem item = new StoreItem();
				item.ItemId = itemId;
				items.Add(itemId, item);
			}
			// Every returned item has only ItemId set; prices stay zero and LoadedFromServer stays
			// false, and the dictionary is not stored in _fetchedItems.
			OnGetItemsSucceeded(items);
		}
	}
	
	
	/// <summary>
	/// Get information about an item.
	/// </summary>
	/// <returns>
	/// The item information.
	/// </returns>
	/// <param name='itemId'>
	/// Item identifier you would like an information for.
	/// </param>
	public StoreItem GetItemInfo(string itemId)
	{
		//return the stored store item information according to the item id
		StoreItem item; 
		// _fetchedItems is never filled in this class, so this returns null unless entries are
		// added elsewhere; a null itemId makes TryGetValue throw.
		if(_fetchedItems.TryGetValue(itemId, out item)) 
		{ 
			return item; 
		} 
		else 
		{ 
			return null; 
		}
	}
	
	
	/// <summary>
	/// Purchases the item. call OnPurchaseSucceeded if operation not null 
	/// </summary>
	/// <param name='itemId'>
	/// Item identifier to purchase.
	/// </param>
	public void PurchaseItem(string itemId)
	{
		Debug.Log("InAppPurchasesManager:PurchaseItem:" + itemId);

		//handle success invocation
		if(OnPurchaseSucceeded != null)
		{
			//create a purchase receipt according to the item id and broadcast it as the response to the purchaseItem process
			PurchaseReceipt receipt = new PurchaseReceipt();
			receipt.ItemId = itemId;
			// Success is reported at once with no cancel or failure path, and the id is not
			// appended to Purchases here.
			OnPurchaseSucceeded(receipt);
		}
	}

	/// <summary>
	/// Retrieves the completed transactions. call OnRetrieveCompletedTransactionsFinished when done 
	/// if transactions completed successfully or OnRetrieveCompletedTransactionsFailed if failed.
	/// </summary>
	public void RetrieveCompletedTransactions()
	{
		Debug.Log("InAppPurchasesManager:RetrieveCompletedTransactions");
		//handle success invocation
		if(Purchases.Count > 0 )
		{
			//create a purchase receipt according to the items id saved in all purchases and broadcast it as the response to the retrieveCompletedTransactions process
			PurchaseReceipt receipt = new PurchaseReceipt();
			// One receipt object is reused, so a handler that keeps the reference sees it change
			// to the last id; copy the ItemId if it is needed later.
			foreach(string itemId in Purchases)
			{
				receipt.ItemId = itemId;
				if(OnPurchaseSucceeded != null)
				{
					OnPurchaseSucceeded(receipt);
				}
			}
		}

		//handle retrieveCompletedTransactions success
		RetrieveCompletedTransactionsFinished();
	}

	
	#endregion
	
	#region EventHandlers	
	private void RetrieveCompletedTransactionsFinished()
	{
		Debug.Log("OnRetrieveCompletedTransactionsFinished");
		if(OnRetrieveCompletedTransactionsFinished != null)
		{
			OnRetrieveCompletedTransactionsFinished();
		}
	}
	
	/// <summary>
	/// Nothing in this class calls this, so OnRetrieveCompletedTransactionsFailed is never raised
	/// from here.
	/// </summary>
	private void RetrieveCompletedTransactionsFailed(string error)
	{
		Debug.Log("RetrieveCompletedTransactionsFailed");
		if(OnRetrieveCompletedTransactionsFailed != null)
		{
			OnRetrieveCompletedTransactionsFailed(error);
		}
	}
	#endregion
	
}
