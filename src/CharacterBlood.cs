/*
 * Shows hit and death visuals for one character in response to global damage and death events.
 * SetCharacter must run first: it stores the character and creates three hidden particle effects
 * parented here, and until then onDamage ignores every event. A confirmed hit starts showBlood,
 * which turns on two hit effects aimed in opposite directions, spawns a splatter behind the
 * character after 0.25 s and hides the effects 0.75 s later. When this character dies, the death
 * effect shows, and a blood pool appears if the character is still dead half a second later.
 */
using UnityEngine;
using System.Collections;

public class CharacterBlood : MonoBehaviour, ICharacter
{
    public GameObject BloodDropsPrefab;

    private ParticleSystem deathEffect;
    private ParticleSystem forwardHitEffect;
    private ParticleSystem backwardHitEffect;
    private Character character;

    void OnEnable()
    {
        // Subscribed only while enabled; OnDisable removes the same handlers, so a disabled object
        // receives no events.
        GameEvents.Events.instance.AddListener<GameEvents.DeathEvent>(onDeath);
        GameEvents.Events.instance.AddListener<GameEvents.DamageImpactEvent>(onDamage);
    }

    void OnDisable()
    {
        GameEvents.Events.instance.RemoveListener<GameEvents.DeathEvent>(onDeath);
        GameEvents.Events.instance.RemoveListener<GameEvents.DamageImpactEvent>(onDamage);
    }

    public void SetCharacter(Character c)
    {
        this.character = c;

        // Both hit effects come from the same prefab; showBlood points one along the attack
        // direction and the other against it.
        this.forwardHitEffect = this.Init(c.HitEffectPrefab);
        this.backwardHitEffect = this.Init(c.HitEffectPrefab);
        this.deathEffect = this.Init(c.DeathEffectPrefab);
    }

    ParticleSystem Init(GameObject prefab)
    {
        // The prefab must carry a ParticleSystem, or GetComponent yields null and the next line
        // throws.
        ParticleSystem particle = Instantiate(prefab).GetComponent<ParticleSystem>();
        particle.transform.position = new Vector3(0f, 0.9f, 0f);
        // worldPositionStays is false, so the preset position becomes a local offset of 0.9 above
        // this object's origin.
        particle.transform.SetParent(transform, false);
        particle.gameObject.SetActive(false);
        return particle;
    }

    void onDamage(GameEvents.DamageImpactEvent e)
    {
        // Events for other characters, misses and zero or negative damage stop here and show
        // nothing.
        if (character == null || !e.DamageEvent.IsDamaged(character) || e.DamageEvent.GetDamageSummary(character) == null)
            return;

        if (!e.DamageEvent.GetDamageSummary(character).IsHit || e.DamageEvent.GetDamageSummary(character).Damage <= 0)
            return;

        // The vector points from target toward attacker. For example, an attacker at (3,0,0) and a
        // target at the origin give (1,0,0), so the splatter lands one unit away at (-1,0,0).
        Vector3 attackDir = (e.DamageEvent.AttackLocation - e.DamageEvent.TargetLocation).normalized;
        StartCoroutine(showBlood(attackDir));
    }

    IEnumerator showBlood(Vector3 attackDir)
    {
        Vector3 attackBackDir = -attackDir;

        if (this.forwardHitEffect)
        {
            forwardHitEffect.gameObject.SetActive(true);
            forwardHitEffect.transform.right = attackDir;
        }

        if (this.backwardHitEffect)
        {
            backwardHitEffect.gameObject.SetActive(true);
            backwardHitEffect.transform.right = attackBackDir;
        }

        yield return new WaitForSeconds(0.25f);

        createBlood(BloodDrops.Type.Splatter, transform.position + attackBackDir);

        yield return new WaitForSeconds(0.75f);
        if (this.forwardHitEffect)
        {
            forwardHitEffect.gameObject.SetActive(false);
        }
        if (this.backwardHitEffect)
        {
            backwardHitEffect.gameObject.SetActive(false);
        }
    }

    void createBlood(BloodDrops.Type type, Vector3 position)
    {
        // Nothing spawns without a prefab or a character; the spawned object must handle SetType
        // and SetCharacter, because SendMessage requires a receiver by default.
        if(BloodDropsPrefab && character != null)
        {
            GameObject blood = Instantiate(BloodDropsPrefab);
            blood.transform.position = position;
            blood.SendMessage("SetType", type);
            blood.SendMessage("SetCharacter", character);
        }
    }

    void onDeath(GameEvents.DeathEvent e)
    {
        if (e.Character == this.character)
        {
            StartCoroutine(showDeathEffect());
        }
    }


    IEnumerator showDeathEffect()
    {
        if (this.deathEffect)
        {
            deathEffect.gameObject.SetActive(true);
        }
        yield return new WaitForSeconds(0.5f);
        // Checked again after the delay, so a character that is no longer dead leaves no pool.
        if(character.Dead)
        {
            createBlood(BloodDrops.Type.Pools, transform.position);
        }
        yield return new WaitForSeconds(0.5f);
        if (this.deathEffect)
        {
            deathEffect.gameObject.SetActive(false);
        }
    }
}
