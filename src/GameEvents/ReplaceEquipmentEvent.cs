/*
 * Event pairing a Character with the IEquipment held in ToAdd.
 */
namespace GameEvents
{
    public class ReplaceEquipmentEvent : GameEvent
    {
        public Character Character;
        public IEquipment ToAdd;
    }
}
