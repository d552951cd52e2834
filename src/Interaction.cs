/// <summary>
/// Player interactions, ranging from reload and attack to menus and settings; None is the default
/// value.
/// </summary>
public enum Interaction
{
    None,

    Reload,

    AreaToggle,

    Defend,

    Overwatch,

    Attack,

    Use,

    EndTurn,

    Defer,

    PutOut,

    Evac,

    Loot,

    Menu,

    Help,

    Settings,

    BugReport,

    Destroy,

    Path,

    Critical,

    PathReset,

    Auto,
}
