/*
 * Sets the camera's orthographic size once at start from screen height, using the same multipliers
 * as the cinematic size in CameraSize: 5 at height 1080, 3 below, 6 above.
 */
using UnityEngine;

public class CameraSizeCutscene : MonoBehaviour
{
	Camera cam;
	void Awake ()
	{
		cam = GetComponent<Camera> ();
	}

	void Start ()
	{
		if (cam) {
			var baseSize = ScreenResolutionManager.CurrentResolution.height / (getMultiplier () * 32) * .5f;
			cam.orthographicSize = baseSize;
		}
	}

	float getMultiplier ()
	{
		if (ScreenResolutionManager.CurrentResolution.height == 1080) {
			return 5.0f;
		} else if (ScreenResolutionManager.CurrentResolution.height < 1080) {
			return 3.0f;
		} else {
			return 6.0f;
		}
	}
}
