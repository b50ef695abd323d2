// Stand-in for NGUI's TweenRotation (the NGUI UI library can't be had here): tweens the local
// rotation, given as Euler angles.
using UnityEngine;

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Sample(float factor)
	{
		transform.localEulerAngles = Vector3.Lerp(from, to, factor);
	}
}
