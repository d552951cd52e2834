using UnityEngine;

/// <summary>
/// Beam made of several trail animators that restart one after another from the shooter to the
/// target while a hit effect plays at the target.
/// </summary>
public class MultiProjectileBeam : MonoBehaviour, IProjectile
{
    [SerializeField]
    private Animator[] trailAnims;
    [SerializeField]
    private ParticleSystem hitEffect;
    [SerializeField]
    private GameObject hitEffectGO;
    [SerializeField]
    private GameObject leaveBehind;

    Equipment weapon;

    void Awake()
    {
        // Only a null array triggers the child lookup; an empty serialized array stays empty and
        // no trail is shown.
        if (trailAnims == null) trailAnims = GetComponentsInChildren<Animator>();
        foreach (Animator anim in trailAnims) {
            anim.gameObject.SetActive(false);
        }
        if (!hitEffectGO && hitEffect) hitEffectGO = hitEffect.gameObject;
        if (hitEffectGO) hitEffectGO.SetActive(false);
    }

    /// <summary>
    /// Needs SetEquipment with an Equipment first, since the trail delay reads MaxHits from it.
    /// </summary>
    public System.Collections.IEnumerator Fire(Vector3 target, float duration)
    {
        var targetDistance = Vector3.Distance(transform.position, target);
        if (hitEffectGO)
        {
            hitEffectGO.SetActive(true);
            hitEffectGO.transform.position = target;
        }
        if (hitEffect) hitEffect.Play();

        float timer = 0;
        // Spaces trails so every hit fits twice into the duration, capped at 0.15s. Example:
        // duration 1s and MaxHits 5 gives min(0.15, 0.1) = 0.1s. MaxHits of zero divides by zero
        // and yields infinity, so the cap applies.
        var trailDelay = Mathf.Min(0.15f, duration / (weapon.GetStatValue(PlayerStat.Type.MaxHits) * 2f));
        var trailTimer = trailDelay; // Start off on "me time" to be sure animation completes
        var trailIndex = 0;

        Debug.LogFormat("MultiProjectileBeam fire at {0} for {1}s with each shot {2}s max hits {3}", target, duration, trailDelay, weapon.GetStatValue(PlayerStat.Type.MaxHits));

        // make sure our trail animators are all scaled to the distance
        foreach (Animator anim in trailAnims)
        {
            anim.gameObject.SetActive(true);
            var scaling = anim.gameObject.GetComponent<ScalingTexture>();
            var sr = anim.gameObject.GetComponent<SpriteRenderer>();

            // Sprite width in world units: rect.xMax 64 at 32 pixels per unit gives 2 units, the
            // same value used when no sprite is set.
            var spriteWidth = sr.sprite != null ? (sr.sprite.rect.xMax / sr.sprite.pixelsPerUnit) : 2;
            // Scale factor is how many sprite lengths span the distance, e.g. 6 units over a 2
            // unit sprite gives 3.
            scaling.SetScale(new Vector2(targetDistance / spriteWidth, 1));
            anim.gameObject.SetActive(false);
        }

        while (timer < duration)
        {
            yield return null;

            // handle showing the next trail
            if (trailAnims.Length > 0 && trailTimer >= trailDelay)
            {
                // we will only disable AFTER the next trail is kicked off
                if (trailAnims[trailIndex] != null)
                {
                    // An inactive trail has nothing to fade, so it is only switched on.
                    if (trailAnims[trailIndex].gameObject.activeInHierarchy)
                    {
                        // kick off a "turn off the shit" animation

                        trailAnims[trailIndex].SetBool("Fade", false);
                        // force it to turn off and then back on to restart animation
                        trailAnims[trailIndex].gameObject.SetActive(false);
                    }

                    // skipping a frame is necessary for animation to highlight off then back on.
                    yield return null;

                    // kick off "turn on the shit" animation
                    trailAnims[trailIndex].gameObject.SetActive(true);
                    trailAnims[trailIndex].SetBool("Fade", true);
                }

                // Wraps around so the trails are reused for the whole duration.
                trailIndex++;
                if (trailIndex >= trailAnims.Length)
                {
                    trailIndex = 0;
                }
                trailTimer = 0f;
            }
            timer += Time.deltaTime;
            trailTimer += Time.deltaTime;
        }
        if (leaveBehind)
        {
            // Spawned with no parent, so it outlives this beam.
            UIUtils.InstantiatePrefab(leaveBehind, null, target);
        }

        // stop showing explosion
        if (hitEffect) hitEffect.Stop();
        if (hitEffectGO) hitEffectGO.SetActive(false);
    }

    public void SetEntity(IEntity entity)
    {
    }
    public void SetEquipment(IEquipment equipment)
    {
        weapon = equipment as Equipment;
    }
}
