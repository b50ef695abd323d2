/*
 * When enabled, the object pops from zero to double scale after a one-second delay, and the title
 * screen loads about three seconds in.
 */
using UnityEngine;

public class PreTitleScript : MonoBehaviour
{

	void OnEnable()
	{
		transform.localScale = Vector3.zero;
		iTween.ScaleTo( gameObject, iTween.Hash("delay", 1f, "x", 2f, "y", 2f, "time", 1f, "isLocal", true, "EaseType", iTween.EaseType.easeInOutBounce));
		iTween.RotateTo(gameObject, iTween.Hash("delay", 1f, "x", 0f, "time", 2f, "OnComplete", "FinishLoad"));
	}
	
	void FinishLoad()
	{
		Application.LoadLevel("TitleScreen");
	}
}
