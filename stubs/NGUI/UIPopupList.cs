// Stand-in for NGUI's UIPopupList (the NGUI UI library can't be had here): a list of choices and the
// one selected. Nothing is drawn, so there is no list to open: a click selects the next choice.
using UnityEngine;
using System.Collections.Generic;

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public string selection;

	void OnClick()
	{
		if (items.Count > 0)
		{
			selection = items[(items.IndexOf(selection) + 1) % items.Count];
		}
	}
}
