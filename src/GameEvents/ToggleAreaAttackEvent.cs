/*
 * Event with a Character, an IEquipment and a SelectArea flag.
 */
namespace GameEvents
{
    public class ToggleAreaAttackEvent : GameEvent
    {
        public Character Character;
        public IEquipment Equipment;
        public bool SelectArea;
    }
}
