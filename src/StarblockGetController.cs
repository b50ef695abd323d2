/*
 * Plays a timed banner for a collected star block each time the object is enabled, then hides
 * itself. Text bars and the icon grow in over kShowTime. After kShowTime plus kWaitDelay the bars
 * shrink, the icon flies along its path while spinning, and the background fades out.
 */
using UnityEngine;
using System.Collections;

public class StarblockGetController : MonoBehaviour {
    private const float kShowTime = 0.8f;
    private const float kWaitDelay = 0.4f;

	public GameObject mTopText;
	public GameObject mBottomText;
	public GameObject mStarBlockIcon;
	public GameObject mBackground;

    public StarblockGetController()
    {
    }
    
    private void Start()
    {
    }

    private void Update()
    {
    }

    private void OnEnable()
    {
		// Resets every animated part to its start pose, so enabling the object again replays the
		// same animation from the start.
		mBackground.GetComponent<UISprite> ().alpha = 0.001f;
					
		mTopText.transform.localScale = new Vector3 (100.0f, 0.0f, 1.0f);
		mBottomText.transform.localScale = new Vector3 (100.0f, 0.0f, 1.0f);
		mStarBlockIcon.transform.localScale = new Vector3 (0.0f, 0.0f, 1.0f);
		mStarBlockIcon.transform.localPosition = new Vector3 (0.0f, 0.0f, 0.0f);
		mStarBlockIcon.transform.localEulerAngles = new Vector3 (0.0f, 0.0f, 0.0f);
        mStarBlockIcon.transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);

		// DestroyImmediate is used because Destroy is deferred to the end of the frame, and
		// GetComponent would keep returning the same tween, so this loop would never end. Clearing
		// old tweens keeps repeated enables from stacking fades.
		while (mBackground.GetComponent<TweenAlpha>() != null) {
			DestroyImmediate(mBackground.GetComponent<TweenAlpha>());
		}
		TweenAlpha aTweenAlpha = mBackground.AddComponent<TweenAlpha> ();
		aTweenAlpha.to = 0.5f;
        aTweenAlpha.duration = kShowTime;

        // This second tween waits 1.2 s, then fades back out over 0.8 s, so the dimmed background
        // stays visible for about 2.0 s in total.
        aTweenAlpha = mBackground.AddComponent<TweenAlpha>();
        aTweenAlpha.to = 0.001f;
        aTweenAlpha.delay = kShowTime + kWaitDelay;
        aTweenAlpha.duration = kShowTime;

		iTween.ScaleTo (mTopText, iTween.Hash ("y", 100.0f, "time", kShowTime, "isLocal", true));
        iTween.ScaleTo(mBottomText, iTween.Hash("y", 100.0f, "time", kShowTime, "isLocal", true));
		iTween.ScaleTo (mStarBlockIcon, iTween.Hash ("x", 4.0f, "y", 4.0f, "time", kShowTime, "isLocal", true));
        iTween.ScaleTo(mTopText, iTween.Hash("y", 0.0f, "time", kShowTime, "delay", kShowTime + kWaitDelay, "isLocal", true));
        // The bottom bar finishes shrinking at 1.2 + 0.8 = 2.0 s, and its completion calls
        // FinishShow. The icon's 1.0 s spin also ends at 2.2 s, after the object has been
        // deactivated.
        iTween.ScaleTo(mBottomText, iTween.Hash("y", 0.0f, "time", kShowTime, "delay", kShowTime + kWaitDelay, "isLocal", true, "OnComplete", "FinishShow", "OnCompleteTarget", gameObject));
        

		Hashtable aHashTable = new Hashtable ();
		aHashTable.Add ("path", mStarBlockIcon.GetComponent<iTweenPath> ().nodes.ToArray ());
		aHashTable.Add ("time", 0.5f);
		aHashTable.Add ("delay", kShowTime + kWaitDelay);
		iTween.MoveTo (mStarBlockIcon.gameObject, aHashTable);
		
		aHashTable = new Hashtable ();
        // 720 degrees on z makes two full turns during the icon's flight.
        aHashTable.Add("z", 720.0f);
		aHashTable.Add ("time", 1.0f);
        aHashTable.Add("delay", kShowTime + kWaitDelay);
		iTween.RotateTo (mStarBlockIcon.gameObject, aHashTable);
    }

    private void FinishShow() {
        gameObject.SetActive(false);
    }
}
