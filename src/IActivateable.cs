/*
 * Contract for activatable world objects, exposing position, goal and lock flags, and activation
 * state.
 */
using UnityEngine;


public interface IActivateable
{
    bool IsGoal { get; }
    bool IsLock { get; }
    bool IsActivated { get; }
    bool IsStateChanged { get; }
    bool CanActivate { get; }

    void Activate();

    Vector3 Position { get; }
}
