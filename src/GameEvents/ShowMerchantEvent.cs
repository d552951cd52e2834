/*
 * Event carrying one Mission object in its Mission field.
 */
namespace GameEvents
{
    public class ShowMerchantEvent : GameEvent
    {
        public Mission Mission;
    }
}
