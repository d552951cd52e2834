/*
 * Event with a Character, a Vector3 Direction and an IEntity Target.
 */
using UnityEngine;

namespace GameEvents
{
    public class FaceDirectionEvent : GameEvent
    {
        public Character Character;
        public Vector3 Direction;
        public IEntity Target;
    }
}
