// Stand-in for NGUI's TweenAlpha (the NGUI UI library can't be had here): tweens the alpha of the
// object's widget (or of the first widget among its children).
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	UIWidget mWidget;

	protected override void Sample(float factor)
	{
		if (mWidget == null) mWidget = gameObject.GetComponentInChildren<UIWidget>();
		if (mWidget != null) mWidget.alpha = Mathf.Lerp(from, to, factor);
	}
}
