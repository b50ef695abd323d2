/*
 * Plays a three-stage item animation. Play grows, spins and moves the object toward the upper left
 * over half a second. iTween's OnComplete then calls Part2, which drops it downward, and Part2's
 * completion calls Part3, which ends the effect through Finish.
 */
using UnityEngine;

public class DestroyMatchesEffect : ItemEffect {

	public override void Play () 
	{
		// Set up our scale and position
		transform.localScale = new Vector3(0, 0, 1);
		transform.localPosition = new Vector3(0, 0, 0);
		transform.localEulerAngles = new Vector3(0, 0, 0);
		
		
		// Grow, spin and move away
		iTween.ScaleTo(this.gameObject, iTween.Hash("x", 0.8f, "y", 0.8f, "time", 0.5f, "isLocal", true));
		
		iTween.RotateAdd(this.gameObject, iTween.Hash("z", -450f, "time", 0.5f, "EaseType", iTween.EaseType.linear));
		
		// OnComplete names Part2 by string, so renaming that method silently breaks the chain.
		iTween.MoveTo(this.gameObject, iTween.Hash("x", -450f, "y", 275f, "time", 0.5f, "isLocal", true, "OnComplete", "Part2", "OnCompleteTarget", this.gameObject));
		
	}
	
	void Part2()
	{
		iTween.MoveTo(this.gameObject, iTween.Hash("y", -450f, "isLocal", true, "time", 0.3f, "delay", 0.1f, "EaseType", iTween.EaseType.linear, "OnComplete", "Part3", "OnCompleteTarget", this.gameObject));
	}
	
	void Part3()
	{
		Finish();
	}
}
