/*
 * Event with an attacking Character, an IEntity target and a position.
 */
using UnityEngine;

namespace GameEvents
{
    public class ChooseAttackEvent : GameEvent
    {
        public Character Attacker;
        public IEntity Target;
        public Vector3 TargetLocation;
    }
}
