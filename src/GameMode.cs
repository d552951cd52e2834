/// <summary>
/// Game modes Easy and Normal, with None as the zero value.
/// </summary>
public enum GameMode
{
    None,
    Easy,
    Normal,
}
