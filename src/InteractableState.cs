/// <summary>
/// The states an interactable can be in, with None as the default value.
/// </summary>
public enum InteractableState
{
    None,

    Open,

    Closed,

    Locked,

    Unlocked
}
