/*
 * Event carrying a Character, a location, a Pathfinding.Path, a float Speed and an OnComplete
 * callback.
 */
using System;
using UnityEngine;

namespace GameEvents
{
    public class DisperseEvent : GameEvent
    {
        public Character Character;
        public Vector3 Location;
        public Action OnComplete;
        public Pathfinding.Path Path;
        public float Speed;
    }
}
