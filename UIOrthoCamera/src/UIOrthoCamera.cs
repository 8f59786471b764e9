using UnityEngine;

/// <summary>
/// Ensure that 1 pixel using the camera is always 1 pixel on the screen. Attach to a camera that has "Orthographic" enabled.
/// </summary>

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Orthographic Camera")]
public class UIOrthoCamera : MonoBehaviour
{
	Camera mCam;
	Transform mTrans;

	/// <summary>
	/// Set up the camera.
	/// </summary>

	protected void Start ()
	{
		mCam = GetComponent<Camera>();
		mTrans = transform;
		mCam.orthographic = true;
	}

	/// <summary>
	/// Set the size of the orthographic camera to be in line with the screen's height.
	/// </summary>

	protected void Update ()
	{
        float bottom = mCam.rect.yMin * Screen.height;
        float top = mCam.rect.yMax * Screen.height;

        // Orthographic size is half the visible height: a full viewport on a 1080-pixel screen at
        // scale 1 gives 540.
        float scale = (top - bottom) * 0.5f * mTrans.lossyScale.y;

		// Skip the assignment when the size is effectively unchanged.
		if (!Mathf.Approximately(mCam.orthographicSize, scale))
		{
            mCam.orthographicSize = scale;
		}
	}
}
