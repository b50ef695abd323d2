// Stand-in for NGUI's UIButtonMessage (the NGUI UI library can't be had here): when its object is
// clicked (the OnClick message), it sends functionName to the target (its own object by default),
// with the clicked object as the argument. This is how the scenes' buttons reach the scripts.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	/// <summary>
	/// This stub reacts to clicks only; NGUI's UIButtonMessage can also trigger on hover or press.
	/// </summary>
	public void OnClick()
	{
		if (!enabled) return;

		if (target == null) target = gameObject;
		target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
