/*
 * Sets the orthographic camera size from screen height and a zoom step, where getCamSize turns
 * each step's multiplier into a size. initCameraSizes builds the step list for the current scene,
 * input device and resolution, then raises ChangeCameraZoomEvent. onChangeZoom listens for that
 * event, clamps or steps the shared cameraSizeIndex, and applies the result. In the arena scene,
 * Update turns zoom input into those same events. Camera moves, cinematics and the controlZoom
 * coroutine block that input through canZoom.
 */
using UnityEngine;
using System.Collections;
using System;
using GameEvents;

public class CameraSize : MonoBehaviour
{
	const int ppu = 32;

	Camera cam;
	/// <summary>
	/// Stays -1 until initCameraSizes runs, so CurrentCameraMultiplier reports 1 before then.
	/// </summary>
	int cameraSizeIndex = -1;
	/// <summary>
	/// Holds orthographic sizes, index-aligned with the multipliers in sizes that produced them.
	/// </summary>
	float[] cameraSizes;
	float[] sizes;
	bool canZoom = true;

	public float CurrentCameraMultiplier
	{
		get
		{
			if (sizes != null && cameraSizeIndex >= 0 && cameraSizeIndex < sizes.Length)
				return sizes [cameraSizeIndex];
			else
				return 1.0f;
		}
	}

	int nextCameraSize
	{
		get
		{
			var next = cameraSizeIndex + 1;
			// Wraps around so the cycle button visits every step, e.g. with 3 sizes index 2 goes
			// to 0.
			if (next >= cameraSizes.Length)
				next = 0;
			return next;
		}
	}

	bool isZoomEnabled
	{
		get
		{
			return GameManager.IsArenaScene;
		}
	}

	void Awake ()
	{
		cam = GetComponent<Camera> ();
	}

	void OnEnable ()
	{
		GameEvents.Events.instance.AddListener<NewScreenResolutionsEvent> (onUpdateResolution);
		GameEvents.Events.instance.AddListener<ChangeCameraZoomEvent> (onChangeZoom);
		GameEvents.Events.instance.AddListener<CameraMoveStartEvent> (onCameraMoveStart);
		GameEvents.Events.instance.AddListener<CameraMoveEndEvent> (onCameraMoveEnd);
		GameEvents.Events.instance.AddListener<SwitchInputEvent> (onSwitchInput);
		GameEvents.Events.instance.AddListener<CinematicDialogStartEvent> (onCinematicStart);
		GameEvents.Events.instance.AddListener<CinematicDialogEndEvent> (onCinematicEnd);
	}

	void OnDisable ()
	{
		GameEvents.Events.instance.RemoveListener<NewScreenResolutionsEvent> (onUpdateResolution);
		GameEvents.Events.instance.RemoveListener<ChangeCameraZoomEvent> (onChangeZoom);
		GameEvents.Events.instance.RemoveListener<CameraMoveStartEvent> (onCameraMoveStart);
		GameEvents.Events.instance.RemoveListener<CameraMoveEndEvent> (onCameraMoveEnd);
		GameEvents.Events.instance.RemoveListener<SwitchInputEvent> (onSwitchInput);
		GameEvents.Events.instance.RemoveListener<CinematicDialogStartEvent> (onCinematicStart);
		GameEvents.Events.instance.RemoveListener<CinematicDialogEndEvent> (onCinematicEnd);
	}

	void Start ()
	{
		initCameraSizes ();
	}

	void Update ()
	{
		if (isZoomEnabled && canZoom) {
			if (InputConsolidated.GetZoom ()) {
				// Mouse zoom is ignored while over UI unless a controller is in use.
				if (!InputUtility.PointIsOverUI () || InputConsolidated.IsControllerInUse) {
					onZoom (InputConsolidated.GetZoomDirection ());
				}
			} else if (InputConsolidated.IsControllerInUse && isZoomCycleTriggered) {
				// nextCameraSize is an int, so the index overload runs and the event carries an
				// absolute index instead of a direction.
				onZoom (nextCameraSize);
			}
		}
	}

	bool isZoomCycleTriggered
	{
		get
		{
			return InputConsolidated.IsButtonDown ("Zoom Cycle", InputConsolidated.InputLayer.Game) ||
			InputConsolidated.IsButtonDown ("Zoom Cycle", InputConsolidated.InputLayer.Modal);
		}
	}

	void onCinematicStart (CinematicDialogStartEvent e)
	{
		// Stopping the cooldown keeps it from setting canZoom back to true during the cinematic.
		StopCoroutine ("controlZoom");
		canZoom = false;
		// The cinematic size bypasses cameraSizes and leaves cameraSizeIndex untouched, so the
		// step can be restored afterwards.
		cam.orthographicSize = getCamSize (getCinematicMultiplier ());
	}

	void onCinematicEnd (CinematicDialogEndEvent e)
	{
		// Re-raising the stored index makes onChangeZoom reapply the size from before the
		// cinematic.
		Events.instance.Raise (new ChangeCameraZoomEvent () { Index = cameraSizeIndex });
		canZoom = true;
	}

	void onCameraMoveStart (CameraMoveStartEvent e)
	{
		StopCoroutine ("controlZoom");
		canZoom = false;
	}

	void onCameraMoveEnd (CameraMoveEndEvent e)
	{
		canZoom = true;
	}

