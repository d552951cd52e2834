/*
 * A spawn location with its spawn asset, an ID and an activation tag.
 */
using UnityEngine;

public interface ISpawnPoint
{
    Vector3 GetSpawnPoint();

    ScriptableObject SpawnAsset { get; }

    string ID { get; }

    string ActivateTag { get; }
}
