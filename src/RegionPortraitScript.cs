/*
 * When clicked, turns the CustomizationGroup object's region pages to this portrait's region
 * index.
 */
using UnityEngine;

public class RegionPortraitScript : MonoBehaviour {

	public int mRegionIndex = 0;

	void OnClick()
	{
		GameObject customizeGroup = GameObject.Find("CustomizationGroup");
		customizeGroup.GetComponent<CustomizationUIController>().JumpToRegionPage(mRegionIndex);
	}
}
