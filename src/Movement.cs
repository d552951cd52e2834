/*
 * Moves a character along an A* path when it receives move, disperse or location events. Each
 * request snaps its target to the nearest graph node and takes a path, either the one supplied or
 * one computed by the Seeker. The path is rebroadcast as PathCalculatedEvent, and this same
 * component handles that event to start moving. Characters that should be seen walking follow the
 * path through a DOTween tween that the moveAlongPath coroutine starts, stops and resumes as
 * pauses, battle turns, stuns, death and interruptions change; other characters are teleported by
 * moveInstantly. Finishing runs the one-shot onComplete callback and, for moves, raises
 * MoveCompletedEvent, whose handler clears the move and the disperse override.
 */
using UnityEngine;
using Pathfinding;
using System.Collections;
using System;
using System.Linq;
using DG.Tweening;

[RequireComponent(typeof(Seeker))]
[RequireComponent(typeof(ICharacterAnimation))]
public class Movement : MonoBehaviour, ICharacter
{
    protected Seeker seeker;
    protected Path path;
    protected Character character;
    /// <summary>
    /// Set only by onMoveTo. While non-null, finishing raises MoveCompletedEvent, and this
    /// component's handler for that event sets it back to null.
    /// </summary>
    protected Move move;
    /// <summary>
    /// One-shot callback from disperse or location requests. onMovementFinished clears it before
    /// invoking it, so a finish that happens again does not call it twice.
    /// </summary>
    protected Action onComplete = null;
    /// <summary>
    /// waypointOffset is the index in path.vectorPath where the current tween started, and waypoint
    /// is the position inside that tween's points, so their sum indexes the full path. Stopping
    /// adds waypoint into waypointOffset so that a resumed tween starts from there.
    /// </summary>
    private int waypointOffset;
    private int waypoint;
    /// <summary>
    /// destination is the target snapped to a graph node; onPathReady or an interrupt may later
    /// replace it. originalDestination keeps the target as it was received.
    /// </summary>
    protected Vector3 destination;
    protected Vector3 originalDestination;
    protected float nextWayPointDistance = 0.05f;
    private bool _moving = false;
    private bool _canMove = false;
    /// <summary>
    /// Null until the first request assigns it. The setter always stores a value, so the
    /// GameSettings default applies only before that first request.
    /// </summary>
    private float? _speed = null;
    private int movesRequired;
    private bool ignoreCinematic;
    /// <summary>
    /// True once a tween for the current leg exists, so the loop does not start another one on each
    /// pass.
    /// </summary>
    private bool movementStarted;
    private bool paused;
    /// <summary>
    /// Last direction sent in a FaceDirectionEvent. Zero means none has been sent since the last
    /// request.
    /// </summary>
    private Vector3 smoothDirection;

    /// <summary>
    /// Clamped to the last path point, so an offset past the end still gives the final node.
    /// Example: offset 3, waypoint 2 and 4 points gives index 5, which clamps to 3. With no path or
    /// an empty one, this returns the current position.
    /// </summary>
    private Vector3 nextWaypoint {
        get {
            if (path != null && path.vectorPath.Count > 0) {
                int index = Mathf.Clamp(waypointOffset + waypoint, 0, path.vectorPath.Count - 1);
                return path.vectorPath[index];
            }
            return transform.position;
        }
    }

    /// <summary>
    /// Every assignment, even of an unchanged value, updates character.IsMoving and raises
    /// ShowMovingAnimationEvent.
    /// </summary>
    protected bool moving {
        get { return _moving; }
        set {
            character.IsMoving = value;
            _moving = value;
            GameEvents.Events.instance.Raise(new GameEvents.ShowMovingAnimationEvent { Character = character });
        }
    }

    /// <summary>
    /// During a disperse, only death or stun blocks movement. Otherwise the request must be enabled
    /// and not paused, and in battle the character must also be the current attacker.
    /// </summary>
    protected bool canMove {
        get {
            if (ignoreCinematic) {
                return character != null && !canNotFinishMove;
            }
            return _canMove && !paused && character != null && !canNotFinishMove && (!BattleManager.InBattle || (BattleManager.CurrentAttacker == character));
        }
        set {
            _canMove = value;   
        }
    }

    private bool canNotFinishMove => (character.Dead || character.HasStatusEffect(CharacterStatus.Effect.Stunned));
    private float speed {
        // When no speed has been set, the default is chosen on each read from GameSettings,
        // depending on IsMech.
        get => (!_speed.HasValue) ? (character.IsMech ? GameSettings.MechMovementSpeed : GameSettings.MovementSpeed) : _speed.Value;
        set => _speed = value;
    }

