using UnityEngine;

/// <summary>
/// Receives the weapon animator's state changes.
/// </summary>
public class WeaponController : MonoBehaviour
{
    /// <summary>
    /// The battle carries moves out without waiting on animation states, so an entered state
    /// changes nothing here.
    /// </summary>
    public void EnterStateCallback(int stateHash, float length)
    {
    }
}
