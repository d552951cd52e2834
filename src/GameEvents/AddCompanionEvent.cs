/*
 * Event carrying a single Character in its Character field.
 */
namespace GameEvents
{
    public class AddCompanionEvent : GameEvent
    {
        public Character Character;
    }
}
