// Stand-in for NGUI's UITweener (the NGUI UI library can't be had here): the base of the Tween*
// components. After its delay it moves a factor from 0 to 1 over its duration (linearly) and hands
// it to Sample; Once stops at the end and disables itself, Loop starts over, PingPong turns back.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public Style style = Style.Once;
	public float duration = 1f;
	public float delay = 0f;

	// Seconds since the tween started, its delay included.
	float mTime = 0f;

	protected void Update()
	{
		mTime += Time.deltaTime;
		if (mTime < delay) return;

		float factor = (duration > 0f) ? (mTime - delay) / duration : 1f;

		if (style == Style.Once)
		{
			if (factor >= 1f)
			{
				Sample(1f);
				enabled = false;
				return;
			}
		}
		else if (style == Style.Loop)
		{
			factor -= Mathf.Floor(factor);
		}
		else
		{
			factor -= 2f * Mathf.Floor(factor * 0.5f);
			if (factor > 1f) factor = 2f - factor;
		}

		Sample(factor);
	}

	// Starts the tween over, showing its "from" value.
	public void Reset()
	{
		mTime = 0f;
		Sample(0f);
	}

	// Applies the value at this factor (0 = from, 1 = to).
	protected abstract void Sample(float factor);
}