    protected virtual void Awake() {
        seeker = GetComponent<Seeker>();
    }

    /// <summary>
    /// Cinematic and interrupt handlers do not check which character the event names, so they act
    /// on every moving character; all the other handlers act only for this character.
    /// </summary>
    protected virtual void OnEnable() {
        GameEvents.Events.instance.AddListener<GameEvents.MoveToEvent>(onMoveTo);
        GameEvents.Events.instance.AddListener<GameEvents.MoveToLocationEvent>(onMoveToLocation);
        GameEvents.Events.instance.AddListener<GameEvents.DisperseEvent>(onDisperse);
        GameEvents.Events.instance.AddListener<GameEvents.MoveCompletedEvent>(onMoveCompleted);
        GameEvents.Events.instance.AddListener<GameEvents.PathCalculatedEvent>(onPathCalculated);
        GameEvents.Events.instance.AddListener<GameEvents.CinematicStartEvent>(onCinematicStart);
        GameEvents.Events.instance.AddListener<GameEvents.CinematicEndEvent>(onCinematicEnd);
        GameEvents.Events.instance.AddListener<GameEvents.InterruptMovementEvent>(onInterruptMovement);
        GameEvents.Events.instance.AddListener<GameEvents.AddStatusEffectEvent>(onAddStatusEffect);
        GameEvents.Events.instance.AddListener<GameEvents.DeathEvent>(onDeath);
        GameEvents.Events.instance.AddListener<GameEvents.MovementStopEvent>(onMovementStop);
        GameEvents.Events.instance.AddListener<GameEvents.StartTurnEvent>(onStartTurn);
    }

    protected virtual void OnDisable()
    {
        GameEvents.Events.instance.RemoveListener<GameEvents.MoveToEvent>(onMoveTo);
        GameEvents.Events.instance.RemoveListener<GameEvents.MoveToLocationEvent>(onMoveToLocation);
        GameEvents.Events.instance.RemoveListener<GameEvents.DisperseEvent>(onDisperse);
        GameEvents.Events.instance.RemoveListener<GameEvents.MoveCompletedEvent>(onMoveCompleted);
        GameEvents.Events.instance.RemoveListener<GameEvents.PathCalculatedEvent>(onPathCalculated);
        GameEvents.Events.instance.RemoveListener<GameEvents.CinematicStartEvent>(onCinematicStart);
        GameEvents.Events.instance.RemoveListener<GameEvents.CinematicEndEvent>(onCinematicEnd);
        GameEvents.Events.instance.RemoveListener<GameEvents.InterruptMovementEvent>(onInterruptMovement);
        GameEvents.Events.instance.RemoveListener<GameEvents.AddStatusEffectEvent>(onAddStatusEffect);
        GameEvents.Events.instance.RemoveListener<GameEvents.DeathEvent>(onDeath);
        GameEvents.Events.instance.RemoveListener<GameEvents.MovementStopEvent>(onMovementStop);
        GameEvents.Events.instance.RemoveListener<GameEvents.StartTurnEvent>(onStartTurn);
    }

