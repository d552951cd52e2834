/*
 * When ChooseGameModeEvent arrives, the picker shows itself, adds its panel to InputConsolidated
 * and preselects the button for the current GameState.GameMode. Choosing a mode first closes the
 * picker and only then raises SetGameModeEvent, so by the time listeners run, IsOpen is already
 * false. Every way out, whether a choice, the close button or cancel, goes through close, which
 * hides the modal and removes the panel from the input stack.
 */
using GameEvents;
using UnityEngine;

/// <summary>
/// Game mode picker opened by ChooseGameModeEvent: each button announces its mode with
/// SetGameModeEvent; the close button and the cancel input leave the mode unchanged.
/// </summary>
public class GameModeUI : Modal
{
    /// <summary>
    /// Static, so every GameModeUI instance shares one flag, and it shows whichever instance opened
    /// or closed most recently.
    /// </summary>
    public static bool IsOpen { get; private set; }

    [SerializeField]
    private ButtonUI easyButton;

    [SerializeField]
    private ButtonUI normalButton;

    [SerializeField]
    private ButtonUI closeButton;

    protected override void Awake()
    {
        addToInputStack = true;
        base.Awake();

        // Each button is optional, and a missing one is skipped, so that path simply stays
        // unwired.
        if (easyButton)
        {
            easyButton.OnClick = () => choose(GameMode.Easy);
        }
        if (normalButton)
        {
            normalButton.OnClick = () => choose(GameMode.Normal);
        }
        if (closeButton)
        {
            closeButton.OnClick = close;
        }
        if (panel)
        {
            panel.OnCancelEvent += (UIPanel p) => close();
        }
    }

    protected override void OnEnable()
    {
        // Subscribed on enable and unsubscribed on disable, so a disabled picker ignores
        // ChooseGameModeEvent.
        Events.instance.AddListener<ChooseGameModeEvent>(onChooseGameMode);
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        Events.instance.RemoveListener<ChooseGameModeEvent>(onChooseGameMode);
        base.OnDisable();
    }

    private void onChooseGameMode(ChooseGameModeEvent e)
    {
        modalVisible = true;
        IsOpen = true;

        if (panel)
        {
            InputConsolidated.AddPanel(panel);
            // The current mode's button is selected first.
            ButtonUI current = GameState.GameMode == GameMode.Normal ? normalButton : easyButton;
            // If the chosen button is missing, defaultSelect keeps whatever value it had before.
            if (current)
            {
                panel.defaultSelect = current.gameObject;
            }
            panel.Select();
        }
    }

    private void choose(GameMode mode)
    {
        // close runs before the raise, so the panel is already off the input stack when listeners
        // react.
        close();
        Events.instance.Raise(new SetGameModeEvent { GameMode = mode });
    }

    private void close()
    {
        modalVisible = false;
        IsOpen = false;

        if (panel)
        {
            InputConsolidated.RemovePanel(panel);
        }
    }
}
