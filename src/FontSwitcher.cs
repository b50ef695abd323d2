/*
 * Sets an attached label's font to match the current language whenever the object is enabled,
 * started or relocalized. For Japanese it also shrinks the object to 95% once.
 */
using UnityEngine;

public class FontSwitcher : MonoBehaviour 
{
	[SerializeField]
	public UIFont[] mFonts;
	public bool mbScaled = false;

	void OnLocalize (Localization loc) 
	{
		SetFont();
	}

	void OnEnable()
	{
		SetFont();
	}

	void Start()
	{
		if (Localization.instance != null)
		{
			SetFont();
		}
	}

	public void SetFont()
	{
		UILabel label = GetComponent<UILabel>();
		
		if (label != null)
		{
			// mFonts is indexed by the language enum value, so its order and length must follow
			// that enum.
			label.font = mFonts[(int)LocalizationManager.GetInstance().mCurrentLanguage];
		}

		if (LocalizationManager.GetInstance().mCurrentLanguage == LocalizationRegion.Japanese
		    && mbScaled == false)
		{
			// The flag keeps repeated calls from OnEnable, Start and OnLocalize from compounding
			// the shrink.
			mbScaled = true;
			Vector3 scale = transform.localScale;
			scale.x *= 0.95f;
			scale.y *= 0.95f;
			transform.localScale = scale;
		}
	}
}
