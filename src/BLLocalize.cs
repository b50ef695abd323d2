using UnityEngine;

/// <summary>
/// This script will be attached to any object that has text that needs to be localized.
/// </summary>
/// 
public class BLLocalize : MonoBehaviour 
{
	[SerializeField]
	public string mKey = string.Empty;

    void OnLocalize (Localization loc) 
	{
		Localize();
	}
	
	void OnEnable()
	{
		Localize();
	}
	
	void Start()
	{
		// Start only localizes when a manager instance is available.
		if( LocalizationManager.GetInstance() != null )
		{
			Localize();
		}
	}
	
	// Performs a lookup on the key to get the appropriate value
	public void Localize()
	{
		// Look up our key in the LocalizationManager
		LocalizationManager localizationDatabase = LocalizationManager.GetInstance();
	
		UIWidget widget = GetComponent<UIWidget>();
		UILabel label = widget as UILabel;

		string key = string.Empty;

		// On the first call with no key set, the label's current text becomes the key. Later calls
		// reuse it even after the text is replaced.
		if( label != null && mKey.Equals( string.Empty ) )
		{
			mKey = label.text;
		}

		// Use a fed key, if we have one.
		if( !mKey.Equals( string.Empty ) )
		{
			key = mKey;
		}

		string val = localizationDatabase.GetStringForKey(key);
		if( label != null )
		{
			label.text = val;
		}
	}
}