    /// <summary>
    /// Each pass of the loop takes exactly one branch. Only the last branch yields a frame, so
    /// starting, beginning the tween and stopping happen in consecutive passes within the same
    /// frame. The loop ends on arrival at destination, on death, stun or interruption, or after the
    /// timer reaches 30.
    /// </summary>
    IEnumerator moveAlongPath()
    {
        var timer = 0f;

        while (!Utils.LessApproximately(transform.position, destination))
        {
        
            // First pass after a start or a resume: set moving and face the next waypoint before
            // any tween exists.
            if (!moving && canMove) {
                moving = true;
                faceDirectionMovement();
            }
            else if (!movementStarted && moving && canMove)
            {
                // Starts at waypointOffset, so after a resume it leaves out the points already
                // passed.
                var restOfPath = getRestOfPath();

                // With more than one point, a single DOPath tween covers them. Its duration is
                // 1/speed per point: speed 4 with 9 points takes 2.25 seconds.
                if (restOfPath.Count() > 1) {
                    waypoint = 0;
                    movementStarted = true;
                    transform.DOPath(restOfPath, (1f / speed) * restOfPath.Length).SetEase(Ease.Linear).SetId(this).OnWaypointChange((value)=> {
                        // On consecutive changes, nextWaypoint is read before waypoint advances,
                        // so the event reports the point just reached. Setting waypoint to value +
                        // 1 then makes facing aim at the point ahead.
                        GameEvents.Events.instance.Raise(new GameEvents.MoveWaypointReachedEvent { Character = character, Waypoint = nextWaypoint });   
                        waypoint = value + 1;
                        faceDirectionMovement();
                    });
                } else {
                    // One point or none is left: jump waypoint to the end of the path so facing
                    // uses the final node, then tween there in 1/speed seconds.
                    movementStarted = true;
                    waypoint = path.vectorPath.Count - 1;
                    faceDirectionMovement();
                    transform.DOMove(path.vectorPath.Last(), 1 / speed, false).SetEase(Ease.Linear).OnComplete(()=> {
                        GameEvents.Events.instance.Raise(new GameEvents.MoveWaypointReachedEvent { Character = character, Waypoint = path.vectorPath.Last() });
                    }).SetId(this);
                }
            } else if (moving && !canMove) {
                // Paused, out of turn or disabled: kill the tween (its id is this component) and
                // add progress into waypointOffset. getRestOfPath then resumes from the waypoint
                // that was being approached.
                movementStarted = false;
                moving = false;
                waypointOffset = waypoint + waypointOffset;
                waypoint = 0;
                DOTween.Kill(this);
            }
            else if (canNotFinishMove || character.IsMovementInterrupted) {
                movementStarted = false;
                moving = false;
                waypointOffset = waypoint + waypointOffset;
                waypoint = 0;
                DOTween.Kill(this);

                break;
            } else {
                yield return null;
            }

            // deltaTime is added on every pass, including passes that do not yield, and the loop
            // stops once the total reaches 30.
            if (timer >= 30f) {
                break;
            }

            timer += Time.deltaTime;
        }

        

        movementStarted = false;
        moving = false;
        // Player characters finish only after the forced fog update calls back.
        if (character.IsPlayerCharacter) {
            moving = false;
            GameEvents.Events.instance.Raise(new GameEvents.ClearFogEvent { Force = true, OnComplete = ()=>{
                onMovementFinished();
            }});
        } else {
            onMovementFinished();
        }

    }

    /// <summary>
    /// Copies the points from waypointOffset onward. If the offset is past the end, the result is
    /// empty.
    /// </summary>
    Vector3[] getRestOfPath() {
        return path.vectorPath.Skip(waypointOffset).ToArray();
    }

    /// <summary>
    /// Called from the coroutine, moveInstantly, stun and death, so it can run more than once for a
    /// single request. The callback is cleared before it runs, and MoveCompletedEvent is raised
    /// whenever move is still set.
    /// </summary>
    void onMovementFinished() {
        moving = false;        
        if (onComplete != null) {
            var callback = onComplete;
            onComplete = null;
            callback();
        }
        if (move != null)
        {
            GameEvents.Events.instance.Raise(new GameEvents.MoveCompletedEvent { Character = character, Move = move });
        }
    }

    /// <summary>
    /// Pauses only a character that is currently moving; the loop stops the tween on its next pass.
    /// In this component, only CinematicEndEvent clears the pause.
    /// </summary>
    void onMovementStop(GameEvents.MovementStopEvent e) {
        if (e.Character == character) {
            if (moving) paused = true;
        }
    }

    /// <summary>
    /// Sets destination to the waypoint being approached. calculateMovesRefund then flags the
    /// character as interrupted, which the loop treats as a stop. Nothing happens if destination
    /// already equals that waypoint.
    /// </summary>
    void onInterruptMovement(GameEvents.InterruptMovementEvent e) {
        if (moving) {
            if (destination != nextWaypoint) {
                destination = nextWaypoint;
                calculateMovesRefund();
            }
        }
    }

    /// <summary>
    /// Example with 4 steps per move: waypoint 5 gives 7 steps, 1.75 rounds up to 2 moves taken,
    /// and with 3 moves required the refund is max(1, 3 - 2 + 1) = 2.
    /// </summary>
    void calculateMovesRefund() {
        var stepsPerMove = Move.MovesToSteps(character, 1);
        var totalSteps = waypoint + 2;
        var movesTakenRaw = totalSteps / (stepsPerMove * 1f);
        var movesTaken = Mathf.CeilToInt(movesTakenRaw);
        var refund = Mathf.Max(1, movesRequired - movesTaken + 1);

        Debug.LogFormat("calculateMovesRefund {0} :: stepsPerMove {1}, totalSteps {2}, movesTakenRaw {3}, movesTaken {4}, moves left {5} required {6}", refund, stepsPerMove, totalSteps, movesTakenRaw, movesTaken, character.MovesLeft, movesRequired);

        // True only when every required move was used, the refund is the minimum of 1, and no
        // moves remain.
        character.CanMoveOnly = movesRequired == movesTaken && refund == 1 && character.MovesLeft == 0;
        character.IsMovementInterrupted = true;
        character.InterruptRefund = refund;
    }

