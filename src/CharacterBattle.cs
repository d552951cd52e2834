using System.Collections;
using System.Linq;
using GameEvents;
using UnityEngine;

/// <summary>
/// The battle side of a character's object: whether the character takes part in the battle, the
/// moves it carries out for the battle, and the per-character halves of the battle's events (the
/// drawn path, the area toggle, facing, the throw).
/// </summary>
public class CharacterBattle : MonoBehaviour, ICharacter
{
    /// <summary>
    /// The longest a walk is waited for; Movement gives up after 30 seconds of its own.
    /// </summary>
    private const float walkTimeout = 35f;

    private Character character;

    public bool IsInBattle
    {
        get { return character != null && character.IsInBattle; }
    }

    public void SetCharacter(Character details)
    {
        character = details;
    }

    /// <summary>
    /// Moves are carried out without waiting on animation states, so an entered state changes
    /// nothing here.
    /// </summary>
    public void EnterStateCallback(int stateHash, float length)
    {
    }

    private void OnEnable()
    {
        Events.instance.AddListener<DrawPathEvent>(onDrawPath);
        Events.instance.AddListener<ClearPathEvent>(onClearPath);
        Events.instance.AddListener<ToggleAreaAttackEvent>(onToggleAreaAttack);
        Events.instance.AddListener<FaceDirectionEvent>(onFaceDirection);
        Events.instance.AddListener<ThrowItemEvent>(onThrowItem);
    }

    private void OnDisable()
    {
        Events.instance.RemoveListener<DrawPathEvent>(onDrawPath);
        Events.instance.RemoveListener<ClearPathEvent>(onClearPath);
        Events.instance.RemoveListener<ToggleAreaAttackEvent>(onToggleAreaAttack);
        Events.instance.RemoveListener<FaceDirectionEvent>(onFaceDirection);
        Events.instance.RemoveListener<ThrowItemEvent>(onThrowItem);
    }

    #region Event halves

    /// <summary>
    /// Shows the planned path with the character's MovementPath, whose end marker is what a click
    /// on the movement layer hits.
    /// </summary>
    private void onDrawPath(DrawPathEvent e)
    {
        if (e.Character != character || e.Path == null)
        {
            return;
        }
        MovementPath path = GetComponentInChildren<MovementPath>(true);
        if (path != null)
        {
            path.gameObject.SetActive(true);
            path.SetCharacter(character);
            path.SetPath(e.Path);
        }
    }

