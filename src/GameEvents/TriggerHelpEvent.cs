/*
 * Event carrying one Unity GameObject in its HoverObject field.
 */
using UnityEngine;

namespace GameEvents
{
    public class TriggerHelpEvent : GameEvent
    {
        public GameObject HoverObject;
    }
}
