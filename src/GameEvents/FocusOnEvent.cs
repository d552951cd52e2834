/*
 * Event with a Location, a Transform Target and two flags, OverrideManual and VisibleOnly.
 */
using UnityEngine;

namespace GameEvents
{
    public class FocusOnEvent : GameEvent
    {
        public Vector3 Location;
        public bool OverrideManual;
        public Transform Target;
        public bool VisibleOnly;
    }
}
