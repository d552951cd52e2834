/*
 * Event carrying one IPurchaseable item in its Purchaseable field.
 */
namespace GameEvents
{
    public class BuyPurchaseableEvent : GameEvent
    {
        public IPurchaseable Purchaseable;
    }
}