	void onUpdateResolution (NewScreenResolutionsEvent e)
	{
		initCameraSizes ();
	}

	void onSwitchInput (SwitchInputEvent e)
	{

	}

	/// <summary>
	/// The device decides the list order and the start index. At 720p and 1080p both devices start
	/// on the same multiplier: at 1080p, controller {3,2} at index 0 and mouse {2,3} at index 1
	/// both give 3. At other resolutions the controller starts at 5 and the mouse at 4.
	/// </summary>
	void initCameraSizes ()
	{
		var defaultIndex = 0;
		if (GameManager.IsTitleScene) {
			Debug.LogFormat ("initCameraSizes for title scene for {0}", ScreenResolutionManager.CurrentScreen);
			if (ScreenResolutionManager.CurrentScreen == ScreenResolutionManager.ScreenSize.r720p) {
				sizes = new float[  ] {2};
			} else if (ScreenResolutionManager.CurrentScreen == ScreenResolutionManager.ScreenSize.r1080p) {
				sizes = new float[  ] {3};
			} else {
				sizes = new float[  ] {5};
			}
		} else {
			if (InputConsolidated.IsControllerInUse) {
				if (ScreenResolutionManager.CurrentScreen == ScreenResolutionManager.ScreenSize.r720p) {
					sizes = new float[  ] { 2, 1 };
				} else if (ScreenResolutionManager.CurrentScreen == ScreenResolutionManager.ScreenSize.r1080p) {
					sizes = new float[  ] { 3, 2 };
				} else {
					sizes = new float[  ] { 5, 4, 3 };
				}
			} else {
				defaultIndex = 1;
				if (ScreenResolutionManager.CurrentScreen == ScreenResolutionManager.ScreenSize.r720p) {
					sizes = new float[  ] { 1, 2 };
				} else if (ScreenResolutionManager.CurrentScreen == ScreenResolutionManager.ScreenSize.r1080p) {
					sizes = new float[  ] { 2, 3 };
				} else {
					sizes = new float[  ] { 3, 4, 5 };
				}
			}
		}

		var results = new System.Collections.Generic.List<float> ();
		foreach (var s in sizes) {
			results.Add (getCamSize (s));
		}
		cameraSizes = results.ToArray ();
		cameraSizeIndex = defaultIndex;
		// The size is applied through the event, as for any other zoom change.
		Events.instance.Raise (new ChangeCameraZoomEvent () { Index = cameraSizeIndex });
	}

	void onChangeZoom (ChangeCameraZoomEvent e)
	{
		// Handles an event that arrives before Start has built the lists.
		if (cameraSizes == null) {
			initCameraSizes ();
		}
		var hasChangedIndex = false;
		if (e.Index != null) {
			// An out-of-range index is clamped, e.g. 5 with 3 sizes becomes 2.
			cameraSizeIndex = Mathf.Clamp (e.Index.Value, 0, cameraSizes.Length - 1);
			hasChangedIndex = true;
		} else if (e.Direction != null) {
			// Steps stop at either end instead of wrapping, and an unchanged index applies nothing
			// and raises nothing.
			if (e.Direction < 0) {
				if (cameraSizeIndex > 0) {
					cameraSizeIndex--;
					hasChangedIndex = true;
				}
			} else {
				if (cameraSizeIndex < cameraSizes.Length - 1) {
					cameraSizeIndex++;
					hasChangedIndex = true;
				}
			}
		}

		if (hasChangedIndex && cameraSizes [cameraSizeIndex] > 0) {
			cam.orthographicSize = cameraSizes [cameraSizeIndex];
			// Listeners learn the applied size and index from this event.
			Events.instance.Raise (new CameraZoomUpdatedEvent () { OrthographicSize = cameraSizes [cameraSizeIndex], Index = cameraSizeIndex });
		}
	}

	void onZoom (float amount)
	{
		// While the coroutine runs, Update ignores input, so zoom steps at most once per quarter
		// second.
		StartCoroutine ("controlZoom");
		// Only the sign of amount counts, and Mathf.Sign gives 1 for zero, so zero or any positive
		// amount steps up one index.
		Events.instance.Raise (new ChangeCameraZoomEvent () { Direction = Mathf.RoundToInt (Mathf.Sign (amount)) });
	}

	void onZoom (int index)
	{
		StartCoroutine ("controlZoom");
		Events.instance.Raise (new ChangeCameraZoomEvent () { Index = index });
	}

	IEnumerator controlZoom ()
	{
		canZoom = false;
		yield return new WaitForSeconds (.25f);
		canZoom = true;
	}

	float getCamSize (float multiplier)
	{
		// For height 1080 and multiplier 3, this gives 1080 / 96 * 0.5 = 5.625 units, so each
		// 32-pixel world unit covers 3 screen pixels.
		return ScreenResolutionManager.CurrentResolution.height / (multiplier * ppu) * 0.5f;
	}

	float getCinematicMultiplier ()
	{
		// The choice depends on the exact height: 1080 gives 5, anything lower gives 3, anything
		// higher gives 6.
		if (ScreenResolutionManager.CurrentResolution.height == 1080) {
			return 5.0f;
		} else if (ScreenResolutionManager.CurrentResolution.height < 1080) {
			return 3.0f;
		} else {
			return 6.0f;
		}
	}
}
