/*
 * Event carrying one GameMode; GameModeUI raises it with the picked mode.
 */
namespace GameEvents
{
    public class SetGameModeEvent : GameEvent
    {
        public GameMode GameMode;
    }
}
