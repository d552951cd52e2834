/*
 * One dot of a health grid: it holds its own colour and can blink toward the damage colour until
 * told to stop.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HealthDot : MonoBehaviour {
	public Image image;
    private bool isBlinking;
    /// <summary>
    /// Last colour set, kept even when the image is missing.
    /// </summary>
    private Color startColor;
    
    private WaitForSeconds delay = new WaitForSeconds(0.5f);

    private void OnDisable() {
        KillAnimation();
    }

    public void KillAnimation() {
        if(image && isBlinking) {
            // Kills the tween by the image id Blink gives it, without completing it, so the image
            // keeps whatever colour it had reached.
            DOTween.Kill(image, false);
            isBlinking = false;
        }
    }

    public void SetColor(Color color) {
        if(image) { 
            image.color = color;
        }
        startColor = color;
    }

    public void Blink() {
        if(image) {
            // Endless half-second yoyo toward the damage colour; the image doubles as the tween id
            // so KillAnimation can find it.
            image.DOColor(GameColors.HealthDotDamage, 0.5f).SetLoops(-1, LoopType.Yoyo).SetId(image);
        }
        isBlinking = true;
    }

    private System.Collections.IEnumerator BlinkManual() {
        while (true) {
            if(image) {
                image.color = GameColors.HealthDotDamage;
            }
            yield return delay;
            if(image) {
                image.color = startColor;
            }
            yield return delay;
        }
    }
}
