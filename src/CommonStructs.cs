using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Purchase receipt.
/// A class to hold the result of a purchase
/// </summary>
public class PurchaseReceipt
{
	public string ItemId;                               //Item Id of the purchased item
	public string base64EncodedTransactionReceipt;      //The transaction receipt encoded as base64
}

/// <summary>
/// Store item.
/// A class to hold all the information about an item from the itunes server
/// </summary>
[System.Serializable]
public class StoreItem
{
	#region Enums

	public enum CurrencyType {HardCurrency, SoftCurrency, RealMoney}
	public enum ItemType
	{
		HardCurrency = 0,
		Character = 1,
		CharacterCostume = 2,
		CharacterUpgrade = 3,
		CrateDoubler = 4,
		Consumable = 5,
		SoftCurrency = 6,
		CoinDoubler = 7,
		UnlockNextSeason = 8
	}
	#endregion
	
	#region Members
	public string ItemId = string.Empty;            //Item Id Name of the item
	public string Title = string.Empty;             //Title of the item as seen in the store information list
	public string Description = string.Empty;       //Description of the item as seen in the store information list
	public string FormattedPrice = string.Empty;    //The item price shown in text format. the price is formatted to show its local currency and separators
	public float Price;                             //The item price shown as a float
	public string FormattedRegularPrice = string.Empty; //The regular item price shown in text format. the price is formatted to show its local currency and separators
	public float RegularPrice;                      //The regular item price shown as a float
	public float HardCurrencyPrice = 0;             //The item hard currency price
	public float SoftCurrencyPrice = 0;             //The item soft currency price
	public string CurrencyCode = string.Empty;      //The currency code of the current regional store i.e: USD for United States of America
	public string CurrencySymbol = string.Empty;    //The currency symbol of the current regional store i.e: $ for United States of America
	public string IconSpriteName = string.Empty;    //The name of the icon sprite as declared in the sprite library
	public bool LoadedFromServer = false;//LoadedFromServer wheter the item price and availability has been loaded in the item fetching process the item was fetched from the store or not
	public bool IsFoldout = false;   //Used by the editor to keep whether the item information is to be shown in the inspector or not
	/// <summary>
	/// Copied element by element in the copy constructor, so copies never share this list, though
	/// the prefabs inside are shared.
	/// </summary>
	public List<PackItem> PackItems = new List<PackItem>(); //Pack items that are to be spawned when a pack is the item specified. real world packs accumilate items over time however space packs are meant to be spawned as a pack
	public ItemType Type;
	#endregion 
	
	#region Constructor
	public StoreItem(){}
	
	/// <summary>
	/// Initializes a new instance of the <see cref="StoreItem"/> class from an existing instance.
	/// </summary>
	/// <param name='item'>
	/// Item.
	/// </param>
	public StoreItem(StoreItem item)
	{
		ItemId = item.ItemId;
		Title = item.Title;
		Description = item.Description;
		FormattedPrice = item.FormattedPrice;
		Price = item.Price;
		FormattedRegularPrice = item.FormattedRegularPrice;
		RegularPrice = item.RegularPrice;
		HardCurrencyPrice = item.HardCurrencyPrice;
		SoftCurrencyPrice = item.SoftCurrencyPrice;
		CurrencyCode = item.CurrencyCode;
		CurrencySymbol = item.CurrencySymbol;
		LoadedFromServer = item.LoadedFromServer;
		IsFoldout = item.IsFoldout;
		IconSpriteName = item.IconSpriteName;
		Type = item.Type;
		
	    foreach(PackItem currentItem in item.PackItems)
		{
			// Each PackItem is cloned, but its GameObject reference is shared, not duplicated.
			PackItems.Add(new PackItem(currentItem));
		}
	}
	#endregion
	
