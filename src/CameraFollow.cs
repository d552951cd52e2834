using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using GameEvents;
using UnityEngine;

/// <summary>
/// The main camera's controller: it follows and frames the action. FocusOnEvent pans it to a
/// place or an object (only to a place the squad sees when VisibleOnly is set; not while locked
/// unless OverrideManual), raising CameraMoveStartEvent and CameraMoveEndEvent around the pan.
/// CinematicEvent plays a camera beat: one at a time, in order, between CinematicStartEvent and
/// CinematicEndEvent.
/// </summary>
public class CameraFollow : MonoBehaviour
{
    /// <summary>
    /// How a cutscene line sets the camera.
    /// </summary>
    public class State
    {
    }

    private const float panTime = 0.5f;

    private bool locked;

    private bool moving;

    private bool playingCinematic;

    private readonly Queue<Cinematic> cinematics = new Queue<Cinematic>();

    /// <summary>
    /// The part of the world the camera shows, in world units, over any depth.
    /// </summary>
    public Bounds CameraVisibleBounds
    {
        get
        {
            Camera cam = GetComponent<Camera>();
            float height = cam.orthographicSize * 2f;
            return new Bounds(transform.position, new Vector3(height * cam.aspect, height, float.PositiveInfinity));
        }
    }

    private void OnEnable()
    {
        Events.instance.AddListener<FocusOnEvent>(onFocusOn);
        Events.instance.AddListener<LockCameraEvent>(onLockCamera);
        Events.instance.AddListener<CinematicEvent>(onCinematic);
    }

    private void OnDisable()
    {
        Events.instance.RemoveListener<FocusOnEvent>(onFocusOn);
        Events.instance.RemoveListener<LockCameraEvent>(onLockCamera);
        Events.instance.RemoveListener<CinematicEvent>(onCinematic);
        DOTween.Kill(this);
    }

    private void onFocusOn(FocusOnEvent e)
    {
        if (locked && !e.OverrideManual)
        {
            return;
        }
        Vector3 target = e.Target != null ? e.Target.position : e.Location;
        if (e.VisibleOnly && GameState.CurrentMission != null && !GameState.CurrentMission.IsVisible(target))
        {
            return;
        }
        moveTo(target);
    }

    private void onLockCamera(LockCameraEvent e)
    {
        locked = e.Locked;
    }

    /// <summary>
    /// Pans to the point, keeping the camera's depth.
    /// </summary>
    private void moveTo(Vector3 target)
    {
        DOTween.Kill(this);
        moving = true;
        Debug.LogFormat("camera to ({0:0.#}, {1:0.#})", target.x, target.y);
        Events.instance.Raise(new CameraMoveStartEvent());
        transform.DOMove(new Vector3(target.x, target.y, transform.position.z), panTime).SetId(this).OnComplete(() =>
        {
            moving = false;
            Events.instance.Raise(new CameraMoveEndEvent());
        });
    }

    private void onCinematic(CinematicEvent e)
    {
        if (e.Cinematic == null)
        {
            return;
        }
        cinematics.Enqueue(e.Cinematic);
        if (!playingCinematic)
        {
            StartCoroutine(playCinematics());
        }
    }

    /// <summary>
    /// Each beat: the camera goes to the middle of its target locations, OnFocus runs once it is
    /// there, then the beat holds for YieldDelay seconds and until YieldUntil is true.
    /// </summary>
    private IEnumerator playCinematics()
    {
        playingCinematic = true;
        while (cinematics.Count > 0)
        {
            Cinematic cinematic = cinematics.Dequeue();
            Events.instance.Raise(new CinematicStartEvent());
            if (cinematic.TargetLocations != null && cinematic.TargetLocations.Count > 0)
            {
                Vector3 center = cinematic.TargetLocations.Aggregate(Vector3.zero, (sum, p) => sum + p) / cinematic.TargetLocations.Count;
                moveTo(center);
                while (moving)
                {
                    yield return null;
                }
            }
            if (cinematic.OnFocus != null)
            {
                cinematic.OnFocus();
            }
            if (cinematic.YieldDelay > 0f)
            {
                yield return new WaitForSeconds(cinematic.YieldDelay);
            }
            while (cinematic.YieldUntil != null && !cinematic.YieldUntil())
            {
                yield return null;
            }
            Events.instance.Raise(new CinematicEndEvent());
        }
        playingCinematic = false;
    }
}
