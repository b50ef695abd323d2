/*
 * Flashes the first child by ping-ponging its alpha, shakes the object named ShakeGroup, and plays
 * a sound. After a 0.5 second coroutine wait, it calls Finish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InstantKillEffect : ItemEffect {

	public override void Play () 
	{
		transform.localScale = new Vector3(1, 1, 1);
		transform.localPosition = new Vector3(0, 0, -200);
		
		// At least one child is required, since GetChild(0) throws otherwise.
		GameObject objRef = transform.GetChild(0).gameObject;
		
		// Flash
		TweenAlpha alphaTween = objRef.AddComponent<TweenAlpha>();
		alphaTween.from = 1.0f;
		alphaTween.to = 0.0f;
		alphaTween.duration = 0.2f;
		alphaTween.style = UITweener.Style.PingPong;
		
		Hashtable table = new Hashtable(); 
		table.Add( "x", 0.2f );
		table.Add( "y", 0.2f );
		table.Add( "time", 0.5f );
		
		iTween.ShakePosition( GameObject.Find("ShakeGroup"), table);
			
		AudioManager.GetInstance().PlaySE("InstantKillEffectSE", Vector3.zero, false);
		
		StartCoroutine(FinishAlphas());
	}
	
	public IEnumerator FinishAlphas()
	{
		yield return new WaitForSeconds(0.5f);
		Finish();
	}
}
