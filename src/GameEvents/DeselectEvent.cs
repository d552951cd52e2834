/*
 * Event carrying the IEntity held in its Deselected field.
 */
namespace GameEvents
{
    public class DeselectEvent : GameEvent
    {
        public IEntity Deselected;
    }
}
