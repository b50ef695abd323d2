using UnityEngine;
using System;

/// <summary>
/// Spawns the tap prefab under this object at each new touch, or at each mouse press in the editor.
/// Each instance is destroyed after 2 s.
/// </summary>
public class TapEffectController : MonoBehaviour {
	
	[SerializeField] private GameObject prefab;
	private UIRoot uiRoot;
	
	// These iDevice values are in points, i.e. @1x values and computed using 960 x 640 as multiple of 320 x 480
	private static Vector2 defaultReferenceSize = new Vector2(640.0f,960.0f);
	private static Vector2 iPadReferenceSize = new Vector2(768.0f,1024.0f);
	
	private static float referenceHeight = 0.0f;
	private static float referenceWidth = 0.0f;
	private static float screenScale = 0.0f;
	
	// Use this for initialization
	void Start ()
	{
		uiRoot = GameObject.Find("TapEffectUIRoot").GetComponent<UIRoot>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Only the Began phase of the first touch counts. The mouse branch runs only in the editor
		// and only on the frame of the press.
		if(Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			if(touch.phase == TouchPhase.Began)
			{
				CreateTapEffectAtPosition(touch.position);
			}
		}
		else if (Input.GetMouseButton(0))
		{
			if(Application.isEditor)
			{
				if (Input.GetMouseButtonDown(0))
				{
					CreateTapEffectAtPosition( Input.mousePosition );
				}	
			}
		}
	}
	
	public static void CalcReferenceSizeIfNeeded()
	{
		// screenScale is always 1, so the reference size equals the screen size in pixels. It is
		// computed once.
		if(referenceHeight == 0 || referenceWidth == 0 || screenScale == 0)
		{
			screenScale = 1;

			referenceHeight = Screen.height / screenScale;
			referenceWidth = Screen.width / screenScale;
		}
	}
	
	// Get the screen scale used to adjust the UIRoot objects scale.
	public static float ScreenScale()
	{
		CalcReferenceSizeIfNeeded();
		return screenScale;
	}
	
	// Converts a pixel position to worldspace
	public static Vector3 ScreenToUIPoint(Vector3 pos, UIRoot uiRoot)
	{
		Camera cam = null;
		
		if(uiRoot != null)
			cam = uiRoot.GetComponentInChildren<Camera>();
		
		// Convert bottom-left 0,0 to the screen centre
		pos += new Vector3(-Screen.width/2f, -Screen.height/2f, 0);
	
		float inverseScreenScale = 1;
		inverseScreenScale /= ScreenScale();
		// Z is zeroed to keep the effect on its parent's plane. On a 640x960 screen, a tap at
		// (100,200) gives (-220,-280,0).
		Vector3 orthographicUIPoint = Vector3.Scale(pos, new Vector3(inverseScreenScale, inverseScreenScale, 0.0f));
		return orthographicUIPoint;
	}
	
	private void CreateTapEffectAtPosition(Vector3 pos)
	{
		if( !prefab ) return;
		GameObject tap = Instantiate( prefab ) as GameObject;
		tap.transform.parent = this.transform;
		
		Vector3 screenPos = pos;
		
		Camera cam = uiRoot.GetComponentInChildren<Camera>();
		tap.transform.localPosition = ScreenToUIPoint(screenPos,uiRoot);
		tap.transform.localScale = prefab.transform.localScale;
		
		Destroy( tap, 2.0f );
	}
}
