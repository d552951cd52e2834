/*
 * Event carrying one Character in the field named Character.
 */
namespace GameEvents
{
    public class ChooseReloadEvent : GameEvent
    {
        public Character Character;
    }
}
