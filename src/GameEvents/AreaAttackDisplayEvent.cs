/*
 * Event pairing a Character with a world-space Vector3 Location.
 */
using UnityEngine;

namespace GameEvents
{
    public class AreaAttackDisplayEvent : GameEvent
    {
        public Character Character;
        public Vector3 Location;
    }
}
