// Stand-in for NGUI's UICamera (the NGUI UI library can't be had here): the current touch, whose
// pressed and dragged objects the customization screen sets by hand.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public GameObject pressed;
		public GameObject dragged;
	}

	public static MouseOrTouch currentTouch = new MouseOrTouch();
}
