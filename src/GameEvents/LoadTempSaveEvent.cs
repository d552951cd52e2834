/*
 * Fieldless event; raising the type is the whole signal.
 */
namespace GameEvents
{
    public class LoadTempSaveEvent : GameEvent
    {
    }
}
