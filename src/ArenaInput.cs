using UnityEngine;

/// <summary>
/// Input in the arena, by GameActions name.
/// </summary>
public static class ArenaInput
{
    /// <summary>
    /// True on the frame the action's button goes down, whichever input layer is listening.
    /// </summary>
    public static bool IsActionTriggered(string action)
    {
        return InputConsolidated.IsButtonDown(action, InputConsolidated.InputLayer.Game, false);
    }

    /// <summary>
    /// True on the frame the action's button goes down while the game layer is listening (no
    /// panel open).
    /// </summary>
    public static bool IsGameActionTriggered(string action)
    {
        return InputConsolidated.IsButtonDown(action, InputConsolidated.InputLayer.Game);
    }

    /// <summary>
    /// A click in the arena: the left mouse button, or Confirm on a controller.
    /// </summary>
    public static bool IsClicked()
    {
        return IsGameActionTriggered(clickAction);
    }

    /// <summary>
    /// True while the click's button is held.
    /// </summary>
    public static bool IsClickHeld()
    {
        return Input.GetButton(clickAction);
    }

    /// <summary>
    /// The click's button: the left mouse button, or Confirm on a controller.
    /// </summary>
    private static string clickAction
    {
        get { return InputConsolidated.IsControllerInUse ? GameActions.Confirm : GameActions.MouseLeftClick; }
    }
}
