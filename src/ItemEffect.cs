using UnityEngine;

public class ItemEffect : MonoBehaviour {
	
	public System.Action mCallback;
	
	// Use this for initialization
	void OnEnable () 
	{
		// The game is paused - this will be called during a BLOCK ITEM effect or right after a BOARD item effect
		Grid.GetInstance().Pause(true);
		
		// The grid is paused before Play, so every effect runs against a frozen board.
		Play();
	}
	
	public virtual void Play()
	{
		
	}
	
	public virtual void Finish()
	{
		// Finished the item effect and ready to move on
		Grid.GetInstance().Pause(false);
		
		// The callback runs after unpausing and before this object is destroyed.
		if( mCallback != null)
		{
			mCallback();
		}
		GameObject.Destroy(gameObject);
		
		return;
	}
}
