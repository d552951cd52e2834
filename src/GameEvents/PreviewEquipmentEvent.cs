/*
 * Event with a Character, an IEquipment and an EquipmentType value.
 */
namespace GameEvents
{
    public class PreviewEquipmentEvent : GameEvent
    {
        public Character Character;
        public IEquipment Equipment;
        public EquipmentType Type;
    }
}
