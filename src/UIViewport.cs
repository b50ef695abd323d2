using UnityEngine;

/// <summary>
/// This script must be placed on a camera that will only render a specific object, such as a 3D object
/// to be placed as UI on top of everything. This camera must be a child of another dedicated camera
/// representing the layer on top of which this viewport camera's contents will be rendered.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
    // Source camera used to determine the rectangle that will be covered by this viewport
    public Camera sourceCamera;

    // Optional target that will determine the rectangle covered by the viewport
    public Transform topLeft;
    public Transform bottomRight;

	// Full size of the camera
	public float fullSize = 1f;

    Camera mCam;


	// Use this for initialization
    void Start ()
    {
        // LateUpdate relies on mCam being set here.
        mCam = camera;
        if (sourceCamera == null)
        {
            sourceCamera = Camera.main;
        }
    }
	
	// Update is called once per frame
    void LateUpdate ()
    {
        if (topLeft != null && bottomRight != null)
        {
            // Transform edges to the screen space and remember the coordinates
            Vector3 t1 = sourceCamera.WorldToScreenPoint(topLeft.position);
            // Screen y grows upward, so bottomRight gives the bottom edge. With topLeft at
            // (100,500) and bottomRight at (300,200) on a 1000x800 screen, the rect is (0.1, 0.25,
            // 0.2, 0.375).
            Vector3 t2 = sourceCamera.WorldToScreenPoint(bottomRight.position);

            // Calculate the new viewport rectangle
            Rect rect = new Rect(t1.x / Screen.width , t2.y / Screen.height, (t2.x - t1.x) / Screen.width, (t1.y - t2.y) / Screen.height);

            // Accounting for the change in the size of the target texture
            float adjustedSize = (rect.height * fullSize);

            if (rect != mCam.rect)
            {
                mCam.rect = rect;
            }

            // For the example, a rect height of 0.375 with fullSize 1 gives size 0.375, so the
            // content keeps its scale as the viewport shrinks.
            if (mCam.orthographicSize != adjustedSize)
            {
                mCam.orthographicSize = adjustedSize;
            }
        }
    }
}