	#region Private Members
	/// <summary>
	/// The suffix is matched anywhere in the id, not just at the end.
	/// </summary>
	private static readonly string catalogItemIdExtension = "_catalog";		//The item id extension where the non catalog item id is the actual item id from the itunes store and the catalog version is the id that the price and availability is obtained from
	#endregion	
	
	#region Public Methods
	
	/// <summary>
	/// Sets the data from server item. copy price and availability from another
	/// </summary>
	/// <param name='storeItem'>
	/// Items instance to copy price and availability data from.
	/// </param>
	public void SetDataFromServerItem(StoreItem storeItem)
	{
		Title = storeItem.Title;
		Description = storeItem.Description;
		Price = storeItem.Price;				
		FormattedPrice = storeItem.FormattedPrice;
		LoadedFromServer = true;
	}
	
	/// <summary>
	/// Sets the data from server item regular price. 
	/// used to see wheter an item is a "Today's special" item
	/// </summary>
	/// <param name='storeItem'>
	/// Items instance to copy price and availability data from.
	/// </param>
	public void SetDataFromServerItemRegularPrice(StoreItem storeItem)
	{
		// Takes the other item's current price as this item's regular price, so IsTodaysSpecial
		// compares the two fetched prices.
		FormattedRegularPrice = storeItem.FormattedPrice;
		RegularPrice = storeItem.Price;
	}
	
	/// <summary>
	/// Gets the real price store item of a non catalog item
	/// </summary>
	/// <returns>
	/// The real price store item.
	/// </returns>
	public StoreItem GetRealPriceStoreItem()
	{
		// Copies every field and the pack list first, then only the id changes, e.g. "gems"
		// becomes "gems_catalog".
		StoreItem realPriceItem = new StoreItem(this);
		realPriceItem.ItemId = GetCurrentPriceItemId();
		return realPriceItem;
	}
	
	/// <summary>
	/// Determines whether the item is a catalog item
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is catalog item otherwise, <c>false</c>.
	/// </returns>
	public bool IsRealPriceItem()
	{
		// True when the suffix appears anywhere, e.g. "gems_catalog" gives 4 and so true; a null
		// ItemId throws.
		int containsCatalogPriceId = ItemId.IndexOf(catalogItemIdExtension);
		return (containsCatalogPriceId >= 0);
	}
	
	/// <summary>
	/// Gets the current price item identifier.
	/// </summary>
	/// <returns>
	/// returns and item a catalog item id by adding an "_catalog" extension at the end of an item id
	/// </returns>
	public string GetCurrentPriceItemId()
	{
		// Appends unconditionally, so calling it on an id already ending in "_catalog" gives
		// "_catalog_catalog".
		return ItemId + catalogItemIdExtension;
	}
	
	/// <summary>
	/// Determines whether this instance is "Today's Special" item.
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is today's special item otherwise; <c>false</c>.
	/// </returns>
	public bool IsTodaysSpecial()
	{
		//true if the item has a regular price and that regular price is different from its current price
		return ((RegularPrice > 0)  && (RegularPrice != Price));
	}
	
	/// <summary>
	/// Determines whether this instance is priced.
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is priced otherwise; <c>false</c>.
	/// </returns>
	public bool IsPriced()
	{
		//true if the item as either a hard currency price, soft currency price or a real world currency price
		return ((Price > 0) || (HardCurrencyPrice > 0) || (SoftCurrencyPrice > 0));
	}
	
	#endregion
}

/// <summary>
/// Pack item.
/// item to be spawned in a pack
/// </summary>
[System.Serializable]
public class PackItem
{
    public GameObject Item;    //Item prefab to spawn
    public int Count;          //number of items to spawn
    
    #region Constructor
    public PackItem () {}
    
    /// <summary>
    /// Initializes a new instance of the <see cref="PackItem"/> class from an existing intance.
    /// </summary>
    /// <param name='item'>
    /// Item to create an instance from.
    /// </param>
    public PackItem(PackItem item)
    {
       Item = item.Item;
       Count = item.Count;
    }
    #endregion
}
