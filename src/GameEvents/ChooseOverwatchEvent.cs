/*
 * Event carrying a single Character in its Character field.
 */
namespace GameEvents
{
    public class ChooseOverwatchEvent : GameEvent
    {
        public Character Character;
    }
}
