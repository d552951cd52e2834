using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Character helpers: generating mercs, random gender and voice, and team checks by tag.
/// </summary>
public static class CharacterUtils
{
    /// <summary>
    /// Generates count level 1 mercs; each pick prefers classes the earlier ones lack.
    /// </summary>
    public static List<Character> GetMercs(int count)
    {
        List<Character> mercs = new List<Character>();
        for (int i = 0; i < count; i++)
        {
            mercs.Add(GetMerc(1, mercs));
        }
        return mercs;
    }

    /// <summary>
    /// Generates one merc of the level, preferring a class no character in mercs has. The merc is
    /// not added to the list.
    /// </summary>
    public static Character GetMerc(int level, List<Character> mercs)
    {
        CharacterAssembly assembly = new CharacterAssembly
        {
            Level = level,
            Team = mercs
        };
        Character merc = assembly.GetPlayerCharacter();
        merc.IsMerc = true;
        return merc;
    }

    /// <summary>
    /// Male or Female, evenly.
    /// </summary>
    public static CharacterBody.GenderType GetRandomGender()
    {
        return Random.Range(0, 2) == 0 ? CharacterBody.GenderType.Male : CharacterBody.GenderType.Female;
    }

    /// <summary>
    /// A random voice pack for the gender; null when none matches.
    /// </summary>
    public static VoicePack GetCharacterVoice(CharacterBody.GenderType gender)
    {
        return Utils.GetRandom(AssetFinder.AllVoices.Where(v => v.Gender == gender));
    }

    /// <summary>
    /// Player characters are player-controlled unless an AI drives them.
    /// </summary>
    public static bool IsPlayerControlled(Character character)
    {
        return character != null && character.CompareTag(Tags.player) && !character.IsAI;
    }

    /// <summary>
    /// Player characters and companions are allies.
    /// </summary>
    public static bool IsAlly(Character character)
    {
        return character.CompareTag(Tags.player) || character.CompareTag(Tags.companion);
    }

    /// <summary>
    /// Whether the asset's weapon is of the class: the fixed inventory's weapons, or the random
    /// inventory's when the fixed one has none, as CharacterAssembly equips them.
    /// </summary>
    public static bool AssetHasWeaponClass(CharacterAsset asset, Weapon.ClassType weaponClass)
    {
        IEnumerable<EquipmentAsset> weapons = asset.Inventory.Where(e => e.Type == EquipmentType.Weapon);
        if (!weapons.Any() && asset.InventoryRand != null)
        {
            weapons = asset.InventoryRand.Where(e => e.Type == EquipmentType.Weapon);
        }
        return weapons.Any(e => e.Class == weaponClass);
    }

    /// <summary>
    /// The equipment types in drawing order, back to front.
    /// </summary>
    public static EquipmentType[] GetCharacterLayerOrder()
    {
        return new[]
        {
            EquipmentType.Floor,
            EquipmentType.Underneath,
            EquipmentType.Body,
            EquipmentType.Feature,
            EquipmentType.Hair,
            EquipmentType.Extra,
            EquipmentType.Armor,
            EquipmentType.Head,
            EquipmentType.Item,
            EquipmentType.Usable,
            EquipmentType.Weapon,
            EquipmentType.Right,
            EquipmentType.Left
        };
    }
}
