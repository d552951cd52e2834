/*
 * Event carrying the integer SaveSlot that listeners act on.
 */
namespace GameEvents
{
    public class DeleteSaveEvent : GameEvent
    {
        public int SaveSlot;
    }
}
