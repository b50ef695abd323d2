// Stand-in for cInput (the cInput key-binding library can't be had here): actions bound to key
// names, kept in PlayerPrefs as cInput keeps them, and read through Input.
using UnityEngine;

public static class cInput
{
	const string kPrefsPrefix = "cInput_";

	public static void SetKey(string action, string keyName)
	{
		PlayerPrefs.SetString(kPrefsPrefix + action, keyName);
	}

	public static bool IsKeyDefined(string action)
	{
		return PlayerPrefs.HasKey(kPrefsPrefix + action);
	}

	// True in the frame in which the key bound to the action is pressed.
	public static bool GetKeyDown(string action)
	{
		return Input.GetKeyDown(PlayerPrefs.GetString(kPrefsPrefix + action));
	}
}
