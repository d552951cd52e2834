/*
 * Places one blood drop sprite. It picks a random blend value for the splatter or pool animation,
 * tints the sprite by character type and turns it by a random right angle. It then tests for
 * colliders at its own position and lifts itself above any wall or environment sprite it lands on.
 * Awake caches the sprite renderer that SetCharacter later tints and sorts, so SetCharacter must
 * not run before Awake.
 */
using System;
using UnityEngine;

public class BloodDrops : MonoBehaviour, ICharacter {
    Animator anim;
    SpriteRenderer sr;
    /// <summary>
    /// Both setters fetch the Animator lazily, so SetType works even when called before anything
    /// else has set up the component.
    /// </summary>
    float pool { set { if (!anim) { anim = GetComponent<Animator>(); } anim.SetFloat("Pool", value); } }
    float splatter { set { if (!anim) { anim = GetComponent<Animator>(); } anim.SetFloat("Splatter", value); } }
    /// <summary>
    /// One buffer is shared by all drops to avoid allocating, and it holds at most 10 hits, so any
    /// further overlapping colliders are ignored.
    /// </summary>
    static RaycastHit2D[] hits = new RaycastHit2D[10];

    public enum Type {
        Splatter, Pools
    }

    void Awake() {
        sr = GetComponent<SpriteRenderer>();
    }

    void Start() {
    }

    public void SetType(Type type) {
        if (type == Type.Pools) {
            pool = UnityEngine.Random.Range(0.0f, 1.0f);
        } else {
            splatter = UnityEngine.Random.Range(0.0f, 1.0f);
        }
    }

    public void SetCharacter(Character details) {
        if (details.Gender == CharacterBody.GenderType.Android || details.Gender == CharacterBody.GenderType.Turret) {
            sr.color = Color.black;
        } else {
            sr.color = GameColors.Blood;
        }
        transform.Rotate(Vector3.forward, getRandomRotation());

        // Stop drops from being behind walls
        Array.Clear(hits, 0, 10);
        // A zero direction turns the raycast into a point test that finds colliders overlapping
        // the drop's position.
        Physics2D.RaycastNonAlloc(transform.position, Vector2.zero, hits);
        foreach (var hit in hits) {
            if (hit.collider != null) {
                if (hit.collider.gameObject.layer == Layers.WallCollision) {
                    sr.sortingLayerName = "Environment Overlay";
                    sr.sortingOrder = 200;
                    // Each matching hit adds its offset again, so two wall colliders under one
                    // drop lift it by 1.5 units.
                    transform.position += new Vector3(0, 0.75f, 0);
                } else if (hit.collider.gameObject.layer == Layers.Environment) {
                    var env = hit.collider.gameObject.GetComponent<SpriteRenderer>();
                    if (env != null) {
                        sr.sortingLayerName = env.sortingLayerName;
                        sr.sortingOrder = env.sortingOrder + 1;
                        transform.position += new Vector3(0, 0.5f, 0);
                    }
                }
            }
        }
    }

    float getRandomRotation() {
        // Integer Random.Range excludes its maximum, so the index is 0 to 3 and each right angle
        // has an equal chance.
        float[] possibilities = new float[] { 0, 90, 180, 270 };
        return possibilities[UnityEngine.Random.Range(0, possibilities.Length)];
    }
}
