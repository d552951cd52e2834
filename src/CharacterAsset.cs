/*
 * Design-time data for one character type, read when a character is built: identity, gender,
 * faction, level, stats, equipment lists, audio and effects, and AI strategy settings.
 */
#region using

using UnityEngine;

#endregion

public class CharacterAsset : ScriptableObject {
    [UniqueIdentifier]
    public string ID;
    public string Name;
    /// <summary>
    /// None lets CharacterAssembly use the gender set on the assembly instead.
    /// </summary>
    public CharacterBody.GenderType Gender = CharacterBody.GenderType.None;
    public Character.Faction Faction;
    public VoicePack Voice;
    public int XP;
    /// <summary>
    /// Above zero, this overrides the assembly's level when an enemy is built.
    /// </summary>
    public int Level;
    public int WeaponLevel;
    public Character.ClassType Class;

    public CharacterStats Stats;
    public float Scale;

    /// <summary>
    /// Fallback pool, used per slot when Inventory has nothing of that type for the gender.
    /// </summary>
    public EquipmentAsset[] InventoryRand;
    public EquipmentAsset[] Inventory;

    public AudioClip ActivateClip;
    public AudioClip DeathClip;

    public GameObject HitEffectPrefab;
    public GameObject DeathEffectPrefab;

    public bool NoCover;

    //AI Components
    public AI.Strategy AIPositioning;
    public AI.Strategy AIOffense;
    public AI.Strategy AIDefense;
    public AI.StrategyType AIPriority;
    public AI.StrategyType AIPriority2;
}
