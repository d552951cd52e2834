/*
 * Event carrying one integer Index, which is 0 unless set.
 */
namespace GameEvents
{
    public class UpdateScreenResolutionEvent : GameEvent
    {
        public int Index;
    }
}
