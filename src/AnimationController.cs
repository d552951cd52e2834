using UnityEngine;

/// <summary>
/// Receives the animator's state changes for the object it sits on.
/// </summary>
public class AnimationController : MonoBehaviour
{
    /// <summary>
    /// The battle carries moves out without waiting on animation states, so an entered state
    /// changes nothing here.
    /// </summary>
    public void EnterStateCallback(int stateHash, float length)
    {
    }
}
