using UnityEngine;

/// <summary>
/// A point in the arena where players, enemies, loot or set pieces can be placed; its tag says
/// which. Clipped points are preferred when spawning.
/// </summary>
public class ArenaSpawnPoint : MonoBehaviour
{
    public bool IsClipped;

    public Vector3 Center
    {
        get { return transform.position; }
    }
}
