using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The state of the game in play: the save data in use and the save slots, what the player is
/// doing now (objective, mission, map area, zone), follow-mode choices, dialog tags and remote
/// settings. One instance lives for the whole run.
/// </summary>
public class GameState : MonoBehaviour
{
    public static GameState instance;

    /// <summary>
    /// The save in play.
    /// </summary>
    public SaveData SaveData;

    /// <summary>
    /// The save slots in order; a null entry is an empty slot.
    /// </summary>
    public SaveData[] SaveSlots = new SaveData[0];

    /// <summary>
    /// Enemies seen during the current mission.
    /// </summary>
    public List<Character> EnemiesSpotted = new List<Character>();

    private readonly HashSet<string> tags = new HashSet<string>();

    private readonly Dictionary<string, string> settings = new Dictionary<string, string>();

    public static Mission CurrentMission { get; private set; }

    public static Objective CurrentObjective { get; private set; }

    /// <summary>
    /// The objective just finished, until the base has settled it.
    /// </summary>
    public static Objective CompletedObjective { get; private set; }

    public static MapArea CurrentMapArea { get; private set; }

    public static Zone CurrentZone { get; private set; }

    /// <summary>
    /// The objectives on offer.
    /// </summary>
    public static List<Objective> Objectives { get; private set; } = new List<Objective>();

    public static GameMode GameMode { get; private set; }

    public static Character FollowLeader { get; set; }

    public static Character FollowTrailer { get; set; }

    public static bool FollowModeEnabled { get; set; }

    public static bool FollowModeOffensive { get; set; }

    /// <summary>
    /// The inventory of the save in play: the roster, mercs for hire, the lost, credits and subs.
    /// </summary>
    public static BaseInventory BaseInventory
    {
        get { return instance != null && instance.SaveData != null ? instance.SaveData.Inventory : null; }
    }

    /// <summary>
    /// The squad in play: the current objective's team, or the roster when there is no objective.
    /// </summary>
    public static List<Character> Team
    {
        get
        {
            if (CurrentObjective != null)
            {
                return CurrentObjective.Inventory.Team;
            }
            return BaseInventory != null ? BaseInventory.Team : null;
        }
    }

    /// <summary>
    /// True when the slot holds save data.
    /// </summary>
    public static bool CanLoad(int slot)
    {
        return instance != null && slot >= 0 && slot < instance.SaveSlots.Length && instance.SaveSlots[slot] != null;
    }

    /// <summary>
    /// The character classes open to play: every real class that is not locked. The character
    /// does not narrow the list.
    /// </summary>
    public static IEnumerable<CharacterClass> GetAvailableClasses(Character character)
    {
        return AssetFinder.AllCharacterClasses.Where(c => c.Class != Character.ClassType.None && !c.Locked);
    }

    public bool IsRetry { get; private set; }

    public bool DoTutorial
    {
        get { return SaveData != null && SaveData.DoTutorial; }
    }

    /// <summary>
    /// The tutorial may be skipped once some save has been through it.
    /// </summary>
    public bool CanSkipTutorial
    {
        get { return SaveSlots.Any(s => s != null && !s.DoTutorial); }
    }

    public int Credits
    {
        get { return BaseInventory.Credits; }
    }

    /// <summary>
    /// The weapon classes of the available character classes.
    /// </summary>
    public IEnumerable<Weapon.ClassType> GetAvailableWeaponClasses()
    {
        return GetAvailableClasses(null).SelectMany(c => c.Weapons);
    }

    public bool HasTag(string tag)
    {
        return tags.Contains(tag);
    }

    /// <summary>
    /// A remote setting by key, or the default when it has not been fetched.
    /// </summary>
    public string GetSetting(string key, string defaultValue)
    {
        string value;
        return settings.TryGetValue(key, out value) ? value : defaultValue;
    }

    private void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }
}
