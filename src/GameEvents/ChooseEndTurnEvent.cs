/*
 * Event carrying one Character, its only payload, in Character.
 */
namespace GameEvents
{
    public class ChooseEndTurnEvent : GameEvent
    {
        public Character Character;
    }
}
