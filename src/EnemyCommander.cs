using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AI;
using UnityEngine;

/// <summary>
/// The computer opponent's battle input for an enemy character. Each time the battle asks, it
/// picks one move: reload an empty weapon; when badly hurt, use a usable whose AIDecision is Heal;
/// walk to the reachable tile that scores best (WalkOption, AIUtil.GetUtility) when it beats
/// staying put, keeping a move to act with (all moves when no target is in reach otherwise);
/// attack the best target in range; otherwise overwatch (when Balancing lets enemies), reload, or
/// end the turn. When its pod joins the battle it may disperse (Disperse).
/// </summary>
[RequireComponent(typeof(CharacterBattle))]
public class EnemyCommander : MonoBehaviour, IUserInput, ICharacter
{
    /// <summary>
    /// Tiles scored per frame while looking for where to walk.
    /// </summary>
    private const int tilesPerFrame = 32;

    private Character character;
    private bool isGettingMove;

    public void SetCharacter(Character details)
    {
        character = details;
        character.IsAI = true;
    }

    public void GetWorldMoveInput()
    {
    }

    public void GetBattleInput()
    {
        if (!isGettingMove)
        {
            StartCoroutine(GetMove());
        }
    }

    private IEnumerator GetMove()
    {
        isGettingMove = true;
        yield return null;

        Move move = null;
        IWeapon weapon = character.Weapon;

        if (weapon != null && weapon.AmmoLeft == 0 && character.CanReload)
        {
            move = new Move { Type = MoveType.Reload, Mover = character };
        }

        if (move == null && character.Health * 2 <= character.HealthMax)
        {
            // Badly hurt: a usable the AI knows as a heal is used on itself.
            IUsable heal = character.Usables.Concat(character.Inventory.OfType<IUsable>())
                .FirstOrDefault(u => u.AIDecision == AIDecision.Heal && character.CanUseItem(u));
            if (heal != null)
            {
                move = new Move { Type = MoveType.Item, Item = heal, Mover = character, TargetCharacter = character };
            }
        }

        if (move == null && character.CanMove && !character.HasMoved)
        {
            HitChance best = AIUtil.FindBestTarget(character, character.Position);
            WalkOption stay = WalkOption.StayPut(character, best != null ? best.Defender : null);
            bool canActHere = stay.IsInRange && stay.ChanceOfHit > 0;
            // A move is kept back to act with after the walk; with nothing to act on here, every
            // move may be walked.
            int walkMoves = character.MovesLeft > 1 ? character.MovesLeft - 1 : (canActHere ? 0 : character.MovesLeft);
            if (walkMoves > 0)
            {
                List<WalkOption> options = new List<WalkOption>();
                int scored = 0;
                foreach (Vector3 tile in reachableTiles(Move.MovesToSteps(character, walkMoves)))
                {
                    WalkOption option = WalkOption.New(character, tile, false);
                    if (option.IsValidTile)
                    {
                        options.Add(option);
                    }
                    if (++scored % tilesPerFrame == 0)
                    {
                        yield return null;
                    }
                }
                // With no target within reach of the kept-back walk, every move is walked to close in.
                if (walkMoves < character.MovesLeft && !options.Any(o => o.IsInRange && o.ChanceOfHit > 0))
                {
                    options.Clear();
                    foreach (Vector3 tile in reachableTiles(Move.MovesToSteps(character, character.MovesLeft)))
                    {
                        WalkOption option = WalkOption.New(character, tile, false);
                        if (option.IsValidTile)
                        {
                            options.Add(option);
                        }
                        if (++scored % tilesPerFrame == 0)
                        {
                            yield return null;
                        }
                    }
                }

                float stayUtility = stay.Utility;
                WalkOption walkTo = options.OrderByDescending(o => o.Utility).FirstOrDefault();
                if (walkTo != null && walkTo.Utility > stayUtility)
                {
                    yield return StartCoroutine(walkTo.ComputeMove());
                    if (walkTo.Move != null && walkTo.Move.IsValid)
                    {
                        move = walkTo.Move;
                    }
                }
            }
        }

        if (move == null)
        {
            HitChance target = AIUtil.FindBestTarget(character, character.Position);
            if (target != null)
            {
                Move attack = new Move
                {
                    Type = MoveType.Attack,
                    ActionType = Move.Action.Turn,
                    Mover = character,
                    TargetCharacter = target.Defender,
                    Target = target.Defender.Position
                };
                if (attack.IsValid)
                {
                    move = attack;
                }
            }
        }

        if (move == null && Balancing.EnemiesCanOverwatch)
        {
            Move overwatch = new Move { Type = MoveType.Overwatch, ActionType = Move.Action.Turn, Mover = character };
            if (overwatch.IsValid)
            {
                move = overwatch;
            }
        }

        if (move == null && character.CanReload)
        {
            move = new Move { Type = MoveType.Reload, Mover = character };
        }

        isGettingMove = false;
        if (move != null && move.IsValid)
        {
            if (move.TargetCharacter != null)
            {
                GameEvents.Events.instance.Raise(new GameEvents.FaceDirectionEvent { Character = character, Target = move.TargetCharacter });
            }
            GameEvents.Events.instance.Raise(new GameEvents.MoveReadyEvent { Character = character, Move = move });
        }
        else
        {
            GameEvents.Events.instance.Raise(new GameEvents.ChooseEndTurnEvent { Character = character });
        }

        yield return null;
        AIUtil.BustHitChanceCaches();
    }

