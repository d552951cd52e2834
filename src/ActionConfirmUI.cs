using TMPro;
using UnityEngine;

/// <summary>
/// Confirmation panel for a chosen action: one button, labelled by the subclass, that runs onClick
/// when pressed or when the action's hotkey is pressed again. While IsOpen is set by another
/// window (the map), the hotkey is ignored.
/// </summary>
public class ActionConfirmUI : MonoBehaviour
{
    public static bool IsOpen;

    [SerializeField]
    protected ButtonUI button;

    [SerializeField]
    protected TextMeshProUGUI buttonLabel;

    [SerializeField]
    private ShowJoystickGlyph glyph;

    public GameAction Action { get; set; }

    /// <summary>
    /// The action button beside this confirm (InteractionsButton), when the confirm is a button of
    /// its own: the confirm is usable while the action is.
    /// </summary>
    private ActionButton actionButton;

    protected virtual void Awake()
    {
        actionButton = GetComponent<ActionButton>();
        if (button)
        {
            button.OnClick = onClick;

            if (buttonLabel == null)
            {
                buttonLabel = button.GetComponentInChildren<TextMeshProUGUI>();
            }
        }
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }

    protected virtual void Update()
    {
        if (actionButton && button && actionButton != button)
        {
            button.Interactable = actionButton.Interactable;
        }
        if (!IsOpen && Action != null && Action.HasValue && button && button.Interactable &&
            ArenaInput.IsActionTriggered(Action.Name))
        {
            onClick();
        }
    }

    protected virtual void onClick()
    {
    }

    /// <summary>
    /// Shows the confirm button with the glyph of the current action.
    /// </summary>
    protected void showDefaultAction()
    {
        if (button)
        {
            button.gameObject.SetActive(true);
        }

        if (glyph)
        {
            glyph.Action = Action;
        }
    }
}
