using System;
using System.Collections.Generic;
using GameEvents;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Base of the world-space targets (entities and attack areas): pointer hover and click, the
/// selection circle under the target, its context UI, and the floating messages addressed to it.
/// ShowMessageEvent names its target either as Receiver (an entity) or as ReceivingObj (a
/// GameObject); messages for this target are shown one at a time, in the order raised.
/// </summary>
public class SelectionUI : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    protected GameObject selectionCircle;

    /// <summary>
    /// Parent of the UI created for this target (state label, messages); this transform when
    /// unset.
    /// </summary>
    [SerializeField]
    protected Transform uiParent;

    /// <summary>
    /// Prefab carrying a CharacterMessageUI, instantiated under uiParent for each message.
    /// </summary>
    [SerializeField]
    private GameObject messagePrefab;

    protected IContextUI contextUI;

    protected bool isSelected;
    protected bool isHovering;

    private SpriteRenderer circleRenderer;
    private SelectType circleType;
    private readonly Queue<ShowMessageEvent> messages = new Queue<ShowMessageEvent>();
    private bool isShowingMessage;

    protected virtual void Awake()
    {
        if (uiParent == null)
        {
            uiParent = transform;
        }

        contextUI = GetComponentInChildren<IContextUI>(true);

        if (selectionCircle)
        {
            circleRenderer = selectionCircle.GetComponentInChildren<SpriteRenderer>(true);
            selectionCircle.SetActive(false);
        }
    }

    protected virtual void OnEnable()
    {
        Events.instance.AddListener<ShowMessageEvent>(onShowMessage);
    }

    protected virtual void OnDisable()
    {
        Events.instance.RemoveListener<ShowMessageEvent>(onShowMessage);
        messages.Clear();
        isShowingMessage = false;
    }

    /// <summary>
    /// The circle takes its colour from getColor every frame, since turn and battle state change
    /// it; a circle that is not active shows at half alpha.
    /// </summary>
    protected virtual void LateUpdate()
    {
        if (selectionCircle && selectionCircle.activeSelf && circleRenderer)
        {
            Color color = getColor();
            if (!isSelectionCircleActive())
            {
                color.a *= 0.5f;
            }
            circleRenderer.color = color;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        onClick();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        isHovering = true;
        onStartHover();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isHovering = false;
        onEndHover();
    }

    protected virtual void onClick()
    {
    }

    protected virtual void onStartHover()
    {
    }

    protected virtual void onEndHover()
    {
    }

    protected virtual void select()
    {
        isSelected = true;
    }

    /// <summary>
    /// Deselecting hides the context UI; the selection circle stays as it is.
    /// </summary>
    protected virtual void deselect()
    {
        isSelected = false;
        hide();
    }

    protected void hide()
    {
        if (contextUI != null)
        {
            contextUI.Hide();
        }
    }

    protected void hideAll()
    {
        hide();
        hideSelectionCircle();
    }

    protected virtual void showSelectionCircle(SelectType type)
    {
        circleType = type;
        if (selectionCircle)
        {
            selectionCircle.SetActive(true);
        }
    }

    protected virtual void hideSelectionCircle()
    {
        if (selectionCircle)
        {
            selectionCircle.SetActive(false);
        }
    }

    protected virtual bool isSelectionCircleActive()
    {
        return isSelected;
    }

    protected virtual Color getColor()
    {
        return circleType == SelectType.Attack ? GameColors.Red : Color.white;
    }

    protected virtual bool shouldEnqueueMessage(ShowMessageEvent e)
    {
        return true;
    }

    private bool isReceiver(ShowMessageEvent e)
    {
        // ReceivingObj falls back to the Receiver's object.
        GameObject target = e.ReceivingObj;
        return target != null && (target == gameObject || transform.IsChildOf(target.transform));
    }

    private void onShowMessage(ShowMessageEvent e)
    {
        // CharacterMessageUI shows nothing for an empty message and would never complete it.
        if (string.IsNullOrEmpty(e.Message) || !isReceiver(e) || !shouldEnqueueMessage(e))
        {
            return;
        }

        // Raisers that give no colour or time get the colour of the message type and two
        // seconds.
        if (e.Color.a <= 0f)
        {
            e.Color = getMessageColor(e.MessageType);
        }
        if (e.Time <= 0f)
        {
            e.Time = 2f;
        }

        messages.Enqueue(e);
        if (!isShowingMessage)
        {
            showNextMessage();
        }
    }

    private static Color getMessageColor(ShowMessageEvent.Type type)
    {
        switch (type)
        {
            case ShowMessageEvent.Type.Damage:
                return GameColors.Red;
            case ShowMessageEvent.Type.Heal:
                return GameColors.GreenBright;
            case ShowMessageEvent.Type.Alert:
                return GameColors.Yellow;
            case ShowMessageEvent.Type.Skill:
                return GameColors.BlueBright;
            default:
                return Color.white;
        }
    }

    /// <summary>
    /// The next message starts when the shown one completes, after the raiser's own OnComplete.
    /// </summary>
    private void showNextMessage()
    {
        if (messages.Count == 0 || messagePrefab == null)
        {
            messages.Clear();
            isShowingMessage = false;
            return;
        }

        isShowingMessage = true;
        ShowMessageEvent e = messages.Dequeue();
        Action raiserComplete = e.OnComplete;
        e.OnComplete = () =>
        {
            if (raiserComplete != null)
            {
                raiserComplete();
            }
            if (this && isActiveAndEnabled)
            {
                showNextMessage();
            }
        };

        GameObject message = UIUtils.InstantiatePrefab(messagePrefab, uiParent);
        message.GetComponent<CharacterMessageUI>().ShowMessage(e);
    }
}
