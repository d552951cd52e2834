using System;
using UnityEngine;

namespace GameEvents
{
    public class MoveToLocationEvent : GameEvent
    {
        public Character Character;
        public Vector3 Location;
        public Action OnComplete;
        public Pathfinding.Path Path;
        // Raisers that give no speed (PlayerInput's follow walk) move at the player's movement speed setting.
        public float Speed = Settings.MovementSpeed;
    }
}
