/*
 * Moves a UI element back and forth by amount along one anchored axis, taking half a second each
 * way, for as long as it is enabled. Disabling kills the tween by its id and snaps the element
 * back to the position recorded in Awake.
 */
using DG.Tweening;
using UnityEngine;

public class Bounce : MonoBehaviour {
    [SerializeField] float amount = 20;
    [SerializeField] Direction direction;
    RectTransform rt;
    Vector3 startLocation;
    enum Direction { X, Y }

    void Awake() {
        rt = GetComponent<RectTransform>();
        // Recorded only once, so this is the home position that OnDisable restores.
        startLocation = rt.anchoredPosition;
    }

    void OnEnable() {
        if (direction == Direction.Y) {
            rt.DOAnchorPosY(startLocation.y + amount, 0.5f).SetLoops(-1, LoopType.Yoyo).SetId(this);
        } else {
            rt.DOAnchorPosX(startLocation.x + amount, 0.5f).SetLoops(-1, LoopType.Yoyo).SetId(this);
        }
    }

    void OnDisable() {
        DOTween.Kill(this);
        rt.anchoredPosition = startLocation;
    }
}