    void onCinematicStart(GameEvents.CinematicStartEvent e) {
        if (moving) paused = true;
    }

    void onCinematicEnd(GameEvents.CinematicEndEvent e) {
        if (paused) paused = false;
    }

    /// <summary>
    /// A stun finishes the request at once. The loop also sees the stun through canNotFinishMove
    /// and kills the tween.
    /// </summary>
    void onAddStatusEffect(GameEvents.AddStatusEffectEvent e) {
        if (e.Character == character && e.Effect == CharacterStatus.Effect.Stunned) {
            onMovementFinished();
        }
    }

    void onDeath(GameEvents.DeathEvent e) {
        if (e.Character == character) {
            onMovementFinished();
        }
    }

    /// <summary>
    /// Records the move for refund and completion, then snaps the target to the nearest graph node.
    /// It uses the move's own path if it has one; otherwise it asks the Seeker for a path from the
    /// node under the character.
    /// </summary>
    protected virtual void onMoveTo(GameEvents.MoveToEvent e) {
        if (e.Character == character) {
            move = e.Move;
            movesRequired = e.Move.RequiredMoves;
            smoothDirection = Vector3.zero;
            speed = e.Speed;
            originalDestination = e.Move.Target;
            destination = (Vector3)AstarPath.active.GetNearest(e.Move.Target).node.position;
            if (e.Move.Path != null) {
                onPathReady(e.Move.Path);
            } else {
                Vector3 pos = (Vector3)AstarPath.active.GetNearest(transform.position).node.position;
                seeker.StartPath(pos, destination, onPathReady);
            }
        }
    }

    /// <summary>
    /// Works like onMoveToLocation but sets ignoreCinematic. The walk then ignores pauses,
    /// cinematics and battle turn order until this character's next StartTurnEvent or
    /// MoveCompletedEvent.
    /// </summary>
    protected virtual void onDisperse(GameEvents.DisperseEvent e) {
        if (e.Character == character) {
            smoothDirection = Vector3.zero;
            speed = e.Speed;
            originalDestination = e.Location;
            destination = (Vector3)AstarPath.active.GetNearest(e.Location).node.position;
            ignoreCinematic = true;
            onComplete = e.OnComplete;
            if (e.Path != null) {
                onPathReady(e.Path);
            } else {
                Vector3 pos = (Vector3)AstarPath.active.GetNearest(transform.position).node.position;
                seeker.StartPath(pos, destination, onPathReady);
            }
        }
    }

    /// <summary>
    /// Does not assign move, so the caller learns of completion only through OnComplete.
    /// </summary>
    protected virtual void onMoveToLocation(GameEvents.MoveToLocationEvent e) {
        if (e.Character == character) {
            smoothDirection = Vector3.zero;
            speed = e.Speed;
            originalDestination = e.Location;
            destination = (Vector3)AstarPath.active.GetNearest(e.Location).node.position;
            onComplete = e.OnComplete;
            if (e.Path != null) {
                onPathReady(e.Path);
            } else {
                Vector3 pos = (Vector3)AstarPath.active.GetNearest(transform.position).node.position;
                seeker.StartPath(pos, destination, onPathReady);
            }
        }
    }

    void onStartTurn(GameEvents.StartTurnEvent e) {
        if (e.Character == character) {
            ignoreCinematic = false;
        }
    }

    void onMoveCompleted(GameEvents.MoveCompletedEvent e) {
        if (e.Character == character) {
            move = null;
            ignoreCinematic = false;
        }
    }

    /// <summary>
    /// If the path does not contain the snapped destination, for example because it stops short,
    /// its last point becomes the destination, so the loop's arrival test uses a point on the path.
    /// Rebroadcasting the path lets onPathCalculated handle supplied paths and Seeker paths the
    /// same way.
    /// </summary>
    protected void onPathReady(Path p) {
        if (!p.vectorPath.Contains(destination)) {
            destination = p.vectorPath.Last();
        }
        GameEvents.Events.instance.Raise(new GameEvents.PathCalculatedEvent { Character = character, Path = p });     
    }

