/*
 * Event pairing a Character with the IEquipment held in ToRemove.
 */
namespace GameEvents
{
    public class RemoveEquipmentEvent : GameEvent
    {
        public Character Character;
        public IEquipment ToRemove;
    }
}
