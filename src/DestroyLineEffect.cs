/*
 * Draws the line-clear animation for a grid row, a column or both. A child line sprite is placed
 * over the target line at zero width and stretched to 600 units in half a second, and the tween's
 * OnComplete sends Finish to this object. lineBreakMode 0 draws a horizontal line, 1 a vertical
 * line and 2 a cross.
 */
using UnityEngine;

public class DestroyLineEffect : ItemEffect {
	
	#region Constants

	/// <summary>
	/// These map grid indexes to local positions: a column index moves a horizontal line down from
	/// 175, and a row index moves a vertical line right from -225, in steps of 75 units.
	/// </summary>
	const float kStartingRowPosition = -225f;
	const float kStartingColPosition = 175f;
	const float kLineMovement = 75f;
	const float kTweenSpeed = 0.5f;
	
	#endregion
	
	
	#region Variables
	
	public int lineBreakMode;
	public int row;
	public int col;
	
	#endregion
	
	public override void Play () {
		transform.localScale = new Vector3 ( 1, 1, 1 );
		transform.localPosition = new Vector3 ( 0, 0, -100 );
		transform.localEulerAngles = new Vector3 ( 0, 0, 0 );
		
		if ( lineBreakMode == 0 ) {
			GameObject lineObject = transform.GetChild ( 0 ).gameObject;
			
			Vector3 objectPosition = lineObject.transform.localPosition;
			// For col 2, y = 175 - 75 * 2 = 25.
			objectPosition.y = kStartingColPosition - ( kLineMovement * col );
			lineObject.transform.localPosition = objectPosition;
			lineObject.transform.localScale = new Vector3 ( 0, 69, 1 );
			
			iTween.ScaleTo ( lineObject, iTween.Hash ( "x", 600f, "isLocal", true, "time", 0.5f, "OnComplete", "Finish", "OnCompleteTarget", gameObject ) );
		}
		else if ( lineBreakMode == 1 ) {
			GameObject lineObject = transform.GetChild ( 0 ).gameObject;
			
			Vector3 objectPosition = lineObject.transform.localPosition;
			objectPosition.y = -50;
			// For row 3, x = -225 + 75 * 3 = 0; the 90 degree rotation turns the x scale into
			// vertical length.
			objectPosition.x = kStartingRowPosition + ( kLineMovement * row );
			lineObject.transform.localEulerAngles = new Vector3 ( 0, 0, 90 );
			lineObject.transform.localPosition = objectPosition;
			lineObject.transform.localScale = new Vector3 ( 0, 69, 1 );
			
			iTween.ScaleTo ( lineObject, iTween.Hash ( "x", 600f, "isLocal", true, "time", 0.5f, "OnComplete", "Finish", "OnCompleteTarget", gameObject ) );
		}
		if ( lineBreakMode == 2 ) {
			GameObject lineObject = transform.GetChild ( 0 ).gameObject;
			
			Vector3 objectPosition = lineObject.transform.localPosition;
			objectPosition.y = kStartingColPosition - ( kLineMovement * col );
			lineObject.transform.localPosition = objectPosition;
			lineObject.transform.localScale = new Vector3 ( 0, 69, 1 );
			
			
			// The cross clones the horizontal line that is already placed, then overrides the
			// clone's rotation, position and scale to get the vertical line.
			GameObject vertLineObject = Instantiate ( lineObject ) as GameObject;
			vertLineObject.transform.parent = transform;
			objectPosition = lineObject.transform.localPosition;
			objectPosition.y = -50;
			objectPosition.x = kStartingRowPosition + ( kLineMovement * row );
			vertLineObject.transform.localEulerAngles = new Vector3 ( 0, 0, 90 );
			vertLineObject.transform.localPosition = objectPosition;
			vertLineObject.transform.localScale = new Vector3 ( 0, 69, 1 );
			
			iTween.ScaleTo ( lineObject, iTween.Hash ( "x", 600f, "isLocal", true, "time", 0.5f, "OnComplete", "Finish", "OnCompleteTarget", gameObject ) );
			// Only the first tween reports completion, but both last 0.5 seconds, so Finish comes
			// when both end.
			iTween.ScaleTo ( vertLineObject, iTween.Hash ( "x", 600f, "isLocal", true, "time", 0.5f ) );
		}
	}
	
	void FinishTweens() {
		Finish ();
	}
}
