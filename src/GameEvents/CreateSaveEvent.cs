/*
 * Event carrying an integer SaveSlot, which is 0 if left unset.
 */
namespace GameEvents
{
    public class CreateSaveEvent : GameEvent
    {
        public int SaveSlot;
    }
}
