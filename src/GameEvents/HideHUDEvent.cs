/*
 * Event carrying a single bool in its Visible field, false unless set.
 */
namespace GameEvents
{
    public class HideHUDEvent : GameEvent
    {
        public bool Visible;
    }
}
