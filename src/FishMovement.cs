/*
 * Moves a fish sprite around inside a bounds box. SetBounds stores the box and starts a loop that
 * picks a random point and flips the sprite to face it. The fish then tweens there in distance
 * times a random 1 to 4 seconds, and rests for 2 to 3 seconds. Disabling stops the loop by name.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class FishMovement : MonoBehaviour {
    SpriteRenderer sr;
    Bounds bounds;

    void Awake() {
        sr = GetComponent<SpriteRenderer>();
    }

    void OnEnable() {
    }

    void OnDisable() {
        StopCoroutine("moveAround");
    }

    void Start() {
    }

    public void SetBounds(Bounds bounds) {
        this.bounds = bounds;
        StartCoroutine("moveAround");
    }

    IEnumerator moveAround() {
        // Zero extents, as in a default Bounds, end the coroutine at once and the fish stays where
        // it is.
        if (bounds.extents != Vector3.zero) {
            while (true) {
                var targetPoint = Utils.GetRandomPoint(bounds);
                var distance = Vector3.Distance(targetPoint, transform.localPosition);
                var multiplier = UnityEngine.Random.Range(1f, 4f);
                sr.flipX = (targetPoint - transform.localPosition).normalized.x > 0;
                // For example, 2 units with a multiplier of 3 take 6 seconds. The wait below
                // matches the tween length, so the rest starts on arrival.
                transform.DOLocalMove(targetPoint, distance * multiplier);
                yield return new WaitForSeconds(distance * multiplier);
                yield return new WaitForSeconds(UnityEngine.Random.Range(2f, 3f));
            }
        }
    }
}
