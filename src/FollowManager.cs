/// <summary>
/// Follow mode: outside combat the squad follows its leader. On while follow mode is enabled in
/// the game state.
/// </summary>
public static class FollowManager
{
    public enum State
    {
        Off,
        On,
        Paused
    }

    public static bool IsDisabled { get; private set; }

    public static State CurrentState
    {
        get { return GameState.FollowModeEnabled ? State.On : State.Off; }
    }
}
