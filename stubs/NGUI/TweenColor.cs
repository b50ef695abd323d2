// Stand-in for NGUI's TweenColor (the NGUI UI library can't be had here): tweens the colour of the
// object's widget (or of the first widget among its children).
using UnityEngine;

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	UIWidget mWidget;

	/// <summary>
	/// This stub tints widgets only; NGUI's TweenColor also tints a material or a light.
	/// </summary>
	protected override void Sample(float factor)
	{
		if (mWidget == null) mWidget = gameObject.GetComponentInChildren<UIWidget>();
		if (mWidget != null) mWidget.color = Color.Lerp(from, to, factor);
	}
}
