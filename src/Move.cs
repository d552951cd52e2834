using UnityEngine;

/// <summary>
/// One action a character takes on its turn, with what it costs and whether it may be taken.
/// Each action costs one move, except a walk, which costs a move for every started
/// SquaresPerAction steps of its path, and an action of type Action.Turn, which takes all the
/// moves left. A move is valid when it costs at least one move and no more than the mover has
/// left, and the mover can take that kind of action (see IsValid).
/// </summary>
public class Move
{
    public enum Action
    {
        None,
        Turn
    }

    public MoveType Type;

    public Action ActionType;

    public Character Mover;

    public IEntity TargetCharacter;

    public Vector3 Target;

    public IUsable Item;

    public Pathfinding.Path Path;

    /// <summary>
    /// Set by whoever carries the move out, once it is done.
    /// </summary>
    public bool Completed;

    private HitChance hitChance;

    /// <summary>
    /// The mover's chance to hit the target character, or the target location when there is no
    /// target character.
    /// </summary>
    public HitChance HitChance
    {
        get
        {
            if (hitChance == null)
            {
                hitChance = new HitChance { Attacker = Mover, Defender = TargetCharacter };
                if (TargetCharacter == null)
                {
                    hitChance.DefendLocation = Target;
                }
            }
            return hitChance;
        }
    }

    private bool isAttack
    {
        get { return Type == MoveType.Attack || Type == MoveType.Area; }
    }

    /// <summary>
    /// True for an attack whose target is beyond the mover's range.
    /// </summary>
    public bool OutOfRange
    {
        get { return isAttack && HitChance.OutOfRange; }
    }

    /// <summary>
    /// True for an attack with nothing left in the mover's weapon.
    /// </summary>
    public bool OutOfAmmo
    {
        get { return isAttack && (Mover.Weapon == null || Mover.Weapon.AmmoLeft <= 0); }
    }

    /// <summary>
    /// Steps along the path (its points minus the start), or the straight distance rounded up
    /// when the move has no path.
    /// </summary>
    private int steps
    {
        get
        {
            if (Path != null)
            {
                return Path.vectorPath.Count - 1;
            }
            return Mathf.CeilToInt(Vector3.Distance(Mover.Position, Target));
        }
    }

    public int RequiredMoves
    {
        get
        {
            if (ActionType == Action.Turn)
            {
                return Mover.MovesLeft;
            }

            switch (Type)
            {
                case MoveType.None:
                    return 0;
                case MoveType.Walk:
                    return StepsToMoves(Mover, steps);
                default:
                    return 1;
            }
        }
    }

    /// <summary>
    /// A move needs a living mover with at least the required moves left (and at least one
    /// required), and, by type:
    /// - Walk: the mover can move;
    /// - Attack and Area: the mover can attack and fire (a thrown item while it can be used), the
    ///   target is in range and the chance to hit is above 0;
    /// - Reload: the mover can reload;
    /// - Overwatch: the mover can attack and is not restricted to moving or firing only;
    /// - Defend, Equip and Taunt: the mover is not restricted;
    /// - PutOutFire: the mover is burning and not restricted;
    /// - Item: the mover can use the item.
    /// </summary>
    public bool IsValid
    {
        get
        {
            if (Mover == null || Mover.Dead)
            {
                return false;
            }

            int required = RequiredMoves;
            if (required < 1 || required > Mover.MovesLeft)
            {
                return false;
            }

            switch (Type)
            {
                case MoveType.Walk:
                    return Mover.CanMove;
                case MoveType.Attack:
                case MoveType.Area:
                    return Mover.CanAttack && Mover.CanFire() && !OutOfRange && HitChance.ChanceToHit > 0 &&
                           (!(Mover.Weapon is IUsable) || ((IUsable)Mover.Weapon).CanUse());
                case MoveType.Reload:
                    return Mover.CanReload;
                case MoveType.Overwatch:
                    return Mover.CanAttack && !Mover.IsRestricted;
                case MoveType.Defend:
                case MoveType.Equip:
                case MoveType.Taunt:
                    return !Mover.IsRestricted;
                case MoveType.PutOutFire:
                    return Mover.HasStatusEffect(CharacterStatus.Effect.Burning) && !Mover.IsRestricted;
                case MoveType.Item:
                    return Item != null && Mover.CanUseItem(Item);
                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// The steps the character can walk with the moves: moves times its SquaresPerAction.
    /// </summary>
    public static int MovesToSteps(Character character, int moves)
    {
        return moves * character.SquaresPerAction;
    }

    /// <summary>
    /// The moves the character needs to walk the steps: one for every started SquaresPerAction
    /// steps, so 5 steps at 4 squares per action take 2 moves.
    /// </summary>
    public static int StepsToMoves(Character character, int steps)
    {
        return Mathf.CeilToInt(steps / (float)character.SquaresPerAction);
    }
}
