/// <summary>
/// Input action names as string constants, grouped into gameplay, mouse, cinematic, debug and UI
/// actions, so every caller uses one exact spelling of each name.
/// </summary>
public static class GameActions
{
    public const string MoveHorizontal = "Move Horizontal";
    public const string MoveVertical = "Move Vertical";

    public const string PanCamHorizontal = "Pan Cam Horizontal";
    public const string PanCamVertical = "Pan Cam Vertical";

    public const string Confirm = "Confirm";
    public const string TargetNext = "Target Next";
    public const string TargetPrevious = "Target Previous";
    public const string ActionNext = "Action Next";
    public const string ActionPrevious = "Action Previous";
    public const string CharacterPrevious = "Character Previous";
    public const string CharacterNext = "Character Next";

    public const string Cancel = "Cancel";
    public const string SwitchWeapon = "Switch Weapon";
    /// <summary>
    /// The string reverses the field name's word order: "Zoom Cycle", not "Cycle Zoom".
    /// </summary>
    public const string CycleZoom = "Zoom Cycle";
    public const string ZoomScroll = "Zoom Scroll";
    public const string DragCamera = "Drag Camera";
    public const string Select = "Select";
    
    //Mouse
    public const string MouseHorizontal = "Mouse Horizontal";
    public const string MouseVertical = "Mouse Vertical";
    /// <summary>
    /// Unlike the mouse axis names above, the click names have no spaces.
    /// </summary>
    public const string MouseLeftClick = "MouseLeftClick";
    public const string MouseRightClick = "MouseRightClick";
    
    public const string Overwatch = "Overwatch";
    public const string EndTurn = "End Turn";
    public const string DeferTurn = "Defer Turn";
    public const string Defend = "Defend";
    public const string Reload = "Reload";
    public const string OpenMap = "Open Map";
    public const string Advance = "Advance";
    public const string ToggleOutline = "Toggle Outline";
    public const string CenterOnTarget = "Center on Target";
    /// <summary>
    /// Grouped with gameplay actions rather than with the debug entries below.
    /// </summary>
    public const string SwitchOffAI = "Switch Off AI";

    // Cinematics
    public const string AdvanceCinematic = "Advance Cinematic";

    // Debugging
    public const string ToggleDebug = "Toggle Debug";
    public const string DebugHideGlyphs = "Debug Hide Glyphs";
    public const string DebugEnd = "Debug End";
    public const string DebugKill = "Debug Kill";
    public const string DebugKillAll = "Debug Kill All";
    public const string DebugKillAllButOne = "Debug Kill All But One";
    /// <summary>
    /// Listed among the debug actions but has no Debug prefix in its name or value.
    /// </summary>
    public const string OpenFollowUI = "Open Follow UI";
    public const string DebugGetCredits = "Debug Get Credits";
    public const string DebugGetFuel = "Debug Get Fuel";
    public const string DebugUnlockMercs = "Debug Unlock Mercs";
    public const string DebugEndObjective = "Debug End Objective";


    // UI
    public const string OpenHelp = "Open Help";
    public const string OpenMenu = "Open Menu";
    public const string OpenSettings = "Open Settings";

    // Will read inputs from gamepad or personnal keys
    public const string UIHorizontal = "UIHorizontal";  // Remember to update hacked version of RewiredPlayerCustom if that's changed
    public const string UIVertical = "UIVertical";  // Remember to update hacked version of RewiredPlayerCustom if that's changed
    /// <summary>
    /// UI action names are written without spaces, unlike most gameplay and debug names.
    /// </summary>
    public const string UISubmit = "UISubmit";
    public const string UICancel = "UICancel";
    public const string UIShoulderNext = "UIShoulderNext";  // Remember to update hacked version of RewiredPlayerCustom if that's changed
    public const string UIShoulderPrevious = "UIShoulderPrevious";  // Remember to update hacked version of RewiredPlayerCustom if that's changed
    public const string UITriggerNext = "UITriggerNext";
    public const string UITriggerPrevious = "UITriggerPrevious";
    public const string UIDatabase = "UIDatabase";
    public const string UILaunch = "UILaunch";
}
