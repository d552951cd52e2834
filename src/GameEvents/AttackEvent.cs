/*
 * Event pairing an attacking Character with a Move value.
 */
namespace GameEvents
{
    public class AttackEvent : GameEvent
    {
        public Character Attacker;
        public Move Move;
    }
}
