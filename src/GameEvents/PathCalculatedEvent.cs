/*
 * Event pairing a Character with a Pathfinding.Path in Path.
 */
namespace GameEvents
{
    public class PathCalculatedEvent : GameEvent
    {
        public Character Character;
        public Pathfinding.Path Path;
    }
}
