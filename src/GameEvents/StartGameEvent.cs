/*
 * Event with a SaveSlot number, a Tutorial flag and a GameManager.GameType.
 */
namespace GameEvents
{
    public class StartGameEvent : GameEvent
    {
        public int SaveSlot;
        public bool Tutorial;
        public GameManager.GameType Type;
    }
}
