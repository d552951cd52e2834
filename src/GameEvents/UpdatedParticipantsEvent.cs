/*
 * Event with no fields; subscribers react to the type alone.
 */
namespace GameEvents
{
    public class UpdatedParticipantsEvent : GameEvent
    {
    }
}
