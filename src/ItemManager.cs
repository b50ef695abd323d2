/*
 * Holds the usable and equipment item catalogs, which LoadItems builds from two text resources;
 * each line is one item with fields separated by '~'. A lazily found or created singleton serves
 * lookups by list index or by UID. SelectItem and UseItem forward to the usable item with the
 * given UID. Names and descriptions come from LocalizationManager, and
 * LocalizationManager.LoadLocalization calls LoadItems again after building its table.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemManager : MonoBehaviour 
{
	//The list of items for Block Legand
	private List<Item> mUseableItems = new List<Item>();
	private List<Item> mEquipmentItems = new List<Item>();
	
	static ItemManager instance;
	public static ItemManager GetInstance()
	{
		if(instance == null)
		{
			// A manager already in the scene is returned without calling LoadItems here; only a
			// newly created one loads its lists and is kept across scene loads.
			instance = FindObjectOfType(typeof(ItemManager)) as ItemManager;
			if(instance == null)
			{
				instance = (new GameObject("ItemManager")).AddComponent<ItemManager>();
				instance.LoadItems ();
				
				DontDestroyOnLoad(instance.gameObject);
			}
		}
		return instance;
	}
	
	public Item GetUseableItemForIndex(int inIndex)
	{
		// The index must lie in 0 to GetNumUseableItems()-1, because the list indexer throws
		// outside that range.
		return mUseableItems[inIndex];
	}
	
	public Item GetEquipmentItemForIndex(int inIndex)
	{
		return mEquipmentItems[inIndex];
	}
	
	public Item GetUseableItemForUID(string inUID)
	{
		for(int counter = 0; counter < mUseableItems.Count; ++counter)
		{
			if(mUseableItems[counter].mUID.Equals(inUID))
			{
				return mUseableItems[counter];
			}
		}
		return null;
	}
	
	public Item GetEquipItemForUID(string inUID)
	{
		for(int counter = 0; counter < mEquipmentItems.Count; ++counter)
		{
			if(mEquipmentItems[counter].mUID.Equals(inUID))
			{
				return mEquipmentItems[counter];
			}
		}
		return null;
	}
	
	/// <summary>
	/// Usable items are searched first, so if a UID appears in both lists the usable entry is
	/// returned.
	/// </summary>
	public Item GetItemForUID(string inUID)
	{
		for(int counter = 0; counter < mUseableItems.Count; ++counter)
		{
			if(mUseableItems[counter].mUID.Equals(inUID))
			{
				return mUseableItems[counter];
			}
			
		}
		for(int counter = 0; counter < mEquipmentItems.Count; ++counter)
		{
			if(mEquipmentItems[counter].mUID.Equals(inUID))
			{
				return mEquipmentItems[counter];
			}
		}
		return null;
	}			
	
	public int GetNumUseableItems()
	{
		return mUseableItems.Count;
	}
	
	public int GetNumEquipmentItems()
	{
		return mEquipmentItems.Count;
	}
		
	public void LoadItems()
	{
		// Load the usable items list
		mUseableItems.Clear();
		TextAsset asset = Resources.Load("BlockLegendItems") as TextAsset;
		// Splitting on '\n' with RemoveEmptyEntries skips blank lines, but a '\r' from CRLF line
		// endings would stay at the end of each line's last field.
		string[] temp = asset.ToString().Split(new char[] {'\n'}, System.StringSplitOptions.RemoveEmptyEntries);
		
		LocalizationManager locManager = LocalizationManager.GetInstance();
		
		for(int counter = 0; counter < temp.Length; ++counter )
		{
			List<string> questString = new List<string>(temp[counter].Split('~'));
		
			Item item = null;
			// The item's UID comes from the parsed fields. The localized keys are that UID plus
			// "_NAME" and "_DESC", and a missing key yields "NOTLOCALIZED".
			item = new UseableItem(questString);
			
			// Set the item name depending on the region
			item.mName = locManager.GetStringForKey( item.mUID + "_NAME" );
			item.mDescription = locManager.GetStringForKey( item.mUID + "_DESC" );
			
			mUseableItems.Add(item);
		}
		
		
		
		// Load the equipment items list
		mEquipmentItems.Clear();
		TextAsset asset2 = Resources.Load("BlockLegendEquips") as TextAsset;
		string[] temp2 = asset2.ToString().Split(new char[] {'\n'}, System.StringSplitOptions.RemoveEmptyEntries);
		
		for(int counter = 0; counter < temp2.Length; ++counter )
		{
			List<string> questString = new List<string>(temp2[counter].Split('~'));
		
			Item item = null;
			item = new EquipmentItem(questString);
			
			// Set the item name depending on the region
			item.mName = locManager.GetStringForKey( item.mUID + "_NAME" );
			item.mDescription = locManager.GetStringForKey( item.mUID + "_DESC" );
			
			mEquipmentItems.Add(item);
		}
		
	}
	
	public void SelectItem(string inItemID)
	{ 
		if(inItemID == null || inItemID.Length == 0)
		{
			return;
		}
		
		// The UID must name a usable item: equipment is not searched here, and an unknown UID
		// gives null.
		Item item = GetUseableItemForUID(inItemID);
		item.SelectItem();
	}
	
	public void UseItem(string inItemID, GameObject inTarget = null)
	{ 
		if(inItemID == null || inItemID.Length == 0)
		{
			return;
		}
		
		Item item = GetUseableItemForUID(inItemID);
		item.UseItem(inTarget);
	}
}
