using UnityEngine;

/// <summary>
/// Very simple script that syncs up the camera with two transforms.
/// It's an alternative to using UIRoot + UIAnchor-ed widgets and other NGUI-based scripts when all you need
/// is to be able to set arbitrary camera bounds.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	Camera mCam;

	void Start ()
	{
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Viewport rect is normalised to 0..1. Screen y grows upward, so its bottom edge comes
			// from bottomRight. On a 1000x500 screen, tl (100,400) and br (600,100) give (0.1,
			// 0.2, 0.5, 0.6).
			Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height,
				(br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);

			// Ortho size shrinks in step with the rect's share of screen height.
			float size = fullSize * rect.height;

			// Assign only on change, since this runs every frame, in edit mode too.
			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
