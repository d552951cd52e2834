/*
 * Plays one floating text message and then destroys its own GameObject. Awake builds a single
 * DOTween sequence that uses this component as its id. displayMessage appends the steps for the
 * chosen animation, then a final callback that runs the completion action and destroys the object.
 * If the object is disabled first, OnDisable kills the sequence and still runs the completion
 * action.
 */
using DG.Tweening;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CharacterMessageUI : MonoBehaviour
{
    private TextMeshProUGUI message;
    private RectTransform rt;
    private Sequence sequence;
    private Action onComplete;

    private void Awake()
    {
        message = GetComponent<TextMeshProUGUI>();
        rt = GetComponent<RectTransform>();

        // The id lets DOTween.Kill(this) in OnDisable stop this sequence.
        sequence = DOTween.Sequence()
            .SetId(this);
    }

    public void ShowMessage(GameEvents.ShowMessageEvent e)
    {
        if (!string.IsNullOrEmpty(e.Message))
        {
            displayMessage(e.Message, e.Color, e.AnimationType, e.Time, e.OnComplete);
        }
    }

    public void OnDisable()
    {        
        DOTween.Kill(this);
        if (onComplete != null)
        {
            onComplete();
        }
    }
    

    private void displayMessage(string msg, Color color, GameEvents.ShowMessageEvent.Animation animation, float time, Action onComplete)
    {
        this.onComplete = onComplete;
        message.text = msg;        
        message.color = color;
        Vector2 pos = rt.anchoredPosition;
        // Rise with time 2 starts 20 units low, rises for 0.5 s, holds for 0.5 s and fades for 1
        // s. The transparent target colour is taken once, from the colour just set.
        if (animation == GameEvents.ShowMessageEvent.Animation.Rise)
        {
            rt.anchoredPosition = pos + new Vector2(0, -20);
            message.fontSize = message.fontSizeMax + 4;
            sequence.Append(rt.DOAnchorPosY(pos.y, time / 4).SetEase(Ease.OutQuad));
            sequence.AppendInterval(time / 4);
            sequence.Append(DOTween.To(() => message.color, x => message.color = x, Utils.GetColorTransparent(message.color), time / 2));
        }
        else if (animation == GameEvents.ShowMessageEvent.Animation.Fade)
        {
            // Fade with time 3 holds for 2.5 s, then fades over the last 0.5 s.
            sequence.AppendInterval(time - .5f);
            sequence.Append(DOTween.To(() => message.color, x => message.color = x, Utils.GetColorTransparent(message.color), 0.5f));
        }
        else
        {
            sequence.AppendInterval(time);
        }
        sequence.AppendCallback(() =>
        {
            if (onComplete != null)
            {
                onComplete();
                onComplete = null;
                // Clearing the field here means the OnDisable that follows Destroy does not invoke
                // the action a second time.
                this.onComplete = null;
            }

            Destroy(gameObject);
        });
    }

}
