using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameEvents;
using UnityEngine;

/// <summary>
/// The state of the game in play: the save data in use and the save slots, what the player is
/// doing now (objective, mission, map area, zone), follow-mode choices, dialog tags and remote
/// settings. One instance lives for the whole run. Each save slot is a file under
/// Application.persistentDataPath, named after GameSettings.GameSaveFile and the slot, holding the
/// slot's SaveData as JSON.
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

    private const int slotCount = 3;

    /// <summary>
    /// The slot the save in play is written to; -1 when no game is in play.
    /// </summary>
    private int saveSlot = -1;

    public static Mission CurrentMission { get; set; }

    public static Objective CurrentObjective { get; set; }

    /// <summary>
    /// The objective just finished, until the base has settled it.
    /// </summary>
    public static Objective CompletedObjective { get; private set; }

    public static MapArea CurrentMapArea { get; set; }

    public static Zone CurrentZone { get; set; }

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

    /// <summary>
    /// Set when a retry of the mission is confirmed, until the game asks for another scene, starts or
    /// loads a game, or quits to the title.
    /// </summary>
    public bool IsRetry { get; set; }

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
        readSettings();

        SaveSlots = new SaveData[slotCount];
        for (int i = 0; i < slotCount; i++)
        {
            SaveSlots[i] = read(i);
        }
    }

    private void OnEnable()
    {
        Events.instance.AddListener<LoadTempSaveEvent>(onLoadTempSave);
        Events.instance.AddListener<SaveStateEvent>(onSaveState);
        Events.instance.AddListener<CreateSaveEvent>(onCreateSave);
        Events.instance.AddListener<DeleteSaveEvent>(onDeleteSave);
        Events.instance.AddListener<SetGameModeEvent>(onSetGameMode);
        Events.instance.AddListener<UpdateCharacterNameEvent>(onUpdateCharacterName);
        Events.instance.AddListener<UpdateDefaultEquipmentEvent>(onUpdateDefaultEquipment);
        Events.instance.AddListener<ReplaceEquipmentEvent>(onReplaceEquipment);
        Events.instance.AddListener<RemoveEquipmentEvent>(onRemoveEquipment);
        Events.instance.AddListener<ObjectiveCompletedEvent>(onObjectiveCompleted);
    }

    private void OnDisable()
    {
        Events.instance.RemoveListener<LoadTempSaveEvent>(onLoadTempSave);
        Events.instance.RemoveListener<SaveStateEvent>(onSaveState);
        Events.instance.RemoveListener<CreateSaveEvent>(onCreateSave);
        Events.instance.RemoveListener<DeleteSaveEvent>(onDeleteSave);
        Events.instance.RemoveListener<SetGameModeEvent>(onSetGameMode);
        Events.instance.RemoveListener<UpdateCharacterNameEvent>(onUpdateCharacterName);
        Events.instance.RemoveListener<UpdateDefaultEquipmentEvent>(onUpdateDefaultEquipment);
        Events.instance.RemoveListener<ReplaceEquipmentEvent>(onReplaceEquipment);
        Events.instance.RemoveListener<RemoveEquipmentEvent>(onRemoveEquipment);
        Events.instance.RemoveListener<ObjectiveCompletedEvent>(onObjectiveCompleted);
    }

    /// <summary>
    /// Starts a new save in the slot, replacing what it held: the tutorial flag, the initial
    /// recruits on the roster, a full pool of mercs for hire, the subs that cost no rent and the
    /// objectives on offer. It is written at once.
    /// </summary>
    public void NewGame(int saveSlot, bool tutorial = true)
    {
        play(new SaveData { DoTutorial = tutorial }, saveSlot);

        BaseInventory inventory = SaveData.Inventory;
        for (int i = 0; i < GameSettings.InitialRecruits; i++)
        {
            inventory.AddTeamMember(new CharacterAssembly { Level = 1, Team = inventory.Team }.GetPlayerCharacter());
        }
        while (inventory.Mercs.Count < GameSettings.CharactersMercs)
        {
            inventory.AddTeamMember(CharacterUtils.GetMerc(1, inventory.Mercs));
        }
        foreach (SubAsset asset in AssetFinder.AllSubs.Where(s => s.CostRent == 0))
        {
            Sub sub = new Sub { Asset = asset };
            sub.Reset();
            inventory.AddSub(sub);
        }
        SaveData.WorldMap.AddObjectives();

        saveGame();
    }

    /// <summary>
    /// Reads the slot from its file and plays it; unsaved progress of the game in play is lost.
    /// </summary>
    public void LoadGame(int saveSlot)
    {
        play(read(saveSlot), saveSlot);
    }

    /// <summary>
    /// Makes the save the one in play in the slot, and takes up the state it holds.
    /// </summary>
    private void play(SaveData save, int slot)
    {
        SaveSlots[slot] = save;
        SaveData = save;
        saveSlot = slot;

        Objectives = save.Objectives;
        CurrentObjective = save.CurrentObjective;
        CurrentMapArea = save.CurrentMapArea;
        CurrentZone = save.CurrentZone;
        GameMode = save.GameMode;
        // The squad's node in its area: an unfinished tactical encounter opens its loadout again.
        CurrentMission = CurrentMapArea != null ? CurrentMapArea.CurrentMission : null;
        CompletedObjective = null;
    }

    /// <summary>
    /// Writes the save in play, with the state held here, to its slot's file.
    /// </summary>
    private void saveGame()
    {
        if (saveSlot < 0)
        {
            return;
        }

        SaveData.Objectives = Objectives;
        SaveData.CurrentObjective = CurrentObjective;
        SaveData.CurrentMapArea = CurrentMapArea;
        SaveData.CurrentZone = CurrentZone;
        SaveData.GameMode = GameMode;

        File.WriteAllText(slotPath(saveSlot), JSON.Serialize(typeof(SaveData), SaveData));
    }

    /// <summary>
    /// The slot's save as last written, or null when the slot has no file.
    /// </summary>
    private static SaveData read(int slot)
    {
        string path = slotPath(slot);
        if (!File.Exists(path))
        {
            return null;
        }
        return (SaveData)JSON.Deserialize(typeof(SaveData), File.ReadAllText(path));
    }

    private static string slotPath(int slot)
    {
        return Path.Combine(Application.persistentDataPath, string.Format("{0}_{1}.json", GameSettings.GameSaveFile, slot));
    }

    /// <summary>
    /// The title screen shows the save in play, or else the first filled slot, without playing it.
    /// </summary>
    private void onLoadTempSave(LoadTempSaveEvent e)
    {
        if (SaveData == null)
        {
            SaveData = SaveSlots.FirstOrDefault(s => s != null);
        }
    }

    private void onSaveState(SaveStateEvent e)
    {
        saveGame();
    }

    /// <summary>
    /// Saves the game in play into an empty slot, which becomes its slot; the slot it came from
    /// keeps what was last written there.
    /// </summary>
    private void onCreateSave(CreateSaveEvent e)
    {
        if (saveSlot >= 0)
        {
            SaveSlots[saveSlot] = read(saveSlot);
        }
        SaveSlots[e.SaveSlot] = SaveData;
        saveSlot = e.SaveSlot;
        saveGame();
    }

    /// <summary>
    /// Empties the slot and removes its file; deleting the save in play leaves no game in play.
    /// </summary>
    private void onDeleteSave(DeleteSaveEvent e)
    {
        if (SaveData == SaveSlots[e.SaveSlot])
        {
            SaveData = null;
            saveSlot = -1;
        }
        SaveSlots[e.SaveSlot] = null;
        File.Delete(slotPath(e.SaveSlot));
    }

    /// <summary>
    /// The chosen game mode is kept in the save in play.
    /// </summary>
    private void onSetGameMode(SetGameModeEvent e)
    {
        GameMode = e.GameMode;
        saveGame();
    }

    #region Character changes

    /// <summary>
    /// A name saved on the customize screen.
    /// </summary>
    private void onUpdateCharacterName(UpdateCharacterNameEvent e)
    {
        e.Character.Name = e.Name;
    }

    /// <summary>
    /// A default item saved on the customize screen takes its slot's place; none clears the slot.
    /// </summary>
    private void onUpdateDefaultEquipment(UpdateDefaultEquipmentEvent e)
    {
        if (e.Equipment != null)
        {
            e.Character.AddDefaultEquipment(e.Equipment);
        }
        else
        {
            e.Character.ClearDefaultEquiment(e.Type);
        }
    }

    /// <summary>
    /// Puts the item on in its slot when the character may use it (Equipment.CanEquip: class for
    /// heavy weapons, ammo fitting the weapon, body type); special ammo that no longer fits is
    /// taken off through RemoveEquipmentEvent.
    /// </summary>
    private void onReplaceEquipment(ReplaceEquipmentEvent e)
    {
        if (e.ToAdd.CanEquip(e.Character))
        {
            e.Character.ReplaceItem(e.ToAdd);
            Events.instance.Raise(new RefreshStatsEvent { Entity = e.Character });
        }
    }

    /// <summary>
    /// Takes the item off; an emptied slot falls back to its default item (CharacterBody).
    /// </summary>
    private void onRemoveEquipment(RemoveEquipmentEvent e)
    {
        if (e.ToRemove != null)
        {
            e.Character.RemoveItem(e.ToRemove);
            Events.instance.Raise(new RefreshStatsEvent { Entity = e.Character });
        }
    }

    #endregion

    #region Objective end

    /// <summary>
    /// An objective ends (completed, aborted or failed): its complete bonus is earned when it was
    /// completed, the base settles it (BaseInventory.ProcessObjective: equipment, losses, mercs,
    /// credits), the tutorial is over, it goes to the previous objectives and leaves its goal area,
    /// the offer is topped up and no objective is under way any more. The game is saved.
    /// </summary>
    private void onObjectiveCompleted(ObjectiveCompletedEvent e)
    {
        Objective objective = e.Objective;
        if (objective == null || BaseInventory == null)
        {
            return;
        }
        objective.ObjectiveStatus = e.Status;
        objective.Active = false;
        if (e.Status == Objective.Status.Completed)
        {
            objective.Inventory.Credits += objective.CompleteBonus;
        }
        BaseInventory.ProcessObjective(objective);
        // The first objective to end finishes the tutorial, so later new games may skip it.
        SaveData.DoTutorial = false;
        SaveData.WorldMap.PreviousObjectives.Add(objective);
        Objectives.Remove(objective);
        if (objective.GoalMapArea != null)
        {
            objective.GoalMapArea.Objective = null;
        }
        if (CurrentObjective == objective)
        {
            CurrentObjective = null;
            CurrentMapArea = null;
            CurrentMission = null;
        }
        SaveData.WorldMap.AddObjectives();
        saveGame();
    }

    #endregion

    #region Dialog tags and settings

    /// <summary>
    /// A dialog tag the dialog branches, lines and options may require (HasTag).
    /// </summary>
    public void AddTag(string tag)
    {
        tags.Add(tag);
    }

    public void RemoveTag(string tag)
    {
        tags.Remove(tag);
    }

    /// <summary>
    /// The remote settings come from the file shipped in Resources (Settings/remote: one
    /// `key: value` a line); nothing is fetched from the network.
    /// </summary>
    private void readSettings()
    {
        TextAsset file = Resources.Load<TextAsset>("Settings/remote");
        if (file == null)
        {
            return;
        }
        Dictionary<string, string> values = Utils.DeserializeResource<Dictionary<string, string>>(file);
        if (values == null)
        {
            return;
        }
        foreach (KeyValuePair<string, string> pair in values)
        {
            settings[pair.Key] = pair.Value;
        }
    }

    #endregion
}
