/*
 * Event pairing an attacking Character with a Vector3 TargetLocation.
 */
using UnityEngine;

namespace GameEvents
{
    public class ReadyAttackEvent : GameEvent
    {
        public Character Attacker;
        public Vector3 TargetLocation;
    }
}
