using UnityEngine;

/// <summary>
/// Objective reward type, loaded from Missions/Reward Types/.
/// </summary>
public class ObjectiveRewardAsset : ScriptableObject
{
}
