using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HealingEffect : ItemEffect {

	public override void Play () 
	{
		// Set up our scale and position
		transform.localScale = new Vector3(1, 1, 1);
		transform.localPosition = new Vector3(0, 0, -300);
		transform.localEulerAngles = new Vector3(0, 0, 0);
		
		// Loop over each child and give them a random starting frame and position
		for(int i = 0; i < transform.childCount; ++i )
		{ 
			// Every child must have a UISpriteAnimation, or the next line throws on null.
			UISpriteAnimation animation = transform.GetChild(i).gameObject.GetComponent<UISpriteAnimation>();
			animation.framesPerSecond = 6;
			// Integer Random.Range excludes the maximum, so the start frame is 0, 1 or 2.
			animation.currentFrame = Random.Range(0,3);
			
			// Offset the start position
			Vector3 pos = animation.transform.localPosition;
			pos.x += Random.Range(-25.0f,25.0f);
			pos.y += Random.Range(-25.0f,25.0f);
			animation.transform.localPosition = pos;
		}
		
		AudioManager.GetInstance().PlaySE("HealingEffectSE", Vector3.zero, false);
		
		// Ends after a fixed one second, however long the sprite animations run.
		StartCoroutine(FinishBuff());
	}
	
	public IEnumerator FinishBuff()
	{
		yield return new WaitForSeconds(1.0f);
		Finish();
	}
}
