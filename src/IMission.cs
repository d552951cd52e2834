/*
 * Exposes the current Mission with its level bounds, room count, room objects and parent object,
 * plus SetupMission as an enumerator that can run over several frames and a separate
 * StartMonitoring call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public interface IMission
{
    Mission CurrentMission { get; }

    Bounds LevelBounds { get;  }

    Bounds SpawnBounds { get;  }

    int NumberOfRooms { get; }

    Vector3 MapCenter { get; }

    Vector3 MapOrigin { get; }

    IEnumerable<Transform> RoomObjects { get; }

    GameObject LevelParent { get; }

    IEnumerator SetupMission();

    void StartMonitoring();
}
