/*
 * Flashes every tile of type mTilesToGet by adding ping-pong alpha tweens and plays a sound. Half
 * a second later it restores full alpha, removes the tweens and calls Finish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BlockSwapperEffect : ItemEffect {
	public TileType mTilesToGet = TileType.None;
	
	List<TweenAlpha>	mTweenAlphas = new List<TweenAlpha>();
	
	public override void Play ()
	{
		List <Tile> tilesToSwap = Grid.GetInstance().GetTilesForType ( mTilesToGet );
		
		for ( int i = 0; i < tilesToSwap.Count; i++ ) {
			TweenAlpha alphaTween = tilesToSwap[i].gameObject.AddComponent<TweenAlpha>();
	        alphaTween.duration = 0.1f;
			alphaTween.style = UITweener.Style.PingPong;
			alphaTween.to = 0;
			
			mTweenAlphas.Add ( alphaTween );
		}
		
		AudioManager.GetInstance().PlaySE("BlockSwapperEffectSE",Vector3.zero, false);
		
		StartCoroutine( FinishAlphas () );
	}
	
	public IEnumerator FinishAlphas() {
		yield return new WaitForSeconds (0.5f);
		
		for ( int i = 0; i < mTweenAlphas.Count; i++ ) {
			// Alpha is reset before the tween is destroyed because the ping-pong can stop at any
			// point in its fade; clearing the list lets Play run again.
			mTweenAlphas[i].gameObject.GetComponent<UISprite>().alpha = 1.0f;
			DestroyImmediate ( mTweenAlphas[i] );
		}
		
		mTweenAlphas.Clear ();
		
		Finish();
	}
}
