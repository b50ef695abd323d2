/*
 * A base item built from one split line of item data. The constructor reads the UID, texture, star
 * cost, cost and up to four extra parameters. The targeting, selection and use hooks do nothing
 * here, so subclasses give them behaviour.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Item : UnityEngine.Object {
	public string			mUID = string.Empty;
	public ItemType			mItemType = ItemType.None;
	/// <summary>
	/// The constructor does not read a name or description, so these placeholders stay unless other
	/// code sets them.
	/// </summary>
	public string			mName = "BROKENITEM";
	public string			mTextureName =  "BROKENTEXTURE";
	public string			mDescription = "BROKENDESCRIPTION";
	
	public int				mStarCost = 0;
	public int				mCost = 0;
	
	public List<string>		mParameters = new List<string>();
	
	public Item ( List<string> inAttributes ) {
		mUID = inAttributes[0];	
		mTextureName = inAttributes[2];
		
		// A field that fails to parse leaves the cost at 0.
		int.TryParse ( inAttributes[4], out mStarCost );
		int.TryParse ( inAttributes[5], out mCost );
		
		// Fields 6 to 9 are optional and kept in order, so mParameters holds zero to four entries.
		if ( inAttributes.Count > 6 ) {
			mParameters.Add ( inAttributes[6] );
		}
		
		if ( inAttributes.Count > 7 ) {
			mParameters.Add ( inAttributes[7] );
		}
		if ( inAttributes.Count > 8 ) {
			mParameters.Add ( inAttributes[8] );
		}
		if ( inAttributes.Count > 9 ) {
			mParameters.Add ( inAttributes[9] );
		}
	}
	
	public static ItemType GetItemTypeFromString( string inItemType ) {
		// Matching is exact and case-sensitive; any other text gives ItemType.None.
		if ( inItemType.Equals ( "Useable" ) ) {
			return ItemType.Useable;
		}
		else if ( inItemType.Equals ( "Equipment" ) ) {
			return ItemType.Equipment;	
		}
		return ItemType.None;
	}
	
	public virtual bool RequiresTarget() {
		return false; 	
	}
	
	public virtual void SelectItem() {
		
	}
	
	public virtual void UseItem( GameObject inTarget = null ) {
		
	}
}
