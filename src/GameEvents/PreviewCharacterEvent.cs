/*
 * Event carrying a single Character in its Character field.
 */
namespace GameEvents
{
    public class PreviewCharacterEvent : GameEvent
    {
        public Character Character;
    }
}
