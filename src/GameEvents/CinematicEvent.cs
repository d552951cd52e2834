/*
 * Event carrying one Cinematic object in its Cinematic field.
 */
namespace GameEvents
{
    public class CinematicEvent : GameEvent
    {
        public Cinematic Cinematic;
    }
}
