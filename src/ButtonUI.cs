using System;
using GameEvents;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Base of the game's buttons. A pointer click or a submit reaches onClick only while the button is
/// interactable and active; the base onClick runs the OnClick delegate. The button graphic shows
/// DefaultColor, the highlight colour while selected or hovered, or the disabled colour.
/// </summary>
public class ButtonUI : MonoBehaviour, IPointerClickHandler, ISubmitHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
{
    [SerializeField]
    protected GameObject buttonObject;

    [SerializeField]
    private bool interactable = true;

    [SerializeField]
    private Color highlightColor = Color.white;

    /// <summary>
    /// The same grey as GameColors.disabledColor.
    /// </summary>
    [SerializeField]
    private Color disabledColor = new Color(0.6f, 0.6f, 0.6f, 1f);

    /// <summary>
    /// Run by the base onClick; assigned by the screens that own generic buttons.
    /// </summary>
    public Action OnClick;

    protected RectTransform rt;

    private Graphic graphic;
    private bool isScaled;

    public bool Interactable
    {
        get { return interactable; }
        set { interactable = value; }
    }

    public bool Selected { get; set; }

    public bool Hover { get; set; }

    /// <summary>
    /// Draws attention by pulsing the button's scale.
    /// </summary>
    public bool Animated { get; set; }

    /// <summary>
    /// Pulses the alpha of the button's colour.
    /// </summary>
    public bool Pulse { get; set; }

    public bool Visible
    {
        get { return buttonObject.activeSelf; }
        set { buttonObject.SetActive(value); }
    }

    /// <summary>
    /// Colour of the idle, interactable button; starts as the graphic's own colour.
    /// </summary>
    public Color DefaultColor { get; set; }

    /// <summary>
    /// Colour the button shows now, after its state was applied.
    /// </summary>
    public Color CurrentColor { get; private set; }

    protected virtual void Awake()
    {
        if (buttonObject == null)
        {
            buttonObject = gameObject;
        }

        rt = GetComponent<RectTransform>();
        graphic = buttonObject.GetComponent<Graphic>();
        DefaultColor = graphic ? graphic.color : Color.white;
        CurrentColor = DefaultColor;
    }

    protected virtual void OnEnable()
    {
        Hover = false;
        applyState();
    }

    protected virtual void OnDisable()
    {
        Hover = false;
        resetScale();
    }

    protected virtual void Update()
    {
        applyState();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        click();
    }

    public void OnSubmit(BaseEventData eventData)
    {
        click();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        Hover = true;
        onHoverEnter();
        onShowHelp();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Hover = false;
        onHoverExit();
        Events.instance.Raise(new HideHelpEvent());
    }

    /// <summary>
    /// Controller focus highlights the button like a hover and shows its help.
    /// </summary>
    public virtual void OnSelect(BaseEventData eventData)
    {
        Hover = true;
        onShowHelp();
    }

    public virtual void OnDeselect(BaseEventData eventData)
    {
        Hover = false;
        Events.instance.Raise(new HideHelpEvent());
    }

    /// <summary>
    /// Clicks on a disabled or inactive button are dropped.
    /// </summary>
    protected void click()
    {
        if (Interactable && isActiveAndEnabled)
        {
            onClick();
        }
    }

    protected virtual void onClick()
    {
        if (OnClick != null)
        {
            OnClick();
        }
    }

    protected virtual void onHoverEnter()
    {
    }

    protected virtual void onHoverExit()
    {
    }

    protected virtual void onShowHelp()
    {
    }

    private void applyState()
    {
        Color color = DefaultColor;
        if (!Interactable)
        {
            color = disabledColor;
        }
        else if (Selected || Hover)
        {
            color = highlightColor;
        }

        // Both pulses run on the same half-second ping-pong between 0 and 1.
        float wave = Mathf.PingPong(Time.time * 2f, 1f);
        if (Pulse)
        {
            color.a *= 0.5f + 0.5f * wave;
        }

        CurrentColor = color;
        if (graphic)
        {
            graphic.color = color;
        }

        if (Animated && rt)
        {
            rt.localScale = Vector3.one * (1f + 0.1f * wave);
            isScaled = true;
        }
        else
        {
            resetScale();
        }
    }

    /// <summary>
    /// Only a scale this button set is reset, so tweens run by subclasses on rt are left alone.
    /// </summary>
    private void resetScale()
    {
        if (isScaled && rt)
        {
            rt.localScale = Vector3.one;
        }
        isScaled = false;
    }
}
