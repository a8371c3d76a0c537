using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// /In-App Purchases data scriptable object to keep a list of item ids.
/// </summary>
public class InAppPurchasesData : ScriptableObject 
{

	#region Public Members
	/// <summary>
	/// Items is the source for both ContainsId and GetAllItemsId, so its order sets the order of
	/// ids sent to the fetch step.
	/// </summary>
	public List<ItemData> Items = new List<ItemData>();
	#endregion

	#region Public Methods
	/// <summary>
	/// Determines whether this instance is in the list of item ids specified by itemId.
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance contains the item id specified by itemId; otherwise, <c>false</c>.
	/// </returns>
	/// <param name='itemId'>
	/// Item identifier.
	/// </param>
	public bool ContainsId(string itemId)
	{
		// Linear scan with ordinal string equality; an empty list or an id not present gives
		// false, and a null itemId matches only an entry whose ItemId is null.
		for (int i = 0; i < Items.Count; ++i) {
			if(Items[i].ItemId == itemId)
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Gets all items id in the list.
	/// </summary>
	/// <returns>
	/// The all the items id in the list.
	/// </returns>
	public string[] GetAllItemsId()
	{
		// The array is sized to the current count, so an empty Items list yields an empty array
		// rather than null.
		string[] allItemIds = new string[Items.Count];
		for (int i = 0; i < Items.Count; ++i)
		{
			allItemIds[i] = Items[i].ItemId;
		}
		
		return allItemIds;
	}
	
	#endregion
	public static string licenseKeyPart2 = "YOUR_LICENSE_KEY_PART2";

	/// <summary>
	/// Item data class used to keep track of a specific item called ItemId
	/// </summary>
	[System.Serializable]
	public class ItemData
	{
		#region Public Members
		public string  ItemId = string.Empty;			//Item id Name of the item
		#endregion
	}
}
