/*
 * Creates the debug menu prefab, or destroys the open copy, when D is pressed or three or more
 * touches are held still.
 */
using UnityEngine;

public class OnDeviceDebugGenerator : MonoBehaviour {

	public GameObject mDebugMenu;
	GameObject mInstance;
	int mStationaryCount;

	bool IsDebugTouch() {
		if(Input.touchCount<3) { mStationaryCount = 0; return false; }

		int touchCount = 0;
		foreach(var touch in Input.touches) {
			if(touch.phase != TouchPhase.Stationary) { mStationaryCount = 0; break; }

			touchCount++;
			if(touchCount<3) continue;

			// With three touches the count rises once per frame, so it fires after 31 still
			// frames; any moving touch resets it.
			mStationaryCount++;
			if(mStationaryCount>30) {
				mStationaryCount= 0;
				return true;
			}
		}
		return false;
	}
	void Update () {
		if( Input.GetKeyDown("d") || IsDebugTouch() ) {
			//check if debugmenu already
			if(mInstance != null) {
				Destroy(mInstance);
			} else {
				mInstance = (GameObject) Instantiate(mDebugMenu);
			}
		}
	}
}
