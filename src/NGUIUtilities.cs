/*
 * Applies one color to every UIWidget on a GameObject and on all its descendants, walking the
 * transform hierarchy depth-first.
 */
using UnityEngine;

public class NGUIUtilities {
	public NGUIUtilities ()
	{
	}
	
	public static void SetColorRecursively(GameObject inRoot, Color inColor) {
		if (inRoot.GetComponent<UIWidget> () != null) {
			inRoot.GetComponent<UIWidget> ().color = inColor;
		}
		
		for (int i = 0; i < inRoot.transform.childCount; ++i) {
			SetColorRecursively(inRoot.transform.GetChild(i).gameObject, inColor);
		}
	}
}
