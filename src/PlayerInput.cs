/*
 * Turns a human player's mouse, touch, controller and keyboard input into moves for their
 * character. Outside battle, a held click on the follow leader starts a coroutine that orders the
 * character toward the cursor at most once a second. In battle, GetBattleInput starts GetMove,
 * which polls cursor hits each frame, previews paths through the Seeker or area attacks through
 * events, and stops once finalMove is set or the turn passes. Event handlers added in OnEnable
 * update the shared flags and can set finalMove from UI choices. GetMove then announces a valid
 * move or starts itself again; nearly every path reads the character given by SetCharacter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pathfinding;
using UnityEngine;

[RequireComponent(typeof(CharacterBattle))]
[RequireComponent(typeof(Seeker))]
public class PlayerInput : MonoBehaviour, IUserInput, ICharacter
{
    /// <summary>
    /// Given by SetCharacter and compared against each event's character, so only this player's
    /// choices are taken.
    /// </summary>
    private Character character;
    private CharacterBattle battle;
    private Seeker seeker;
    /// <summary>
    /// The move picked for the current turn. GetMove keeps polling while it is null, and both
    /// clicks and the Choose handlers fill it.
    /// </summary>
    private Move finalMove;
    /// <summary>
    /// True while a held click drives followWalkMode; cleared on release or when that coroutine
    /// ends.
    /// </summary>
    private bool following;
    private bool holding;
    /// <summary>
    /// Set by SelectEvent when something is selected; it changes what a click on a walkable spot
    /// means in GetMove.
    /// </summary>
    private bool isTargeting;
    /// <summary>
    /// True while a ShowInteractionEvent carries an interaction other than None; cleared by
    /// ClearInteractionEvent or the end of the turn, and it blocks path previews.
    /// </summary>
    private bool isInteracting;
    /// <summary>
    /// While the camera moves, GetMove shows neither path nor area previews.
    /// </summary>
    private bool isCameraMoving;
    private bool gettingMove;
    /// <summary>
    /// True from the moment a path request is sent until GetMove has handled the returned path, so
    /// no request for another node starts in between.
    /// </summary>
    private bool drawingPath;
    /// <summary>
    /// Board position of the last requested path. A controller click walks there, and
    /// ClearPathEvent drops it unless KeepTargetNode is set.
    /// </summary>
    private Vector3? currentTargetNode;
    /// <summary>
    /// Seeker result held by this component through Claim; it is released before being replaced, so
    /// each claim is matched.
    /// </summary>
    private Path path;

    void Awake()
    {
        battle = GetComponent<CharacterBattle>();
        seeker = GetComponent<Seeker>();

        // Lets touch input drive the mouse-based click checks used throughout.
        Input.simulateMouseWithTouches = true;
    }

    /// <summary>
    /// In battle, this method polls only the keyboard shortcuts, and only on this character's turn;
    /// battle clicks are read by GetMove. Outside battle, follow walking is checked every frame.
    /// </summary>
    void Update()
    {
        if (battle.IsInBattle)
        {
            if (BattleManager.IsTurn(character))
            {
                getKeyboardInput();
            }
            return;
        }

        GetWorldMoveInput();
    }

    /// <summary>
    /// Each listener added here is removed in OnDisable with the same handler, so a disabled player
    /// stops reacting to UI choices.
    /// </summary>
    void OnEnable()
    {
        GameEvents.Events.instance.AddListener<GameEvents.ClearPathEvent>(onClearPath);
        GameEvents.Events.instance.AddListener<GameEvents.DrawPathEvent>(onDrawPath);
        GameEvents.Events.instance.AddListener<GameEvents.ChooseAttackEvent>(onChooseAttack);
        GameEvents.Events.instance.AddListener<GameEvents.ChooseDefendEvent>(onChooseDefend);
        GameEvents.Events.instance.AddListener<GameEvents.ChooseUseItemEvent>(onChooseUseItem);
        GameEvents.Events.instance.AddListener<GameEvents.ChooseReloadEvent>(onChooseReload);
        GameEvents.Events.instance.AddListener<GameEvents.ChooseOverwatchEvent>(onChooseOverwatch);
        GameEvents.Events.instance.AddListener<GameEvents.ChoosePutOutFireEvent>(onChoosePutOut);
        GameEvents.Events.instance.AddListener<GameEvents.SelectEvent>(onSelect);
        GameEvents.Events.instance.AddListener<GameEvents.ShowInteractionEvent>(onShowInteraction);
        GameEvents.Events.instance.AddListener<GameEvents.EndTurnEvent>(onEndTurn);
        GameEvents.Events.instance.AddListener<GameEvents.CameraMoveStartEvent>(onCameraMoveStart);
        GameEvents.Events.instance.AddListener<GameEvents.CameraMoveEndEvent>(onCameraMoveEnd);
        GameEvents.Events.instance.AddListener<GameEvents.ClearInteractionEvent>(onClearInteraction);
    }

    void OnDisable()
    {
        GameEvents.Events.instance.RemoveListener<GameEvents.ClearPathEvent>(onClearPath);
        GameEvents.Events.instance.RemoveListener<GameEvents.DrawPathEvent>(onDrawPath);
        GameEvents.Events.instance.RemoveListener<GameEvents.ChooseAttackEvent>(onChooseAttack);
        GameEvents.Events.instance.RemoveListener<GameEvents.ChooseDefendEvent>(onChooseDefend);
        GameEvents.Events.instance.RemoveListener<GameEvents.ChooseUseItemEvent>(onChooseUseItem);
        GameEvents.Events.instance.RemoveListener<GameEvents.ChooseReloadEvent>(onChooseReload);
        GameEvents.Events.instance.RemoveListener<GameEvents.ChooseOverwatchEvent>(onChooseOverwatch);
        GameEvents.Events.instance.RemoveListener<GameEvents.ChoosePutOutFireEvent>(onChoosePutOut);
        GameEvents.Events.instance.RemoveListener<GameEvents.SelectEvent>(onSelect);
        GameEvents.Events.instance.RemoveListener<GameEvents.ShowInteractionEvent>(onShowInteraction);
        GameEvents.Events.instance.RemoveListener<GameEvents.EndTurnEvent>(onEndTurn);
        GameEvents.Events.instance.RemoveListener<GameEvents.CameraMoveStartEvent>(onCameraMoveStart);
        GameEvents.Events.instance.RemoveListener<GameEvents.CameraMoveEndEvent>(onCameraMoveEnd);
        GameEvents.Events.instance.RemoveListener<GameEvents.ClearInteractionEvent>(onClearInteraction);
    }

    private void onClearInteraction(GameEvents.ClearInteractionEvent e)
    {
        isInteracting = false;
    }

    private void onCameraMoveStart(GameEvents.CameraMoveStartEvent e)
    {
        isCameraMoving = true;
    }
    private void onCameraMoveEnd(GameEvents.CameraMoveEndEvent e)
    {
        isCameraMoving = false;
    }

    /// <summary>
    /// Targeting and interaction are reset so the next turn does not start with a stale selection.
    /// </summary>
    private void onEndTurn(GameEvents.EndTurnEvent e)
    {
        isTargeting = false;
        isInteracting = false;
    }

    private void onSelect(GameEvents.SelectEvent e)
    {
        // Any selection that is not null counts as targeting; a null selection returns to plain
        // movement.
        isTargeting = (e.Selected != null);
    }

    private void onShowInteraction(GameEvents.ShowInteractionEvent e)
    {
        isInteracting = (e.Interaction != Interaction.None);
    }


    private void onDrawPath(GameEvents.DrawPathEvent e)
    {
    }

    private void onClearPath(GameEvents.ClearPathEvent e)
    {
        // GetMove raises its own clear with KeepTargetNode set when it replaces a preview, so the
        // node it has just chosen survives that clear.
        if (!e.KeepTargetNode)
        {
            currentTargetNode = null;
        }
    }
    /// <summary>
    /// Like the reload, put-out and item handlers, this ignores events for other characters or
    /// outside this character's turn. It keeps the move only when IsValid passes, so an invalid
    /// choice leaves GetMove waiting.
    /// </summary>
    private void onChooseOverwatch(GameEvents.ChooseOverwatchEvent e)
    {
        if (BattleManager.IsTurn(character) && character == e.Character)
        {
            Move move = new Move
            {
                Type = MoveType.Overwatch,
                Mover = e.Character
            };
            if (move.IsValid)
            {
                finalMove = move;
            }
        }
    }

    private void onChooseReload(GameEvents.ChooseReloadEvent e)
    {
        if (BattleManager.IsTurn(character) && character == e.Character)
        {
            Move move = new Move
            {
                Type = MoveType.Reload,
                Mover = e.Character
            };
            if (move.IsValid)
            {
                finalMove = move;
            }
        }
    }

    private void onChoosePutOut(GameEvents.ChoosePutOutFireEvent e)
    {
        if (BattleManager.IsTurn(character) && character == e.Character)
        {
            Move move = new Move
            {
                Type = MoveType.PutOutFire,
                Mover = e.Character
            };
            if (move.IsValid)
            {
                finalMove = move;
            }
        }
    }

    void onChooseUseItem(GameEvents.ChooseUseItemEvent e)
    {
        if (BattleManager.IsTurn(character) && character == e.Character)
        {
            // Item moves also carry the chosen item and its target character.
            Move move = new Move
            {
                Type = MoveType.Item,
                Item = e.Item,
                Mover = e.Character,
                TargetCharacter = e.Target
            };
            if (move.IsValid)
            {
                finalMove = move;
            }
        }
    }



    /// <summary>
    /// An invalid attack shows an alert over the attacker and one reason over the target, checked
    /// in order: range, ammo, a zero hit chance, then a general refusal whose details go to the
    /// log. finalMove stays null, so the player can choose again.
    /// </summary>
    private void onChooseAttack(GameEvents.ChooseAttackEvent e)
    {
        if (BattleManager.IsTurn(character) && character == e.Attacker)
        {

            //is valid, tell the battle manager the move
            Move move = new Move
            {
                Type = MoveType.Attack,
                ActionType = Move.Action.Turn,
                Mover = character,
                TargetCharacter = e.Target,
                Target = e.TargetLocation
            };
            if (move.IsValid)
            {
                finalMove = move;
            }
            else
            {
                GameEvents.Events.instance.Raise(new GameEvents.ShowMessageEvent()
                {
                    Receiver = character,
                    Message = "!",
                    MessageType = GameEvents.ShowMessageEvent.Type.Alert
                });

                if (move.OutOfRange)
                {
                    GameEvents.Events.instance.Raise(new GameEvents.ShowMessageEvent()
                    {
                        Receiver = e.Target,
                        Message = "Out of Range",
                        MessageType = GameEvents.ShowMessageEvent.Type.Alert
                    });
                }
                else if (move.OutOfAmmo)
                {
                    GameEvents.Events.instance.Raise(new GameEvents.ShowMessageEvent()
                    {
                        Receiver = e.Target,
                        Message = "No Ammo",
                        MessageType = GameEvents.ShowMessageEvent.Type.Alert
                    });
                }
                else if (move.HitChance.ChanceToHit == 0)
                {
                    Debug.LogFormat("no chance for {0} to hit modfiers - {1}", move.HitChance.Attacker.Name, move.HitChance);
                    GameEvents.Events.instance.Raise(new GameEvents.ShowMessageEvent()
                    {
                        Receiver = e.Target,
                        Message = "No Chance",
                        MessageType = GameEvents.ShowMessageEvent.Type.Alert
                    });
                }
                else
                {
                    Debug.LogWarning(string.Format("Can't Attack: moves {0}/{1}, hit chance: {2}, only attack {3} move {4}", move.Mover.MovesLeft, move.RequiredMoves, move.HitChance.ChanceToHit, move.Mover.CanAttackOnly, move.Mover.CanMoveOnly));
                    GameEvents.Events.instance.Raise(new GameEvents.ShowMessageEvent()
                    {
                        Receiver = e.Target,
                        Message = "Can't Attack",
                        MessageType = GameEvents.ShowMessageEvent.Type.Alert
                    });
                }
            }
        }
    }
    private void onChooseDefend(GameEvents.ChooseDefendEvent e)
    {
        if (BattleManager.IsTurn(character) && character == e.Character)
        {

            // This move is stored without an IsValid check; GetMove still checks IsValid before
            // announcing it and otherwise starts again.
            Move move = new Move
            {
                Type = MoveType.Defend,
                Mover = character,
            };
            finalMove = move;
        }
    }

    public void SetCharacter(Character details)
    {
        this.character = details;
        // Marks the character as player-controlled; the turn and ownership checks compare against
        // the character set here.
        character.IsAI = false;
    }

    public void GetWorldMoveInput()
    {
        // Following starts only on a fresh click by the follow leader while following is on, and
        // releasing the click stops it. Example: click and hold, and the coroutine starts;
        // release, following turns false and the loop exits at its next check.
        if (!following && ArenaInput.IsClicked() && character == GameState.FollowLeader && FollowManager.CurrentState == FollowManager.State.On)
        {
            // Set before the coroutine starts, so the next frame's call sees it and cannot start a
            // second coroutine.
            following = true;
            StartCoroutine(followWalkMode());
        }
        else if (following && !ArenaInput.IsClickHeld())
        {
            // Released: the walk ends after its last order.
            following = false;
        }
    }

    private IEnumerator followWalkMode()
    {
        // Sends an order when every hit at the cursor is walkable and the spot is explored, then
        // waits one second; otherwise it checks again after a tenth of a second. Because the wait
        // follows each order, releasing during it ends the walk after that order.
        while (following && !BattleManager.InBattle)
        {
            RaycastHit2D[] hits = Physics2D.RaycastAll(InputConsolidated.GetClickPosition(), Vector2.zero);

            if (canWalk(hits))
            {
                GameEvents.Events.instance.Raise(new GameEvents.MoveToLocationEvent()
                {
                    Character = character,
                    Location = InputConsolidated.GetClickPosition()
                });
                yield return new WaitForSeconds(1f);
            }
            else
            {
                yield return new WaitForSeconds(.1f);
            }
        }
        // Cleared here too, so a battle start also ends following.
        following = false;
    }

    private bool canWalk(RaycastHit2D hit)
    {
        return canWalk(new RaycastHit2D[] { hit });
    }

    /// <summary>
    /// Any hit on a layer that cannot be walked rules the spot out. With no hits at all, only the
    /// explored check decides.
    /// </summary>
    private bool canWalk(RaycastHit2D[] hits)
    {
        foreach (RaycastHit2D hit in hits)
        {
            if (!Layers.IsWalkable(hit.collider.gameObject.layer))
            {
                return false;
            }
        }
        return GameState.CurrentMission.IsExplored(InputConsolidated.GetClickPosition());
    }

    /// <summary>
    /// Fails on null hits or an empty weapon. Hits without a collider are skipped, so only
    /// colliders on layers that cannot take an area attack block it, and the click point must also
    /// be explored.
    /// </summary>
    private bool canAreaAttack(RaycastHit2D[] hits)
    {
        if (hits == null)
        {
            return false;
        }
        if (character.Weapon.AmmoLeft == 0)
        {
            return false;
        }
        foreach (RaycastHit2D hit in hits)
        {
            if (hit.collider != null && !Layers.IsAreaAttackable(hit.collider.gameObject.layer))
            {
                return false;
            }
        }
        return GameState.CurrentMission.IsExplored(InputConsolidated.GetClickPosition());
    }

    private void getKeyboardInput()
    {
        // Ignored while a dialog is open. Target cycling needs an attack to be available and no
        // area selection under way. The overwatch action only shows the overwatch interaction and
        // does not pick a move.
        if (!DialogDisplayUI.Open)
        {
            if (ArenaInput.IsActionTriggered("Target Next") && ArenaManager.CurrentPlayer.CanAttack && !ArenaManager.CurrentPlayer.IsSelectingArea)
            {
                GameEvents.Events.instance.Raise(new GameEvents.ShowNextTargetEvent());
            }
            if (ArenaInput.IsActionTriggered("Target Previous") && ArenaManager.CurrentPlayer.CanAttack && !ArenaManager.CurrentPlayer.IsSelectingArea)
            {
                GameEvents.Events.instance.Raise(new GameEvents.ShowPreviousTargetEvent());
            }

            if (ArenaInput.IsGameActionTriggered("Overwatch"))
            {
                GameEvents.Events.instance.Raise(new GameEvents.ShowInteractionEvent()
                {
                    Interaction = Interaction.Overwatch
                });
            }
        }
    }

    /// <summary>
    /// These event objects are created once and reused on every raise, with their fields
    /// overwritten each time, so the per-frame loop in GetMove does not allocate them.
    /// </summary>
    private GameEvents.StartInputEvent startInputEvent = new GameEvents.StartInputEvent();
    private GameEvents.ShowInteractionEvent showInteractionEvent = new GameEvents.ShowInteractionEvent();
    private GameEvents.SelectEvent selectEvent = new GameEvents.SelectEvent();
    private GameEvents.ClearPathEvent clearPathEvent = new GameEvents.ClearPathEvent();
    /// <summary>
    /// Kept apart from clearPathEvent because this one is given KeepTargetNode = true, while the
    /// plain clear never is.
    /// </summary>
    private GameEvents.ClearPathEvent clearPathEventTarget = new GameEvents.ClearPathEvent();
    private GameEvents.AreaAttackDisplayEvent areaAttackDisplayEvent = new GameEvents.AreaAttackDisplayEvent();
    private GameEvents.DrawPathEvent drawPathEvent = new GameEvents.DrawPathEvent();

    public void GetBattleInput()
    {
        // A call made while a GetMove is already running does nothing, because of the gettingMove
        // guard.
        StartCoroutine(GetMove());
    }

    private RaycastHit2D[] hits
    {
        // Reads CursorDisplay's current raycast hits on every access.
        get
        {
            return CursorDisplay.CursorHits;
        }
    }

    private bool checkTutorialHit()
    {
        // True when any cursor hit has a collider on the tutorial layer.
        for (int i = 0; i < hits.Length; i++)
        {
            RaycastHit2D hit = CursorDisplay.CursorHits[i];
            if (hit.collider != null && hit.collider.gameObject.layer == Layers.Tutorial)
            {
                return true;
            }
        }
        return false;
    }

    private bool checkMoveHit()
    {
        // True when the cursor is over an object tagged Movement; GetMove turns a click there into
        // a walk.
        for (int i = 0; i < hits.Length; i++)
        {
            RaycastHit2D hit = CursorDisplay.CursorHits[i];
            if (hit.collider != null && hit.collider.gameObject.CompareTag("Movement"))
            {

                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The gettingMove guard keeps overlapping GetMove coroutines from running twice. The loop
    /// ends when a move is chosen, the battle ends, or the turn passes.
    /// </summary>
    private IEnumerator GetMove()
    {
        if (!gettingMove)
        {
            // Stays set for the whole loop and is cleared once a move is found or the turn is
            // over.
            BattleManager.IsGettingPlayerInput = true;
            gettingMove = true;
            // Reset so a move or a preview path from an earlier turn is not reused.
            finalMove = null;
            path = null;
            while (finalMove == null && battle.IsInBattle && BattleManager.IsTurn(character))
            {
                //START
                startInputEvent.Character = character;
                // Raised on every pass of the loop, once a frame, not only at the start.
                GameEvents.Events.instance.Raise(startInputEvent);

                //CLICKED
                Vector2 clickLocation = InputConsolidated.GetClickPosition();

                // The cursor checks are made once per frame and shared by the click and hover
                // branches below.
                bool didHitMovement = checkMoveHit();
                bool didHitWalkable = Layers.IsWalkable(hits);
                bool didHitAreaAttackable = Layers.IsAreaAttackable(hits);
                // With no mission loaded, the explored test is false, which blocks every branch
                // that needs it.
                bool didHitExplored = GameState.CurrentMission != null && GameState.CurrentMission.IsExplored(InputConsolidated.GetClickPosition());

                // On a click, the first matching case wins: an interaction on an explored walkable
                // spot, an area attack, a walk onto a Movement object, a controller walk to the
                // previewed node, and finally dropping the target.
                if (ArenaInput.IsClicked())
                {
                    //CLICK
                    if (didHitWalkable && isInteracting && didHitExplored)
                    {
                        GameEvents.Events.instance.Raise(showInteractionEvent);
                        if (isTargeting)
                        {
                            //just retarget
                            selectEvent.Selector = character;
                            GameEvents.Events.instance.Raise(selectEvent);
                        }
                    }
                    else if (ArenaManager.CurrentPlayer.IsSelectingArea && canAreaAttack(hits) && ArenaManager.CurrentPlayer.CanAttack)
                    {
                        //clear any paths
                        GameEvents.Events.instance.Raise(clearPathEvent);
                        areaAttackDisplayEvent.Character = character;
                        areaAttackDisplayEvent.Location = CursorDisplay.CurrentBoardPosition;
                        GameEvents.Events.instance.Raise(areaAttackDisplayEvent);
                    }
                    else if (didHitMovement && ArenaManager.CurrentPlayer.CanMove)
                    {
                        //tell the battle manager to do the move
                        finalMove = new Move()
                        {
                            Type = MoveType.Walk,
                            Mover = character,
                            Target = clickLocation,
                            Path = path
                        };
                        GameEvents.Events.instance.Raise(clearPathEvent);
                    }
                    else if (InputConsolidated.IsControllerInUse && currentTargetNode.HasValue)
                    {
                        // Reached only when no Movement object was hit: a controller click falls
                        // back to the node last previewed while hovering.
                        finalMove = new Move()
                        {
                            Type = MoveType.Walk,
                            Mover = character,
                            Target = currentTargetNode.Value,
                            Path = path
                        };
                        GameEvents.Events.instance.Raise(clearPathEvent);
                    }
                    else if (isTargeting && didHitWalkable && didHitExplored)
                    {
                        //we're targeting and we clicked on a walkable spot. go back to commander mode.
                        selectEvent.Selector = character;
                        GameEvents.Events.instance.Raise(selectEvent);
                    }
                }
                else if (!isTargeting && CursorDisplay.CurrentNode.node != null)
                {
                    //if using mouse over UI, just clear the path
                    if (!InputConsolidated.IsControllerInUse && InputUtility.PointIsOverUI(InputConsolidated.GetClickPosition()))
                    {
                        GameEvents.Events.instance.Raise(clearPathEvent);
                    }
                    else if (
                        BattleManager.CurrentAttacker != null && !BattleManager.CurrentAttacker.IsSelectingArea && !drawingPath
                        &&
                        didHitWalkable
                        &&
                        didHitExplored
                        && !isInteracting && !isCameraMoving)
                    {
                        //draw a path to the current position
                        Vector3 position = CursorDisplay.CurrentNode.node.position;

                        // With a mouse, the node must be walkable and GetDrag(1) must be false; a
                        // controller skips both checks.
                        if (InputConsolidated.IsControllerInUse ||
                            CursorDisplay.CurrentNode.node.Walkable && !InputConsolidated.GetDrag(1))
                        {
                            // A request is made only when the cursor reaches a different node.
                            // Example: resting on node A for many frames sends one request, and
                            // moving on to B sends a second.
                            if (!currentTargetNode.HasValue || currentTargetNode != position)
                            {
                                currentTargetNode = position;
                                drawingPath = true;
                                // The last node's path is let go, so only this node's path is drawn once found.
                                if (path != null)
                                {
                                    path.Release(this);
                                    path = null;
                                }

                                // Clears the old preview but keeps currentTargetNode, which has
                                // just been set.
                                clearPathEventTarget.KeepTargetNode = true;
                                GameEvents.Events.instance.Raise(clearPathEventTarget);

                                //find the path
                                seeker.StartPath(character.Position, position, p =>
                                {
                                    // The callback runs when the Seeker finishes. It releases any
                                    // path still held before claiming the new one, so every claim
                                    // has a matching release.
                                    if (path != null)
                                    {
                                        path.Release(this);
                                    }

                                    path = p;
                                    path.Claim(this);
                                });
                            }
                        }
                        else
                        {
                            GameEvents.Events.instance.Raise(clearPathEvent);
                        }
                    }
                    else if (BattleManager.CurrentAttacker != null && BattleManager.CurrentAttacker.IsSelectingArea && !drawingPath
                        && didHitAreaAttackable
                        && didHitExplored
                        && !isCameraMoving)
                    {
                        //clear any paths
                        GameEvents.Events.instance.Raise(clearPathEvent);
                        //show potential area attack
                        areaAttackDisplayEvent.Character = character;
                        areaAttackDisplayEvent.Location = CursorDisplay.CurrentBoardPosition;
                        GameEvents.Events.instance.Raise(areaAttackDisplayEvent);
                    }
                    else if (drawingPath && path != null)
                    {
                        //let go and the path was drawn, so draw it
                        if (path.vectorPath.Count <= character.SquaresPerAction * character.MovesLeft + 1)
                        {
                            GameEvents.Events.instance.Raise(showInteractionEvent);
                            drawPathEvent.Character = character;
                            drawPathEvent.Origin = transform.position;
                            drawPathEvent.Path = path.vectorPath;
                            GameEvents.Events.instance.Raise(drawPathEvent);

                        }

                        // Waits one frame after drawing before clearing drawingPath, which frees
                        // the hover branch to request a path for the next node.
                        yield return null;
                        drawingPath = false;
                    }
                }
                // Yields once per pass, so input is polled once per frame.
                yield return null;
            }
            // The flags are cleared before the move is announced, so any GetBattleInput call from
            // here on starts a new loop.
            BattleManager.IsGettingPlayerInput = false;
            drawingPath = false;
            gettingMove = false;

            // A move that fails IsValid here is dropped. While the character is alive and it is
            // still their turn in battle, input is read again by a new GetMove.
            if (finalMove != null && finalMove.IsValid)
            {
                GameEvents.Events.instance.Raise(new GameEvents.EndInputEvent()
                {
                    Character = character
                });
                GameEvents.Events.instance.Raise(new GameEvents.MoveReadyEvent()
                {
                    Character = character,
                    Move = finalMove
                });
            }
            else if (!character.Dead && BattleManager.InBattle && BattleManager.IsTurn(character))
            {
                StartCoroutine(GetMove());
            }
        }
    }
}
