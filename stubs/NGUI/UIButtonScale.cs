// Stand-in for NGUI's UIButtonScale (the NGUI UI library can't be had here): grows the target while
// the button is hovered (ControllerManager highlights buttons this way) and shrinks it back after,
// through a TweenScale.
using UnityEngine;

public class UIButtonScale : MonoBehaviour
{
	public Transform tweenTarget;
	public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
	public float duration = 0.2f;

	Vector3 mScale;
	bool mScaleTaken = false;

	public void OnHover(bool isOver)
	{
		if (!enabled) return;

		if (!mScaleTaken)
		{
			mScaleTaken = true;
			if (tweenTarget == null) tweenTarget = transform;
			mScale = tweenTarget.localScale;
		}

		TweenScale tween = tweenTarget.GetComponent<TweenScale>();
		if (tween == null) tween = tweenTarget.gameObject.AddComponent<TweenScale>();

		tween.from = tweenTarget.localScale;
		tween.to = isOver ? new Vector3(mScale.x * hover.x, mScale.y * hover.y, mScale.z * hover.z) : mScale;
		tween.duration = duration;
		tween.style = UITweener.Style.Once;
		tween.enabled = true;
		tween.Reset();
	}
}
