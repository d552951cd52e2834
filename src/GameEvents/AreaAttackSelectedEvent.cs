/*
 * Event carrying Unity Bounds for an area plus an IsSelected flag.
 */
using UnityEngine;

namespace GameEvents
{
    public class AreaAttackSelectedEvent : GameEvent
    {
        public Bounds AreaAttackBounds;
        public bool IsSelected;
    }
}
