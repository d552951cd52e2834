/*
 * Fieldless event; raising it is what opens GameModeUI's mode picker.
 */
namespace GameEvents
{
    public class ChooseGameModeEvent : GameEvent
    {
    }
}