    /// <summary>
    /// Called when the character's pod joins the battle, where Balancing lets enemies disperse: out
    /// of turn, the character moves to the best tile one move away (when it beats staying put), and
    /// goes on overwatch there when Balancing lets it.
    /// </summary>
    public void Disperse()
    {
        if (character == null || !character.CanMove)
        {
            return;
        }
        HitChance best = AIUtil.FindBestTarget(character, character.Position);
        WalkOption stay = WalkOption.StayPut(character, best != null ? best.Defender : null);
        WalkOption to = reachableTiles(Move.MovesToSteps(character, 1))
            .Select(t => WalkOption.New(character, t, false))
            .Where(o => o.IsValidTile)
            .OrderByDescending(o => o.Utility)
            .FirstOrDefault();
        AIUtil.BustHitChanceCaches();
        if (to == null || to.Utility <= stay.Utility)
        {
            return;
        }

        Debug.LogFormat("{0} disperses to {1}", character.Name, to.TilePos);
        GameEvents.Events.instance.Raise(new GameEvents.DisperseEvent
        {
            Character = character,
            Location = to.TilePos,
            Speed = Settings.MovementSpeed,
            OnComplete = () =>
            {
                if (Balancing.EnemiesCanDisperseAndOverwatch && !character.Dead && character.CanAttack)
                {
                    character.Overwatch = true;
                    GameEvents.Events.instance.Raise(new GameEvents.EnterOverwatchEvent { Character = character });
                }
            }
        });
    }

    /// <summary>
    /// The walkable tiles a path of at most the steps reaches from where the character stands.
    /// </summary>
    private IEnumerable<Vector3> reachableTiles(int steps)
    {
        List<Vector3> tiles = new List<Vector3>();
        if (AstarPath.active == null)
        {
            return tiles;
        }
        Pathfinding.GridGraph graph = AstarPath.active.astarData.gridGraph;
        float size = graph.nodeSize;
        Vector3 origin = (Vector3)AstarPath.active.GetNearest(character.Position).node.position;
        HashSet<Vector3> seen = new HashSet<Vector3>();

        for (int x = -steps; x <= steps; x++)
        {
            for (int y = -steps; y <= steps; y++)
            {
                if (x == 0 && y == 0)
                {
                    continue;
                }
                Pathfinding.GraphNode node = AstarPath.active.GetNearest(origin + new Vector3(x * size, y * size, 0f)).node;
                if (node == null || !node.Walkable)
                {
                    continue;
                }
                Vector3 tile = (Vector3)node.position;
                if (!seen.Add(tile) || tile == origin)
                {
                    continue;
                }
                Pathfinding.Path path = null;
                AstarPath.StartPath(Pathfinding.ABPath.Construct(origin, tile, p => path = p));
                if (path != null && !path.error && path.vectorPath.Count > 1 &&
                    path.vectorPath[path.vectorPath.Count - 1] == tile && path.vectorPath.Count - 1 <= steps)
                {
                    tiles.Add(tile);
                }
            }
        }
        return tiles;
    }
}
