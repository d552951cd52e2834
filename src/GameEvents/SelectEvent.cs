/*
 * Event with the selected IEntity, the selecting Character and an IsMouseClick flag.
 */
namespace GameEvents
{
    public class SelectEvent : GameEvent
    {
        public bool IsMouseClick;
        public IEntity Selected;
        public Character Selector;
    }
}
