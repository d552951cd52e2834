/*
 * Event carrying one Character.Faction value in its Faction field.
 */
namespace GameEvents
{
    public class SelectFactionEvent : GameEvent
    {
        public Character.Faction Faction;
    }
}
