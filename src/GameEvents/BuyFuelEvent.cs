/*
 * Event carrying two integers, a Credits amount and a Fuel amount.
 */
namespace GameEvents
{
    public class BuyFuelEvent : GameEvent
    {
        public int Credits;
        public int Fuel;
    }
}
