using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameEvents
{
    /// <summary>
    /// A short camera beat carried by CinematicEvent: the camera focuses on the target locations,
    /// OnFocus runs once it is there, and the beat holds for YieldDelay seconds or until YieldUntil
    /// returns true.
    /// </summary>
    public class Cinematic
    {
        public enum Type
        {
            None,
            Standard
        }

        public Type CinematicType;
        public List<Vector3> TargetLocations;
        public Action OnFocus;
        public float YieldDelay;
        public Func<bool> YieldUntil;
    }
}