    protected virtual  void onPathCalculated(GameEvents.PathCalculatedEvent e)
    {
        if (e.Character == character)
        {
            path = e.Path;
            // Resetting both indices makes nextWaypoint and getRestOfPath start from the first
            // point of the new path.
            waypoint = 0;
            waypointOffset = 0;
            // Checked after path is assigned, because the door check reads it.
            if (shouldWalk) {
                canMove = true;
                StartCoroutine(moveAlongPath());
            } else {
                // Teleporting needs the destination to be a point on the path. Otherwise an error
                // is logged and the request never finishes: no callback runs and no
                // MoveCompletedEvent is raised.
                if (e.Path.vectorPath.Contains(destination)) {
                    StartCoroutine(moveInstantly(e.Path, destination));
                } else {
                    Debug.LogError(string.Format("issue moving {0} to {1}", character.Name, destination));
                }
            }
        }
    }

    /// <summary>
    /// A following character walks only if enemies can see its destination. A Player-tagged
    /// character or the follow leader always walks. Any other character walks in demo or title
    /// scenes, when there is no mission, when the mission can see the destination or the character,
    /// or when the path crosses a door.
    /// </summary>
    bool shouldWalk =>  (character.IsFollowing) ? 
                            ArenaManager.CanEnemiesSeeLocation(destination, character) : 
                                (character.CompareTag("Player") || character == GameState.FollowLeader) || 
                                    (GameManager.IsDemoScene || GameManager.IsTitleScene || GameState.CurrentMission == null || GameState.CurrentMission.IsVisible(destination) || GameState.CurrentMission.IsVisible(character.Position) || doesPathContainDoor(path));

    /// <summary>
    /// True as soon as any path point maps to a board node marked as a door.
    /// </summary>
    bool doesPathContainDoor(Path path) {
        foreach (Vector3 point in path.vectorPath) {
            if (BoardManager.instance.GetNormalizedNode(point).IsDoor) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Player characters get the path drawn and the camera focused on its end, then wait half a
    /// second before the jump; other characters wait 0.1 seconds. After the jump, players clear
    /// fog, wait 0.1 seconds and clear the drawn path, and then the request finishes.
    /// </summary>
    IEnumerator moveInstantly(Path path, Vector3 position) {
        if (character.CompareTag("Player")) {
            GameEvents.Events.instance.Raise(new GameEvents.DrawPathEvent { Character = character, Path = path.vectorPath, Origin = character.Position });
            GameEvents.Events.instance.Raise(new GameEvents.FocusOnEvent { Location = path.vectorPath.Last() });
            yield return new WaitForSeconds(0.5f);
        } else {
            yield return new WaitForSeconds(0.1f);
        }
        transform.position = position;
        if (character.CompareTag("Player")) {
            GameEvents.Events.instance.Raise(new GameEvents.ClearFogEvent());
            yield return new WaitForSeconds(0.1f);
            GameEvents.Events.instance.Raise(new GameEvents.ClearPathEvent());
        }
        onMovementFinished();
    }

    /// <summary>
    /// Skipped when the character is already at the next waypoint, where there is no direction to
    /// face.
    /// </summary>
    protected void faceDirectionMovement() {
        if (!Utils.Approximately(nextWaypoint, transform.position)) {
            setSmoothDirection();
            GameEvents.Events.instance.Raise(new GameEvents.FaceDirectionEvent { Character = character, Direction = smoothDirection });
        }
    }

    void setSmoothDirection() {
        // The Vector2 cast drops z before Utils.GetNormalizedDirection sees the vector.
        var nextDirection = Utils.GetNormalizedDirection(((Vector2)(nextWaypoint - transform.position).normalized));
        if (Utils.Approximately(smoothDirection, Vector3.zero))
        {
            smoothDirection = nextDirection;
        }
        else
        {
            bool changed = smoothDirectionChanged(nextDirection);
            if (changed) smoothDirection = nextDirection;
        }
    }

    /// <summary>
    /// Counts as a change only when both x and y differ, so a new direction that shares x or y with
    /// the current one keeps the old facing.
    /// </summary>
    bool smoothDirectionChanged(Vector3 nextDirection) {
        return (!Utils.Approximately(nextDirection.x, smoothDirection.x) && !Utils.Approximately(nextDirection.y, smoothDirection.y));
    }

    /// <summary>
    /// Most members dereference character, so it must be set here before any event arrives.
    /// </summary>
    public void SetCharacter(Character details)
    {
        character = details;
    }
}
