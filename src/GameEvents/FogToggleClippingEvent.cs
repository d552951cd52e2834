/*
 * Event carrying one FogSystem.IFogClipped object in its Clipped field.
 */
namespace GameEvents
{
    public class FogToggleClippingEvent : GameEvent
    {
        public FogSystem.IFogClipped Clipped;
    }
}
