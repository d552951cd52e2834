using System;

/// <summary>
/// A named input action bound to a hotkey. An action without a name is unbound.
/// </summary>
[Serializable]
public class GameAction
{
    public string Name;

    public bool HasValue
    {
        get { return !string.IsNullOrEmpty(Name); }
    }
}
