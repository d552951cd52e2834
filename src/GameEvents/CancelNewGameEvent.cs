/*
 * Fieldless event; subscribers react to the type alone, nothing more.
 */
namespace GameEvents
{
    public class CancelNewGameEvent : GameEvent
    {
    }
}
