using GameEvents;
using UnityEngine;

/// <summary>
/// Button bound to a game action: its hotkey triggers it as a click would, its glyph shows the
/// action, and it follows ShowInteractionEvent.
/// </summary>
public class ActionButton : ButtonUI, IHotKey
{
    [SerializeField]
    protected ShowJoystickGlyph glyph;

    private GameAction action;

    /// <summary>
    /// Set when the button is destroyed, for coroutines that outlive it by a frame.
    /// </summary>
    protected bool isDestroyed;

    public GameAction Action
    {
        get { return action; }
        set
        {
            action = value;
            if (glyph)
            {
                glyph.Action = value;
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnEnable()
    {
        Events.instance.AddListener<ShowInteractionEvent>(onShowInteraction);
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        Events.instance.RemoveListener<ShowInteractionEvent>(onShowInteraction);
        base.OnDisable();
    }

    protected override void Update()
    {
        if (action != null && action.HasValue && ArenaInput.IsActionTriggered(action.Name))
        {
            Trigger();
        }
        base.Update();
    }

    private void OnDestroy()
    {
        isDestroyed = true;
    }

    /// <summary>
    /// Runs the button as if clicked; a disabled or inactive button ignores it.
    /// </summary>
    public void Trigger()
    {
        click();
    }

    protected override void onShowHelp()
    {
        showHelpHover();
    }

    protected virtual void showHelpHover()
    {
    }

    protected virtual void onShowInteraction(ShowInteractionEvent e)
    {
    }
}
