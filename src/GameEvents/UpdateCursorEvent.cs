/*
 * Event with a CustomCursorAsset and a CustomCursorAsset.CursorType value.
 */
namespace GameEvents
{
    public class UpdateCursorEvent : GameEvent
    {
        public CustomCursorAsset Asset;
        public CustomCursorAsset.CursorType Type;
    }
}
