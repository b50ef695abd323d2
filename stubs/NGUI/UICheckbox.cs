// Stand-in for NGUI's UICheckbox (the NGUI UI library can't be had here): a checked state that a click toggles.
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	public bool isChecked = true;

	void OnClick()
	{
		isChecked = !isChecked;
	}
}
