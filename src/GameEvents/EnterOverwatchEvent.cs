/*
 * Event carrying one Character in the field named Character.
 */
namespace GameEvents
{
    public class EnterOverwatchEvent : GameEvent
    {
        public Character Character;
    }
}
