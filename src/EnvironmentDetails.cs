using UnityEngine;

/// <summary>
/// A piece of the environment that can be selected and inspected.
/// </summary>
public class EnvironmentDetails : MonoBehaviour
{
}
