/*
 * Shows a stat-buff burst in which ten copies of a template arrow, tinted by mBuffType, rise from
 * the bottom at random spots and fade out. Finish is called one second after Play.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BuffEffect : ItemEffect {
	public string mBuffType = string.Empty;
	
	public override void Play() {
		transform.localPosition = new Vector3 ( 0, 0, 0 );
		transform.localScale = new Vector3 ( 3, 3, 1 );
	
		GameObject arrowSprite = transform.Find ( "ArrowSprite" ).gameObject;
		
		// Red is the default, so VIT and any unknown buff type both give red arrows.
		Color arrowColor = Color.red;
		
		if ( mBuffType.Equals ( "AGI" ) ) {
			arrowColor = Color.yellow;
		}
		else if ( mBuffType.Equals ( "VIT" ) ) {
			arrowColor = Color.red;
		}
		else if ( mBuffType.Equals ( "INT" ) ) {
			arrowColor = Color.green;
		}
		
		for ( int i = 0; i < 10; i++ ) {
			GameObject newArrow = Instantiate ( arrowSprite ) as GameObject;
			newArrow.transform.parent = arrowSprite.transform.parent;
			newArrow.GetComponent<UISprite>().MakePixelPerfect();
			// Each clone starts at a random x between -140 and 140 at y -170.
			newArrow.transform.localPosition = new Vector3 ( Random.Range ( -140f, 140f ), -170, 0 );
			TweenPosition arrowTween = newArrow.AddComponent<TweenPosition>();
			
			arrowTween.from = newArrow.transform.localPosition;
			Vector3 newPosition = newArrow.transform.localPosition;
			// It then rises to a random y between 0 and 100 over one second, after a random start
			// delay of 0.1 to 0.3 seconds.
			newPosition.y = Random.Range ( 0f, 100f );
			arrowTween.to = newPosition;
			arrowTween.duration = 1.0f;
			arrowTween.delay = Random.Range ( 0.1f, 0.3f );
			
			TweenAlpha arrowAlpha = newArrow.AddComponent<TweenAlpha>();
			arrowAlpha.from = 1.0f;
			arrowAlpha.to = 0.0f;
			// The fade runs over the second half of that second, from full to zero alpha.
			arrowAlpha.delay = 0.5f;
			arrowAlpha.duration = 0.5f;
			
			newArrow.GetComponent<UISprite>().color = arrowColor;
		}
		
		// The template is hidden only after all ten clones are made, so each clone is copied from
		// an active object.
		arrowSprite.SetActive ( false );
		
		AudioManager.GetInstance().PlaySE("BuffEffectSE",Vector3.zero, false);
		
		StartCoroutine ( FinishBuff() );
	}
	
	public IEnumerator FinishBuff() {
		yield return new WaitForSeconds ( 1.0f );
		
		Finish();
	}
}