    private void onClearPath(ClearPathEvent e)
    {
        if (e.KeepTargetNode)
        {
            return;
        }
        MovementPath path = GetComponentInChildren<MovementPath>(true);
        if (path != null)
        {
            path.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Picking an area to attack arms the equipment it was picked for (the weapon when none is
    /// given).
    /// </summary>
    private void onToggleAreaAttack(ToggleAreaAttackEvent e)
    {
        if (e.Character != character || character == null)
        {
            return;
        }
        character.WeaponType = e.Equipment != null ? e.Equipment.Type : EquipmentType.Weapon;
        character.IsSelectingArea = e.SelectArea;
    }

    private void onFaceDirection(FaceDirectionEvent e)
    {
        if (e.Character != character || character == null)
        {
            return;
        }
        if (e.Direction != Vector3.zero)
        {
            character.Facing = e.Direction;
        }
        else if (e.Target != null)
        {
            character.Facing = (e.Target.Position - character.Position).GetNormalizedDirection();
        }
    }

    /// <summary>
    /// The throw: the item leaves the hand half a second after the throw starts.
    /// </summary>
    private void onThrowItem(ThrowItemEvent e)
    {
        if (e.Character == character && character != null)
        {
            Events.instance.Raise(new SpawnThrownItemEvent { Character = character, Delay = 0.5f });
        }
    }

    #endregion

    #region Moves

    /// <summary>
    /// Carries the move out: spends its moves, then walks, attacks, reloads, goes on overwatch,
    /// defends, puts out fire or uses an item, and marks it completed.
    /// </summary>
    public IEnumerator CarryOut(Move move)
    {
        int required = move.RequiredMoves;
        character.SetStatValue(PlayerStat.Type.MovesLeft, character.MovesLeft - required);
        Debug.LogFormat("{0}: {1} ({2} moves, {3} left)", character.Name, move.Type, required, character.MovesLeft);

        switch (move.Type)
        {
            case MoveType.Walk:
                yield return StartCoroutine(walk(move));
                break;
            case MoveType.Attack:
            case MoveType.Area:
                yield return StartCoroutine(Attack(move));
                break;
            case MoveType.Reload:
                Events.instance.Raise(new ReloadEvent { Character = character });
                break;
            case MoveType.Overwatch:
                character.OverwatchAttacks = 0;
                character.Overwatch = true;
                Events.instance.Raise(new EnterOverwatchEvent { Character = character });
                break;
            case MoveType.Defend:
                character.IsDefending = true;
                Events.instance.Raise(new EnterDefendEvent { Character = character });
                break;
            case MoveType.PutOutFire:
                character.ClearStatusEffect(CharacterStatus.Effect.Burning);
                break;
            case MoveType.Item:
                useItem(move);
                break;
        }

        move.Completed = true;
        Events.instance.Raise(new ClearInteractionEvent());
        character.clearCache();
        Events.instance.Raise(new RefreshStatsEvent { Entity = character });
    }

    private IEnumerator walk(Move move)
    {
        bool completed = false;
        Events.EventDelegate<MoveCompletedEvent> onCompleted = e =>
        {
            if (e.Character == character)
            {
                completed = true;
            }
        };
        Events.instance.AddListener(onCompleted);

        character.HasMoved = true;
        character.MovementsOnTurn++;
        character.IsMovementInterrupted = false;
        character.InterruptRefund = 0;
        Events.instance.Raise(new MoveToEvent { Character = character, Move = move, Speed = Settings.MovementSpeed });

        float waited = 0f;
        while (!completed && waited < walkTimeout)
        {
            waited += Time.deltaTime;
            yield return null;
        }
        Events.instance.RemoveListener(onCompleted);

        if (character.IsMovementInterrupted)
        {
            // Stopped on a waypoint: the path's tween ends, the character stands on its cell and takes
            // back the moves not walked.
            DG.Tweening.DOTween.Kill(GetComponent<Movement>());
            if (AstarPath.active != null && AstarPath.active.GetNearest(transform.position).node != null)
            {
                transform.position = (Vector3)AstarPath.active.GetNearest(transform.position).node.position;
            }
            character.SetStatValue(PlayerStat.Type.MovesLeft, character.MovesLeft + character.InterruptRefund);
            Debug.LogFormat("{0} was stopped: {1} moves back, {2} left", character.Name, character.InterruptRefund, character.MovesLeft);
            character.IsMovementInterrupted = false;
            character.InterruptRefund = 0;
        }

        // Standing beside cover; whether it covers against a shot depends on where the shooter is.
        Cover cover = CoverGrouping.New(character, character.Position, true).GetSingleCover();
        character.IsNextToCover = cover.Type != CoverType.None;
        character.InCover = character.IsNextToCover && character.CanUseCover;
        character.SetLowProfile();
        Debug.LogFormat("{0} is at {1}{2}", character.Name, character.Position, character.InCover ? ", in cover" : "");
        Events.instance.Raise(new EndMoveEvent());
    }

    /// <summary>
    /// The attack on the move's target or location, also fired off the turn on overwatch.
    /// </summary>
    public IEnumerator Attack(Move move)
    {
        IWeapon weapon = character.Weapon;
        IEntity target = move.TargetCharacter;
        Events.instance.Raise(new FaceDirectionEvent
        {
            Character = character,
            Direction = ((target != null ? target.Position : move.Target) - character.Position).GetNormalizedDirection()
        });
        character.IsFiring = true;
        Events.instance.Raise(new AttackEvent { Attacker = character, Move = move });

        if (weapon is UsableItem)
        {
            // Thrown: UsableController throws it and completes the move once it has landed.
            Debug.LogFormat("{0} throws {1} at {2}", character.Name, weapon, move.Target);
            float waited = 0f;
            while (!move.Completed && waited < walkTimeout)
            {
                waited += Time.deltaTime;
                yield return null;
            }
            Debug.LogFormat("{0}'s {1} has landed", character.Name, weapon);
            ((IUsable)weapon).Use();
            character.IsSelectingArea = false;
            character.WeaponType = EquipmentType.Weapon;
        }
        else
        {
            // The shot flies to the target, or to the location an area weapon is fired at (the
            // target's when it has one). A shell's blast lands and deals its damage where it
            // explodes; a single shot deals its damage when it reaches the target.
            Vector3 location = target != null ? target.Position : move.Target;
            character.Fire();
            yield return StartCoroutine(shoot((Weapon)weapon, location));
            if (target != null && !weapon.AreaEffect)
            {
                DamageEvent damage = new DamageEvent
                {
                    Attacker = character,
                    Target = target,
                    AttackLocation = character.Position,
                    TargetLocation = target.Position
                };
                Events.instance.Raise(new DamageImpactEvent { DamageEvent = damage });
                Events.instance.Raise(damage);
            }
            character.IsSelectingArea = false;
        }
        character.IsFiring = false;
        character.Aiming = false;
    }

    /// <summary>
    /// Fires the weapon's shot from the character to the location: the muzzle flash (MaskPrefab)
    /// beside the ammo (AmmoPrefab: a path, a fan of paths, a beam, or a shell that explodes where
    /// it lands), and waits for the ammo to get there.
    /// </summary>
    private IEnumerator shoot(Weapon weapon, Vector3 location)
    {
        Debug.LogFormat("{0} shoots {1} at {2}", character.Name, weapon.AmmoPrefab != null ? weapon.AmmoPrefab.name : "nothing", location);
        GameObject mask = spawnShot(weapon.MaskPrefab, weapon, location);
        GameObject ammo = spawnShot(weapon.AmmoPrefab, weapon, location);
        if (mask != null)
        {
            StartCoroutine(mask.GetComponent<IProjectile>().Fire(location, weapon.EmissionDuration));
        }
        if (ammo != null)
        {
            yield return StartCoroutine(ammo.GetComponent<IProjectile>().Fire(location, weapon.EmissionDuration));
            Debug.LogFormat("{0}'s shot reaches {1}", character.Name, location);
        }
        // A shell destroys itself once its blast has shown; the rest are put away here.
        Destroy(mask);
        if (ammo != null && ammo.GetComponent<Projectile>() == null)
        {
            Destroy(ammo);
        }
    }

    private GameObject spawnShot(GameObject prefab, Weapon weapon, Vector3 location)
    {
        if (prefab == null)
        {
            return null;
        }
        Vector3 direction = location - transform.position;
        GameObject shot = UIUtils.InstantiatePrefab(prefab, null, transform.position);
        shot.transform.rotation = Quaternion.AngleAxis(Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg, Vector3.forward);
        IProjectile projectile = shot.GetComponent<IProjectile>();
        projectile.SetEquipment(weapon);
        projectile.SetEntity(character);
        return shot;
    }

    /// <summary>
    /// The item works on its target (the user when none is given); a dead target is revived
    /// first when the item can, and rejoins the battle.
    /// </summary>
    private void useItem(Move move)
    {
        Character target = move.TargetCharacter as Character ?? character;
        int health = target.Health;
        if (target.Dead && target.Revive(move.Item))
        {
            Events.instance.Raise(new ReviveEvent { Character = target });
            Events.instance.Raise(new JoinBattleEvent { Character = target });
        }
        target.UseItem(move.Item);
        Debug.LogFormat("{0} uses {1} on {2}: health {3} -> {4}/{5}", character.Name, move.Item.ID, target.Name, health, target.Health, target.HealthMax);
        Events.instance.Raise(new RefreshStatsEvent { Entity = target });
    }

    #endregion
}
