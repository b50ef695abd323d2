// Stand-in for NGUI's UILabel (the NGUI UI library can't be had here): a widget holding a text and
// the font it is shown in. No glyphs are drawn here.
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] UIFont mFont;
	[SerializeField] string mText = string.Empty;

	public UIFont font
	{
		get
		{
			return mFont;
		}
		set
		{
			if (mFont != value)
			{
				mFont = value;
				MarkAsChanged();
			}
		}
	}

	// Like NGUI, a null text leaves the label as it was.
	public string text
	{
		get
		{
			return mText;
		}
		set
		{
			if (value != null && mText != value)
			{
				mText = value;
				MarkAsChanged();
			}
		}
	}
}
