/*
 * Bobs the object up and down once at start and then hides it.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;


public class ExitGameArrow : MonoBehaviour {

	void Start () {
		Sequence sequence = DOTween.Sequence();
        // Twelve half-second yoyo loops make six trips to local Y 1 and back, six seconds in all,
        // before the completion callback deactivates the object.
        sequence.Append(transform.DOLocalMoveY(1f, 0.5f).SetLoops(12, LoopType.Yoyo));
        sequence.OnComplete(()=>{
            gameObject.SetActive(false);
        });
    	sequence.Play();
	}
}
