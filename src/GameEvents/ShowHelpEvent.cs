/*
 * Event with Title, Text and Value strings, an Icon Sprite, a GameObject, an IDisplay and an
 * IEquipment.
 */
using UnityEngine;

namespace GameEvents
{
    public class ShowHelpEvent : GameEvent
    {
        public IDisplay DisplayItem;
        public IEquipment Equipment;
        public GameObject GO;
        public Sprite Icon;
        public string Text;
        public string Title;
        public string Value;
    }
}
