using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Keeps the characters placed in the arena, grouped by team tag, and the enemy pods, and which
/// player character is selected.
/// </summary>
public static class ArenaManager
{
    private static readonly List<Character> characters = new List<Character>();

    private static readonly List<List<Character>> pods = new List<List<Character>>();

    /// <summary>
    /// The player-controlled character taking its turn, or the last one that did.
    /// </summary>
    public static Character CurrentPlayer { get; set; }

    /// <summary>
    /// Places the character in the arena: a copy of the prefab at the position becomes its object,
    /// takes the team tag and receives the character through SetCharacter. A character tagged
    /// Turret is a turret.
    /// </summary>
    public static Character CreateCharacter(Character character, Vector3 position, GameObject prefab, string tag)
    {
        GameObject obj = UnityEngine.Object.Instantiate(prefab, position, Quaternion.identity);
        character.Object = obj;
        character.Tag = tag;
        character.IsTurret = tag == Tags.turret;
        obj.SendMessage("SetCharacter", character, SendMessageOptions.DontRequireReceiver);
        if (!characters.Contains(character))
        {
            characters.Add(character);
        }
        return character;
    }

    /// <summary>
    /// Registers a group of enemies that act together.
    /// </summary>
    public static void AddPod(List<Character> pod)
    {
        pods.Add(pod);
        foreach (Character character in pod)
        {
            if (character != null && !characters.Contains(character))
            {
                characters.Add(character);
            }
        }
    }

    /// <summary>
    /// The pod the character belongs to, or null when it is in none.
    /// </summary>
    public static List<Character> GetPod(Character character)
    {
        return pods.FirstOrDefault(p => p.Contains(character));
    }

    /// <summary>
    /// Forgets the characters and pods of the last arena.
    /// </summary>
    public static void Clear()
    {
        characters.Clear();
        pods.Clear();
        CurrentPlayer = null;
    }

    /// <summary>
    /// The characters carrying the team tag.
    /// </summary>
    public static IEnumerable<Character> GetTeam(string tag)
    {
        return characters.Where(c => c.CompareTag(tag));
    }

    /// <summary>
    /// The characters opposing the team tag: everyone not tagged Player opposes the Player team,
    /// and the Player team opposes everyone else (as Character.EnemyTeamTag has it).
    /// </summary>
    public static IEnumerable<Character> GetEnemies(string tag)
    {
        if (tag == "Player")
        {
            return characters.Where(c => !c.CompareTag("Player"));
        }
        return characters.Where(c => c.CompareTag("Player"));
    }

    /// <summary>
    /// True when a living opponent of the character sees the location.
    /// </summary>
    public static bool CanEnemiesSeeLocation(Vector3 location, Character character)
    {
        return GetEnemies(character.Tag).Any(e => !e.Dead && BoardManager.CanSee(e, location));
    }
}
