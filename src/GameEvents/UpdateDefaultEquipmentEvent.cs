/*
 * Event with a Character, an IEquipment and an EquipmentType value.
 */
namespace GameEvents
{
    public class UpdateDefaultEquipmentEvent : GameEvent
    {
        public Character Character;
        public IEquipment Equipment;
        public EquipmentType Type;
    }
}
