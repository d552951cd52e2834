using UnityEngine;

/// <summary>
/// An object that blocks light and casts a shadow.
/// </summary>
public class ShadowCaster : MonoBehaviour
{
}
