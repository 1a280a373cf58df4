using UnityEngine;

/// <summary>
/// Attaching this script to a camera will restrict its viewable screen rectangle to be anchored to the specified transforms.
/// It's an advanced version of the Unity's built-in script called "Screen Position".
/// You can find the original script here: http://www.unifycommunity.com/wiki/index.php?title=Screen_Position
/// </summary>

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;		// Source camera that will be used to determine screen position
	public Transform topLeft;			// Top left anchor
	public Transform bottomRight;		// Bottom right anchor
	public float fullSize = 1f;			// Maximum size of the camera

	Camera mCam;

	// Use this for initialization
	void Start ()
	{
		mCam = GetComponent<Camera>();

		if (sourceCamera == null)
		{
			sourceCamera = Camera.main;
		}
	}

	// Update the position on each frame update
	void LateUpdate ()
	{
		// If either anchor is missing, the camera's rect and enabled state are left unchanged.
		if (topLeft != null && bottomRight != null)
		{
			// Is the anchor enabled?
			if (topLeft.gameObject.activeInHierarchy)
			{
				Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
				Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);
				// Normalised viewport rect. The bottom edge comes from br.y because screen y grows
				// upward. Example: on a 1000x500 screen with tl (100,400) and br (600,150), the
				// rect is (0.1, 0.3, 0.5, 0.5).
				Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height,
					(br.x - tl.x) / Screen.width,
					(tl.y - br.y) / Screen.height);

				// Orthographic size scales with the height fraction: fullSize 1 and height 0.5
				// give 0.5.
				float size = fullSize * rect.height;

				// Values are assigned only when they change.
				if (rect != mCam.rect) mCam.rect = rect;
				if (mCam.orthographicSize != size) mCam.orthographicSize = size;
				mCam.enabled = true;
			}
			else
			{
				// Only topLeft's active state decides whether the camera is on.
				mCam.enabled = false;
			}
		}
	}
}
