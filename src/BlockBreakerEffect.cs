/*
 * Plays a two-stage item animation in which the object grows from nothing while spinning and
 * flying up-left, then drops away, and iTween's OnComplete callbacks chain Play to Part2 to Part3,
 * which calls Finish.
 */
using UnityEngine;

public class BlockBreakerEffect : ItemEffect {
	
	public override void Play () {
		// Zero scale keeps the object invisible until the ScaleTo tween grows it to 0.8.
		transform.localScale = new Vector3 ( 0, 0, 1 );
		transform.localPosition = new Vector3 ( 0, 0, 0 );
		transform.localEulerAngles = new Vector3 ( 0, 0, 0 );
		
		iTween.ScaleTo ( gameObject, iTween.Hash ( "x", 0.8f, "y", 0.8f, "time", 0.5f, "isLocal", true ) );
		iTween.RotateAdd ( gameObject, iTween.Hash ( "z", -450f, "time", 0.5f, "EaseType", iTween.EaseType.linear ) );
		iTween.MoveTo ( gameObject, iTween.Hash ( "x", -450f, "y", 275f, "time", 0.5f, "isLocal", true, "OnComplete", "Part2", "OnCompleteTarget", gameObject ) );
	}
	
	void Part2() {
		// Starts 0.1 seconds after the first stage ends and moves straight down to y -450 in 0.3
		// seconds.
		iTween.MoveTo ( gameObject, iTween.Hash ( "y", -450f, "isLocal", true,  "time", 0.3f, "delay", 0.1f, "EaseType", iTween.EaseType.linear, "OnComplete", "Part3", "OnCompleteTarget", gameObject ) );
	}
	
	void Part3() {
		Finish ();
	}
}
