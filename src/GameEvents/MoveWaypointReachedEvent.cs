/*
 * Event pairing a Character with a Vector3 Waypoint position value.
 */
using UnityEngine;

namespace GameEvents
{
    public class MoveWaypointReachedEvent : GameEvent
    {
        public Character Character;
        public Vector3 Waypoint;
    }
}
