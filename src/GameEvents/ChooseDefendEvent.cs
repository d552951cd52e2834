/*
 * Event carrying a single Character as its only field.
 */
namespace GameEvents
{
    public class ChooseDefendEvent : GameEvent
    {
        public Character Character;
    }
}
