using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A crate, locker or body in the arena holding loot for the squad to collect.
/// </summary>
public class LootContainer : MonoBehaviour
{
    /// <summary>
    /// What a container holds.
    /// </summary>
    public class LootContents
    {
        public List<MissionReward> Rewards = new List<MissionReward>();
    }

    public string Name;

    public LootContents Loot;

    public Vector3 Center
    {
        get { return transform.position; }
    }
}
