/*
 * Spins the assigned element around its z axis at speed degrees per second, scaled by frame time
 * so the rate does not depend on frame rate.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;
using Debug = UnityEngine.Debug;

public class MissionLoadingBox : MonoBehaviour {
	#region inspector
	[SerializeField]
	private RectTransform rotationElement;
	[SerializeField]
	private float speed = 100f;
	#endregion

	private void Update() {
		if(rotationElement != null) {
			rotationElement.Rotate(Vector3.forward, speed * Time.deltaTime);
		}
	}

	void OnEnable() {
	}

	void OnDisable() {
	}
}
