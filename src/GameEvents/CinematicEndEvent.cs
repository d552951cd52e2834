/*
 * Fieldless event; subscribers react to the type alone, nothing more.
 */
namespace GameEvents
{
    public class CinematicEndEvent : GameEvent
    {
    }
}
