/*
 * Event carrying a StackTrace string and a Unity GameObject GO.
 */
using UnityEngine;

namespace GameEvents
{
    public class ShowStackTraceEvent : GameEvent
    {
        public GameObject GO;
        public string StackTrace;
    }
}
