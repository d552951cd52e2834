/*
 * Event carrying one string, RoomSetId, as its only payload.
 */
namespace GameEvents
{
    public class TrackRoomsetEvent : GameEvent
    {
        public string RoomSetId;
    }
}
