using UnityEngine;

/// <summary>
/// Objective reward type, loaded from Missions/Reward Types/. No code reads its fields yet.
/// </summary>
public class ObjectiveRewardAsset : ScriptableObject
{
}
