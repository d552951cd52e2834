/*
 * Event with a Character.ClassType and a Selected flag as payload.
 */
namespace GameEvents
{
    public class SelectClassEvent : GameEvent
    {
        public Character.ClassType Class;
        public bool Selected;
    }
}
