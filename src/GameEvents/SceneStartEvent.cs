/*
 * Event with no payload; raising the type is the signal.
 */
namespace GameEvents
{
    public class SceneStartEvent : GameEvent
    {
    }
}
