/*
 * Event with two nullable ints, Direction and Index; either may stay unset.
 */
namespace GameEvents
{
    public class ChangeCameraZoomEvent : GameEvent
    {
        public int? Direction;
        public int? Index;
    }
}
