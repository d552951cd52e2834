namespace GameEvents
{
    /// <summary>
    /// Base of every event sent through <see cref="Events"/>.
    /// </summary>
    public class GameEvent
    {
    }
}
