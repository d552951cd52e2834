/*
 * Scrolls a credits text upward once per enable. Awake loads the credits text and sizes the text
 * rect to its line count times the font size. OnEnable builds a tween sequence: a wait, a linear
 * move of the rect up by its own height, then a five second hold. OnDisable kills that sequence
 * with completion, and the kill callback puts the rect back at the origin for the next enable.
 */
using System;
using System.Text.RegularExpressions;
using DG.Tweening;
using UnityEngine;
using TMPro;

public class CreditsScroller : MonoBehaviour {
    [SerializeField] private TextMeshProUGUI creditsDisplay;
    [SerializeField] private float delay = 1.0f;

    private RectTransform rt;
    private Sequence sequence;

    private void Awake() {
        if(creditsDisplay) {
            rt = creditsDisplay.gameObject.GetComponent<RectTransform>();
            TextAsset asset = AssetFinder.Credits;
            // Splits on CRLF, LF or CR so each line ending style counts once; a trailing line
            // break adds one empty element and so one extra line of height.
            int numLines = Regex.Split(asset.text, "\r\n|\n|\r").Length;
            // Height is one font size per line, for example 40 lines at size 30 give a height of
            // 1200.
            rt.sizeDelta = new Vector2(rt.sizeDelta.x, numLines * creditsDisplay.fontSize);
            creditsDisplay.text = asset.text;
        }
    }

    private void OnEnable() {
        if(rt) {
            sequence = DOTween.Sequence().SetId(this);
            sequence.AppendInterval(delay);
            // Moves up by the rect's own height at 40 units per second, so a height of 1200
            // scrolls for 30 seconds.
            sequence.Append(rt.DOAnchorPosY(rt.rect.height, rt.rect.height * 0.025f).SetEase(Ease.Linear)); // move
            sequence.AppendInterval(5f);
            sequence.OnKill(()=>{
                rt.anchoredPosition = new Vector2(0, 0);
            });
        }
    }

    private void OnDisable() {
        if(sequence != null) {
            // Completes before killing, which also runs the OnKill reset of the anchored position.
            DOTween.Kill(this, true);
        }
    }

	void Start () {

	}
}
