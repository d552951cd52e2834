/*
 * Picks a turn with no player input for a character flagged as not AI. GetBattleInput runs
 * GetMove, which decides once and raises a single event. With no ammo it reloads. With no living
 * target, it overwatches or ends the turn depending on Balancing.TurretsCanOverwatch. Otherwise it
 * faces the first living target and attacks, switching to overwatch below a 50 percent hit chance
 * when turrets may overwatch. World movement input does nothing, and the end of any move turns
 * DebugGrid off.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AI;
using UnityEngine;

[RequireComponent(typeof(CharacterBattle))]
public class TurretCommander : MonoBehaviour, IUserInput, ICharacter
{
    private Character character;
    private CharacterBattle battle;
    private Transform player;

    private HitChance target;

    public bool DebugGrid;
    private Vector3? debugChoice;
    private IEnumerable<WalkOption> debugOptions;
    private bool isGettingNextDest;

    public void SetCharacter(Character details)
    {
        this.character = details;
        character.IsAI = false;
    }

    public void GetWorldMoveInput()
    {
    }

    public void GetBattleInput()
    {
        StartCoroutine(GetMove());
    }

    void Awake()
    {
        battle = GetComponent<CharacterBattle>();
    }

    void OnEnable()
    {
        GameEvents.Events.instance.AddListener<GameEvents.EndMoveEvent>(onEndMove);
    }
    void OnDisable()
    {
        GameEvents.Events.instance.RemoveListener<GameEvents.EndMoveEvent>(onEndMove);
    }
    void onEndMove(GameEvents.EndMoveEvent e)
    {
        DebugGrid = false;
    }

    private bool isGettingMove;
    IEnumerator GetMove()
    {
        // Targets are taken in the order AIUtil returns them; the first with a living defender is
        // kept, and null means there is none.
        List<HitChance> targets = AIUtil.FindTargets(character, character.Position);
        target = targets.FirstOrDefault(c => !c.Defender.Dead);
        // Ammo is checked before targets, so an empty weapon reloads even when a target is in
        // reach.
        if (character.Weapon.AmmoLeft == 0)
        {
            Move move = new Move
            {
                Type = MoveType.Reload,
                Mover = character
            };
            GameEvents.Events.instance.Raise(new GameEvents.MoveReadyEvent()
            {
                Character = character,
                Move = move
            });
        }
        else if (target == null)
        {
            if (Balancing.TurretsCanOverwatch)
            {
                Move move = new Move
                {
                    Type = MoveType.Overwatch,
                    Mover = character,
                    ActionType = Move.Action.Turn
                };
                GameEvents.Events.instance.Raise(new GameEvents.MoveReadyEvent()
                {
                    Character = character,
                    Move = move
                });
            }
            else
            {
                GameEvents.Events.instance.Raise(new GameEvents.ChooseEndTurnEvent()
                {
                    Character = character
                });

            }
        }
        else
        {

            // Raised before the move is chosen, so the character faces the target even if it then
            // overwatches or ends its turn.
            GameEvents.Events.instance.Raise(new GameEvents.FaceDirectionEvent()
            {
                Character = character,
                Target = target.Defender
            });

            Move move = new Move()
            {
                Mover = character,
                Type = MoveType.Attack,
                ActionType = Move.Action.Turn,
                TargetCharacter = target.Defender,
                Target = target.Defender.Object.transform.position
            };

            // Example: with turret overwatch on, a 40 percent shot becomes overwatch, while a
            // chance of 50 or more keeps the attack. With overwatch off, the attack is kept at any
            // chance.
            if (Balancing.TurretsCanOverwatch && move.HitChance.ChanceToHit < 50)
            {
                move = new Move
                {
                    Type = MoveType.Overwatch,
                    Mover = character,
                };
            }

            // Both the attack and its overwatch replacement go through IsValid; if the check
            // fails, the turn is ended instead.
            if (move.IsValid)
            {
                GameEvents.Events.instance.Raise(new GameEvents.MoveReadyEvent()
                {
                    Character = character,
                    Move = move
                });
            }
            else
            {
                GameEvents.Events.instance.Raise(new GameEvents.ChooseEndTurnEvent()
                {
                    Character = character
                });
            }
        }
        // Waits one frame before clearing AIUtil's hit chance caches.
        yield return null;
        AIUtil.BustHitChanceCaches();
        isGettingMove = false;
    }
}
