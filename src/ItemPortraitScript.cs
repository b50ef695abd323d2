/*
 * Handles clicks and drags on an item portrait. A click tells the CustomizationGroup's controller
 * to select this item or equipment by UID. A drag with enough vertical movement hands the touch to
 * the ItemDragBackground found four parents up.
 */
using UnityEngine;

public class ItemPortraitScript : MonoBehaviour {
	
	public string mItemUID = string.Empty;	
	public bool mbIsUsableItem = true;
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	void OnClick()
	{
		GameObject customizeGroup = GameObject.Find("CustomizationGroup");
		if(mbIsUsableItem)
		{
			customizeGroup.GetComponent<CustomizationUIController>().SelectItem(mItemUID);
		}
		else
		{
			customizeGroup.GetComponent<CustomizationUIController>().SelectEquip(mItemUID);
		}
	}
	
	void OnDrag(Vector2 delta)
	{
		GameObject customizeGroup = GameObject.Find("CustomizationGroup");
		
		float distance = 5.0f;
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			distance = 20.0f;
		}
		
		// Vertical movement under the threshold (5, or 20 on iPhone) returns without handing off;
		// for example, delta.y 3 does nothing, while 8 hands off on other platforms.
		int pickedFlag = ((Mathf.Abs(delta.y) < distance) ? 1 : 0);
		if(pickedFlag == 1) return;
		
		UICamera.currentTouch.dragged = transform.parent.parent.parent.parent.transform.Find("ItemDragBackground").gameObject;
		UICamera.currentTouch.pressed = transform.parent.parent.parent.parent.transform.Find("ItemDragBackground").gameObject;
		transform.parent.parent.parent.parent.transform.Find("ItemDragBackground").SendMessage("OnPress", true);
	}
}
