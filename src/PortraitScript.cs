/*
 * When clicked, turns the CustomizationGroup object's pages to this portrait's hero index.
 */
using UnityEngine;

public class PortraitScript : MonoBehaviour {

	public int mHeroIndex = 0;

	void OnClick()
	{
		GameObject customizeGroup = GameObject.Find("CustomizationGroup");
		customizeGroup.GetComponent<CustomizationUIController>().JumpToPage(mHeroIndex);
	}
}
