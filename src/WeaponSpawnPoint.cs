using UnityEngine;

/// <summary>
/// Marks where a thrown or fired item leaves the character.
/// </summary>
public class WeaponSpawnPoint : MonoBehaviour
{
    /// <summary>
    /// The local position an item starts from when the character faces the given direction: the
    /// point's own local position, on the side the character faces.
    /// </summary>
    public Vector3 GetSpawnLocation(Vector3 facing)
    {
        Vector3 local = transform.localPosition;
        float x = facing.x < 0f ? -Mathf.Abs(local.x) : Mathf.Abs(local.x);
        return new Vector3(x, local.y, local.z);
    }
}
