using UnityEngine;

// Keeps what the on-device debug menu changed: the menu saves through it when it closes.
public class DebugEditorStatus : MonoBehaviour
{
	static DebugEditorStatus instance;
	public static DebugEditorStatus GetInstance()
	{
		if(instance == null)
		{
			instance = FindObjectOfType(typeof(DebugEditorStatus)) as DebugEditorStatus;
			if(instance == null)
			{
				instance = (new GameObject("DebugEditorStatus")).AddComponent<DebugEditorStatus>();

				DontDestroyOnLoad(instance.gameObject);
			}
		}
		return instance;
	}

	public void Save()
	{
		SerializeManager.GetInstance().SaveProfile();
		PlayerPrefs.Save();
	}
}
