/*
 * Moves a Rigidbody2D bullet from its spawn point toward a target, then either explodes it or
 * leaves it in place as a proximity mine. SetEntity must come before Fire: it stores the entity,
 * hands its weapon to the attached Explosion, and gives that Explosion an AreaDamage record. Fire
 * records the range and start point, resolves the final target (area weapons can miss and be
 * redirected), aims the object, and then flies it through HitTarget. The object destroys itself
 * once the explosion has played.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class Projectile : MonoBehaviour, IProjectile
{
	[SerializeField]
	private float speed=25;
	[SerializeField]
	private GameObject bullet;

	private Rigidbody2D rb;
	private bool hit;
	private Vector3 shotDirection;
	private Vector3 targetPosition;
	private System.Action onComplete;

	private float range;
	private Vector3 startPoint;

    private IEntity entity;
    private IWeapon weapon;
    private Explosion explosion;
    private SpriteRenderer sr;

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        sr = GetComponent<SpriteRenderer>();

        explosion = GetComponent<Explosion>();

		Utils.AddParticleSortToChildren(gameObject, "Weapons");

		// The bullet stays hidden until Fire shows it.
		bullet.SetActive(false);
    }

	public IEnumerator Fire(Vector3 target, float duration)
    {
		// Flight is capped at twice the entity's Range, measured from startPoint. With Range 5,
		// for example, the bullet stops 10 units from where it started even if it has not arrived.
		range = entity.Range * 2;

		startPoint = transform.position;
		bullet.SetActive(true);

        // The target has to be resolved first, because positionAndRotate aims at targetPosition.
        yield return StartCoroutine(SetTarget(target));
        positionAndRotate();

        yield return StartCoroutine(HitTarget());
    }

	public void SetWeapon(IWeapon weapon)
    {
        this.weapon = weapon;
        if (explosion != null)
        {
            explosion.SetWeapon(weapon);
        }
    }
	public void SetEquipment(IEquipment equipment)
    {
		// Equipment that is not also an IWeapon is ignored.
		if (equipment is IWeapon)
			SetWeapon(equipment as IWeapon);
    }
    public void SetEntity(IEntity details)
    {
        entity = details;
		// This replaces any weapon given earlier through SetEquipment with the entity's own
		// weapon.
		SetWeapon(details.Weapon);
        explosion.SetEntity(new AreaDamage
        {
            Attacker = details,
            Object = gameObject,
            Weapon = details.Weapon
        });
	}

	/// <summary>
	/// Non-area weapons always land on the exact target. Area weapons roll IsAreaHit; on a miss the
	/// code searches for a board node in line of sight from the thrower's node.
	/// </summary>
	private IEnumerator SetTarget(Vector3 target)
    {
        // if it's not an area weapon, don't calculate
        if (weapon.WeaponType != WeaponType.Area)
        {
            targetPosition = target;
            yield break;
        }

        var result = new HitChance { Attacker = entity, DefendLocation = target };
        var isHit = GameEvents.DamageEvent.IsAreaHit(result);
        if (isHit)
        {
            targetPosition = target;
            yield break;
        }

        // throw can't be offset too far
        var totalAreaPower = entity.GetTotalStatValue(PlayerStat.Type.Area);
        Vector3? newTarget = null;
        // The miss radius comes from StatCalculator using the chance to hit, and the integer
        // offset starts from it.
        var radius = StatCalculator.GetGrenadeMissRadius(entity, result.ChanceToHit);
        var startNode = BoardManager.instance.GetNormalizedNode(entity.Position);
        int loop = 0;
        int offset = 0;
        // The first ten loops offset from the target, the next ten from the thrower, after that
        // the throw lands one unit behind the thrower, or at the thrower's feet when that node is
        // out of sight. Only a node in line of sight from the thrower is accepted.
        while (newTarget == null)
        {
            // The search waits one frame per attempt, so it is spread over frames instead of
            // blocking one frame.
            yield return null;
            BoardNode node = null;
            if (offset == 0)
            {
                offset = radius;
            }

            if (loop < 10)
            {
                // Mathf.Sign returns -1 or 1 (it returns 1 for zero), so each attempt picks one of
                // the four diagonal corners offset units away in x and y.
                node = BoardManager.instance.GetNormalizedNode(target + new Vector3(Mathf.Sign(Random.Range(-1f, 1f)) * offset, Mathf.Sign(Random.Range(-1f, 1f)) * offset, 0));
            }
            else if (loop < 20)
            {
                node = BoardManager.instance.GetNormalizedNode(entity.Position + new Vector3(Mathf.Sign(Random.Range(-1f, 1f)) * offset, Mathf.Sign(Random.Range(-1f, 1f)) * offset, 0));
            }
            else
            {
                node = BoardManager.instance.GetNormalizedNode(entity.Position + (entity.Position - target).normalized);
                if (!BoardManager.instance.HasLineOfSight(startNode, node)) node = startNode;
            }
            if (BoardManager.instance.HasLineOfSight(startNode, node))
            {
                newTarget = node.Position;
            }
            // From the sixth attempt on, the offset shrinks by one per loop. With radius 3,
            // attempts 1 to 6 use 3, then 2, then 1; when it reaches 0 the next attempt resets it
            // to the radius.
            if (++loop > 5)
            {
                offset--;
            }
        }
        targetPosition = newTarget.Value;
        Debug.Log($"orig: {target}, final: {targetPosition}, miss radius: {radius}");
    }

	private IEnumerator HitTarget()
    {
        // The camera focus event is raised for the final target before the bullet moves.
        GameEvents.Events.instance.Raise(new GameEvents.FocusOnEvent { Location = targetPosition });
		// The loop ends within 0.5 units of the target or once the range cap is passed; in both
		// cases the velocity is zeroed afterwards.
		while (Vector3.Distance(transform.position, targetPosition) > 0.5f)
		{
			// Otherwise move (hopefully close enough to not miss)
			if (!hit && Vector3.Distance(startPoint, transform.position) >= range)
			{
				break;
			}
			// Velocity is set again every frame along shotDirection, which positionAndRotate
			// computed.
			rb.velocity = shotDirection * speed;
			yield return null;
		}

        rb.velocity = Vector2.zero;

        // The mine watcher is started without waiting for it, so HitTarget and Fire finish while
        // the mine stays armed.
        if (weapon.Special == UsableSpecial.Mine)
        {
            StartCoroutine(watchProximityMine());
        }
        else
        {
            yield return StartCoroutine(explode());
        }
	}

    private IEnumerator watchProximityMine()
    {
        if(onComplete!=null)
        {
            onComplete();
        }

        while (true)
        {
            // The trigger checks living participants whose objects are active, using a distance
            // under AreaAttackRange minus 0.55; for example, an area range of 2 triggers inside
            // 1.45 units. The check runs every 0.1 seconds.
            bool close = BattleManager.Participants.Where(x => !x.Dead && x.Object.activeSelf)
                                                   .Any(x => Vector3.Distance(transform.position, x.Position) < weapon.AreaAttackRange - 0.55f);
            if (close)
            {
                Debug.Log("Explode mine " + close);
                GameEvents.Events.instance.Raise(new GameEvents.CinematicEvent
                {
                    Cinematic = new GameEvents.Cinematic
                    {
                        CinematicType = GameEvents.Cinematic.Type.Standard,
                        TargetLocations = new System.Collections.Generic.List<Vector3> { transform.position },
                        OnFocus = () =>
                        {
                            // The explosion starts from the cinematic's focus callback, so the
                            // mine blows up only once the camera has reached it.
                            StartCoroutine(explode());
                        },
                        YieldDelay = 2
                    }
                });
                yield break;
            }
            else
            {
                yield return new WaitForSeconds(0.1f);
            }
        }
    }

    private IEnumerator explode()
    {
		hit = true;
		bullet.SetActive(false);
        // The explosion plays at targetPosition, not at the bullet's current position, which can
        // differ when the range cap stopped it early.
        yield return StartCoroutine(explosion.ShowExplosion(targetPosition, 0.2f));
		Destroy(gameObject);
	}

	protected void positionAndRotate()
	{
        shotDirection = (targetPosition - transform.position).normalized;
        // The rotation is around the Z axis, so the object's local x-axis points along
        // shotDirection.
        float angle=Mathf.Atan2(shotDirection.y,shotDirection.x)*Mathf.Rad2Deg;
		gameObject.transform.rotation=Quaternion.AngleAxis(angle,Vector3.forward);
	}
}
