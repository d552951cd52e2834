/*
 * Event carrying one PromoUI.PromoType value in its PromoType field.
 */
namespace GameEvents
{
    public class ShowPromoModalEvent : GameEvent
    {
        public PromoUI.PromoType PromoType;
    }
}
