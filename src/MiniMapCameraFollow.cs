/*
 * Copies the found CameraFollow's position every frame, after all Update calls.
 */
using UnityEngine;

public class MiniMapCameraFollow : MonoBehaviour
{
	CameraFollow mainCam;

	void Start ()
	{
		mainCam = FindObjectOfType<CameraFollow> ();
	}

	void LateUpdate ()
	{
		if (mainCam != null) {
			transform.position = mainCam.transform.position;
		}
	}
}
