// Stand-in for NGUI's UIRoot (the NGUI UI library can't be had here): Broadcast sends a message to
// every active object of the scene (LocalizationManager broadcasts OnLocalize this way).
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	/// <summary>
	/// Every object gets the message here; NGUI reaches only objects under its UIRoots.
	/// </summary>
	public static void Broadcast(string funcName, object param = null)
	{
		Object[] objects = FindObjectsOfType(typeof(GameObject));

		for (int i = 0; i < objects.Length; ++i)
		{
			GameObject go = objects[i] as GameObject;
			if (go != null) go.SendMessage(funcName, param, SendMessageOptions.DontRequireReceiver);
		}
	}
}
