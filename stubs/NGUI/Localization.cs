// Stand-in for NGUI's Localization (the NGUI UI library can't be had here): the base of the game's
// LocalizationManager; instance is the Localization component of the scene.
using UnityEngine;

public class Localization : MonoBehaviour
{
	/// <summary>
	/// Returns null when the scene has none; NGUI's creates one instead.
	/// </summary>
	public static Localization instance
	{
		get
		{
			return FindObjectOfType(typeof(Localization)) as Localization;
		}
	}
}
