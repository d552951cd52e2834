/*
 * Groups the character assets that make up enemy pods and a boss for one difficulty and faction.
 */
using UnityEngine;

public class EnemyGroupingAsset : ScriptableObject
{
	public Mission.Difficulty Difficulty;

	public Character.Faction Faction;

	public CharacterAsset[] Pod;

	public CharacterAsset[] LargePod;

	public CharacterAsset[] LargePodAlt;

	public CharacterAsset Boss;
}
