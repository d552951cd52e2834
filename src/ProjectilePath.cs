/*
 * Stretches a trail sprite from its own position to the target and drives the trail, hit and mask
 * animator bools plus a particle burst over the duration it is fired for. Awake finds the
 * components and measures the sprite's length in world units; Fire scales the sprite by distance
 * over that length and then runs showHitAnimation. Disabling resets fade and hit.
 */
using UnityEngine;

public class ProjectilePath:MonoBehaviour, IProjectile
{
    [SerializeField]
    private Animator trailAnim;
    [SerializeField]
    private Animator hitAnim;
    [SerializeField]
    private Animator maskAnim;

    private ParticleSystem ps;
    private SpriteRenderer sr;
    private ScalingTexture scaler;
    private float spriteLength;

    private System.Action onComplete;

    bool fade { set { if (trailAnim != null && trailAnim.isInitialized) { trailAnim.SetBool("Fade", value); } } }
    bool hit { set { if (hitAnim != null && hitAnim.isInitialized) { hitAnim.SetBool("Hit", value); } } }
    /// <summary>
    /// Like the setters above it, this is ignored when the animator is missing or not initialized.
    /// </summary>
    bool fire { set { if (maskAnim != null && maskAnim.isInitialized) { maskAnim.SetBool("Mask", value); } } }

    void Awake()
    {
        if (trailAnim == null)
        {
            trailAnim = GetComponentInChildren<Animator>();
        }

        scaler = GetComponent<ScalingTexture>();
        sr = GetComponentInChildren<SpriteRenderer>();
        ps = GetComponentInChildren<ParticleSystem>();
        // The sprite length in world units is rect.xMax / pixelsPerUnit; 128 px at 32 ppu gives 4
        // units, so a target 10 units away scales x by 2.5. This needs a child SpriteRenderer that
        // has a sprite.
        spriteLength = sr.sprite.rect.xMax / sr.sprite.pixelsPerUnit;
    }

    private void OnEnable()
    {
        if (ps != null && ps.isPlaying) ps.Stop();
    }

    private void OnDisable()
    {
        fade = false;
        hit = false;
        if (onComplete != null) onComplete();
    }

    public System.Collections.IEnumerator Fire(Vector3 target, float duration)
    {
        var targetDistance = Vector3.Distance(transform.position, target);
        scaler.SetScale(new Vector2(targetDistance / spriteLength, 1));
        fade = true;
        fire = true;
        yield return StartCoroutine(showHitAnimation(duration));
    }

    public void SetEntity(IEntity entity) { }
    public void SetEquipment(IEquipment equipment) { }

    private System.Collections.IEnumerator showHitAnimation(float duration)
    {
        hit = true;
        // Particles start after a quarter of the duration and hit clears at the end; with a 2 s
        // duration, particles play at 0.5 s and hit turns false at 2 s.
        float animationTime = duration / 4f;
        float sparkStop = duration - animationTime;

        yield return new WaitForSeconds(animationTime);
        if (ps != null) ps.Play();
        yield return new WaitForSeconds(sparkStop);

        hit = false;
    }
}
