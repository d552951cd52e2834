/// <summary>
/// Binds a settable GameAction to whatever implements a hot key.
/// </summary>
public interface IHotKey
{
    GameAction Action { get; set; }
}
