/*
 * Event carrying a Character, an Origin point and a list of Vector3 path points.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameEvents
{
    public class DrawPathEvent : GameEvent
    {
        public Character Character;
        public Vector3 Origin;
        public List<Vector3> Path;
    }
}
