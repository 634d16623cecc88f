using UnityEngine;

/// <summary>
/// Attaching this script to a camera will make it sync its rect to the specified viewport camera.
/// </summary>

[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
[ExecuteInEditMode]
public class UIViewport : MonoBehaviour
{
	/// <summary>
	/// Source viewport, if any.
	/// </summary>

	public Camera sourceCamera;

	/// <summary>
	/// Upper-left corner of the viewport, in world coordinates.
	/// </summary>

	public Transform topLeft;

	/// <summary>
	/// Bottom-right corner of the viewport, in world coordinates.
	/// </summary>

	public Transform bottomRight;

	Camera mCam;

	/// <summary>
	/// Full-screen size for the camera. For an orthographic camera set this to the camera's size.
	/// </summary>

	public float fullSize = 1f;

	void Start ()
	{
		mCam = camera;
		
		if(sourceCamera == null) {
			sourceCamera = Camera.main;
		}

	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Screen space has its origin at bottom-left, so the bottom-right y is the rect's
			// bottom and top minus bottom is its height. For example, on a 400x800 screen, corners
			// (100,400) and (300,200) give x 0.25, y 0.25, w 0.5, h 0.25.
			Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height,
				(br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);

			// Scaling the ortho size by the visible height fraction keeps world scale equal to a
			// full-screen camera: fullSize 1 and height 0.5 give 0.5.
			float h = fullSize * rect.height;

			// Assigns only on change, so steady frames write nothing to the camera.
			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != h) mCam.orthographicSize = h;
		}
	}
}
