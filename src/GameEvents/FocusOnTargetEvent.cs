/*
 * Event carrying a Character in OriginEntity and a Vector3 Target position.
 */
using UnityEngine;

namespace GameEvents
{
    public class FocusOnTargetEvent : GameEvent
    {
        public Character OriginEntity;
        public Vector3 Target;
    }
}
