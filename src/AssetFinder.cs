/*
 * Keeps one static, lazily filled cache for each kind of asset stored under the project's
 * Resources folders. Each property loads its folder with Resources.LoadAll, or a single asset with
 * Resources.Load, the first time it is read, and returns that same array or object on later reads,
 * so every caller shares one instance. Most of the Load coroutines read groups of these properties
 * one per frame so the loading cost is spread across frames, and they log how long this took.
 * Reset drops most caches so the next read loads again. GetEquipment and IsWeaponClassUnlocked
 * filter the cached equipment and class assets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using GameEvents;

/// <summary>
/// All state is static, so a cache lives until Reset clears it and every caller shares it. Unity
/// allows Resources loading only from the main thread, so these getters should be read there.
/// </summary>
public static class AssetFinder
{
    /// <summary>
    /// Null means the folder has not been loaded yet. Resources.LoadAll returns an empty array, not
    /// null, when nothing matches, so an empty result is cached and the folder is not searched
    /// again.
    /// </summary>
    private static TextAsset[] allMissionEncounterScripts;
    public static TextAsset[] AllMissionEncounterScripts
    {
        get
        {
            if (allMissionEncounterScripts == null)
            {
                // LoadAll<T> returns only assets of type T found under this path, relative to any
                // Resources folder in the project.
                allMissionEncounterScripts = Resources.LoadAll<TextAsset>("Encounters/missions");
            }
            // The cached array itself is returned, not a copy, so writing into it changes what
            // every later reader sees until Reset replaces it.
            return allMissionEncounterScripts;
        }
    }

    private static TextAsset[] allCutsceneAssets;
    public static TextAsset[] AllCutsceneAssets
    {
        get
        {
            if (allCutsceneAssets == null)
            {
                allCutsceneAssets = Resources.LoadAll<TextAsset>("Cutscenes/");
            }
            return allCutsceneAssets;
        }
    }

    private static TextAsset[] allObjectiveEncounterScripts;
    public static TextAsset[] AllObjectiveEncounterScripts
    {
        get
        {
            if (allObjectiveEncounterScripts == null)
            {
                allObjectiveEncounterScripts = Resources.LoadAll<TextAsset>("Encounters/objectives");
            }
            return allObjectiveEncounterScripts;
        }
    }

    private static CustomCursorAsset[] allCursors;
    public static CustomCursorAsset[] AllCursors
    {
        get
        {
            if (allCursors == null)
            {
                allCursors = Resources.LoadAll<CustomCursorAsset>("UI/Cursors/");
            }
            return allCursors;
        }
    }

    private static ThemeAsset[] allThemes;
    public static ThemeAsset[] AllThemes
    {
        get
        {
            if (allThemes == null)
            {
                allThemes = Resources.LoadAll<ThemeAsset>("Themes/Assets/");
            }
            return allThemes;
        }
    }

    private static WindowAsset[] allWindows;
    public static WindowAsset[] AllWindows
    {
        get
        {
            if (allWindows == null)
            {
                allWindows = Resources.LoadAll<WindowAsset>("Themes/Windows/");
            }
            return allWindows;
        }
    }

    private static WindowEffectsAsset[] allWindowEffects;
    public static WindowEffectsAsset[] AllWindowEffects
    {
        get
        {
            if (allWindowEffects == null)
            {
                allWindowEffects = Resources.LoadAll<WindowEffectsAsset>("Themes/WindowEffects/");
            }
            return allWindowEffects;
        }
    }

    private static RubbleTypeAsset[] allWindowRubble;
    public static RubbleTypeAsset[] AllWindowRubble
    {
        get
        {
            if (allWindowRubble == null)
            {
                allWindowRubble = Resources.LoadAll<RubbleTypeAsset>("Themes/WindowRubble/");
            }
            return allWindowRubble;
        }
    }

    private static MusicAsset[] allMusic;
    public static MusicAsset[] AllMusic
    {
        get
        {
            if (allMusic == null)
            {
                allMusic = Resources.LoadAll<MusicAsset>("Scenes/Music/");
            }
            return allMusic;
        }
    }

    private static StatEffectAsset[] allStatEffects;
    public static StatEffectAsset[] AllStatEffects
    {
        get
        {
            if (allStatEffects == null)
            {
                allStatEffects = Resources.LoadAll<StatEffectAsset>("LevelUp/Stat Effects/");
            }
            return allStatEffects;
        }
    }

    private static FacilityAsset[] allFacilities;
    public static FacilityAsset[] AllFacilities
    {
        get
        {
            if (allFacilities == null)
            {
                allFacilities = Resources.LoadAll<FacilityAsset>("Themes/Facilities/");
            }
            return allFacilities;
        }
    }

    private static AlertLevelAsset[] allAlertLevels;
    public static AlertLevelAsset[] AllAlertLevels
    {
        get
        {
            if (allAlertLevels == null)
            {
                allAlertLevels = Resources.LoadAll<AlertLevelAsset>("Missions/Alert Levels/");
            }
            return allAlertLevels;
        }
    }

    private static SubAsset[] allSubs;
    public static SubAsset[] AllSubs
    {
        get
        {
            if (allSubs == null)
            {
                allSubs = Resources.LoadAll<SubAsset>("Missions/Subs/");
            }
            return allSubs;
        }
    }

    private static LootDropAsset[] allLootDrops;
    public static LootDropAsset[] AllLootDrops
    {
        get
        {
            if (allLootDrops == null)
            {
                allLootDrops = Resources.LoadAll<LootDropAsset>("Environment/Loot/");
            }
            return allLootDrops;
        }
    }

    private static CharacterAsset[] allCharacters;
    public static CharacterAsset[] AllCharacters
    {
        get
        {
            if (allCharacters == null)
            {
                allCharacters = Resources.LoadAll<CharacterAsset>("Characters/Assets/");
            }
            return allCharacters;
        }
    }

    private static NPCAsset[] allNPCs;
    public static NPCAsset[] AllNPCs
    {
        get
        {
            if (allNPCs == null)
            {
                allNPCs = Resources.LoadAll<NPCAsset>("Characters/NPC/");
            }
            return allNPCs;
        }
    }

    /// <summary>
    /// Same asset type as AllCharacters but loaded from a separate folder, so the two caches hold
    /// different assets and are filled independently.
    /// </summary>
    private static CharacterAsset[] allCompanions;
    public static CharacterAsset[] AllCompanions
    {
        get
        {
            if (allCompanions == null)
            {
                allCompanions = Resources.LoadAll<CharacterAsset>("Characters/Companions/");
            }
            return allCompanions;
        }
    }

    private static CharacterLevelUpsAsset[] allCharacterLevelUps;
    public static CharacterLevelUpsAsset[] AllCharacterLevelUps
    {
        get
        {
            if (allCharacterLevelUps == null)
            {
                allCharacterLevelUps = Resources.LoadAll<CharacterLevelUpsAsset>("Characters/LevelUps/");
            }
            return allCharacterLevelUps;
        }
    }

    private static VoicePack[] allVoices;
    public static VoicePack[] AllVoices
    {
        get
        {
            if (allVoices == null)
            {
                allVoices = Resources.LoadAll<VoicePack>("Characters/Voices/");
            }
            return allVoices;
        }
    }

    private static FactionAsset[] allFactions;
    public static FactionAsset[] AllFactions
    {
        get
        {
            if (allFactions == null)
            {
                allFactions = Resources.LoadAll<FactionAsset>("Characters/Factions");
            }
            return allFactions;
        }
    }

    private static EnemyGroupingAsset[] allEnemyGroupings;
    public static EnemyGroupingAsset[] AllEnemyGroupings
    {
        get
        {
            if (allEnemyGroupings == null)
            {
                allEnemyGroupings = Resources.LoadAll<EnemyGroupingAsset>("Characters/Enemies");
            }
            return allEnemyGroupings;
        }
    }

    private static CharacterStatusAsset[] allStatusEffects;
    public static CharacterStatusAsset[] AllStatusEffects
    {
        get
        {
            if (allStatusEffects == null)
            {
                allStatusEffects = Resources.LoadAll<CharacterStatusAsset>("Characters/Status/");
            }
            return allStatusEffects;
        }
    }

    private static EquipmentAsset[] allEquipment;
    /// <summary>
    /// GetEquipment filters this array. After a Reset, the next read builds a new array, and arrays
    /// already handed out keep their old contents.
    /// </summary>
    public static EquipmentAsset[] AllEquipment
    {
        get
        {
            if (allEquipment == null)
            {
                allEquipment = Resources.LoadAll<EquipmentAsset>("Equipment/");
            }
            return allEquipment;
        }
    }

    private static TierCompareAsset[] allTierCompareAssets;
    public static TierCompareAsset[] AllTierCompareAssets
    {
        get
        {
            if (allTierCompareAssets == null)
            {
                allTierCompareAssets = Resources.LoadAll<TierCompareAsset>("UI/Comparisons/");
            }
            return allTierCompareAssets;
        }
    }

    private static EnvironmentAsset[] allEnvironment;
    public static EnvironmentAsset[] AllEnvironment
    {
        get
        {
            if (allEnvironment == null)
            {
                // The list exists only to join two loads. Clutter assets come first in the merged
                // array, followed by Cover, and the ToArray copy becomes the cache.
                List<EnvironmentAsset> listEnvironment = new List<EnvironmentAsset>();
                listEnvironment.AddRange(Resources.LoadAll<EnvironmentAsset>("Environment/Clutter/"));
                listEnvironment.AddRange(Resources.LoadAll<EnvironmentAsset>("Environment/Cover/"));
                allEnvironment = listEnvironment.ToArray();
            }
            return allEnvironment;
        }
    }

    private static InteractionAsset[] allInteractions;
    public static InteractionAsset[] AllInteractions
    {
        get
        {
            if (allInteractions == null)
            {
                allInteractions = Resources.LoadAll<InteractionAsset>("Interactions/");
            }
            return allInteractions;
        }
    }

    private static SkillAsset[] allSkills;
    public static SkillAsset[] AllSkills
    {
        get
        {
            if (allSkills == null)
            {
                allSkills = Resources.LoadAll<SkillAsset>("LevelUp/Skills/");
            }
            return allSkills;
        }
    }

    private static RoomSetAsset[] allRoomSets;
    public static RoomSetAsset[] AllRoomSets
    {
        get
        {
            if (allRoomSets == null)
            {
                allRoomSets = Resources.LoadAll<RoomSetAsset>("Themes/RoomSets");
            }
            return allRoomSets;
        }
    }

    private static RoomAsset[] allRooms;
    public static RoomAsset[] AllRooms
    {
        get
        {
            if (allRooms == null)
            {
                allRooms = Resources.LoadAll<RoomAsset>("Themes/Rooms");
            }
            return allRooms;
        }
    }

    private static RoomElementsAsset[] allElementsSets;
    public static RoomElementsAsset[] AllElementsSets
    {
        get
        {
            if (allElementsSets == null)
            {
                allElementsSets = Resources.LoadAll<RoomElementsAsset>("Environment/Elements");
            }
            return allElementsSets;
        }
    }

    /// <summary>
    /// Unlike the other caches, this is a List typed to the ISceneData interface. Callers can add
    /// scenes to it, and those additions stay for the session because Reset does not clear this
    /// field.
    /// </summary>
    private static List<ISceneData> allGameScenes;
    public static List<ISceneData> AllGameScenes
    {
        get
        {
            if (allGameScenes == null)
            {
                // SceneData assets are cast to the interface before they are added. Only the
                // Scenes/Static folder is read here.
                allGameScenes = new List<ISceneData>();

                // Static Scenes like Base
                allGameScenes.AddRange(Resources.LoadAll<SceneData>("Scenes/Static").Cast<ISceneData>());
            }
            return allGameScenes;
        }
    }

    private static MissionAsset[] allMissions;
    public static MissionAsset[] AllMissions
    {
        get
        {
            if (allMissions == null)
            {
                allMissions = Resources.LoadAll<MissionAsset>("Missions/MissionAssets");
            }
            return allMissions;
        }
    }

    private static DifficultyAsset[] allDifficulties;
    public static DifficultyAsset[] AllDifficulties
    {
        get
        {
            if (allDifficulties == null)
            {
                allDifficulties = Resources.LoadAll<DifficultyAsset>("Missions/Difficulty");
            }
            return allDifficulties;
        }
    }

    private static ObjectiveAsset[] allObjectives;
    public static ObjectiveAsset[] AllObjectives
    {
        get
        {
            if (allObjectives == null)
            {
                allObjectives = Resources.LoadAll<ObjectiveAsset>("Missions/Objectives/");
            }
            return allObjectives;
        }
    }

    private static ObjectiveRewardAsset[] allObjectiveRewards;
    public static ObjectiveRewardAsset[] AllObjectiveRewards
    {
        get
        {
            if (allObjectiveRewards == null)
            {
                allObjectiveRewards = Resources.LoadAll<ObjectiveRewardAsset>("Missions/Reward Types/");
            }
            return allObjectiveRewards;
        }
    }

    private static QuestItemAsset[] allQuestItems;
    public static QuestItemAsset[] AllQuestItems
    {
        get
        {
            if (allQuestItems == null)
            {
                allQuestItems = Resources.LoadAll<QuestItemAsset>("Missions/Quest Items/");
            }
            return allQuestItems;
        }
    }

    private static ScenarioAsset[] allScenarios;
    public static ScenarioAsset[] AllScenarios
    {
        get
        {
            if (allScenarios == null)
            {
                allScenarios = Resources.LoadAll<ScenarioAsset>("Missions/Scenarios/");
            }
            return allScenarios;
        }
    }

    private static ZoneAsset[] allZones;
    public static ZoneAsset[] AllZones
    {
        get
        {
            if (allZones == null)
            {
                allZones = Resources.LoadAll<ZoneAsset>("Missions/Zones");
            }
            return allZones;
        }
    }

    private static MapAreaTypeAsset[] allMapAreaTypes;
    public static MapAreaTypeAsset[] AllMapAreaTypes
    {
        get
        {
            if (allMapAreaTypes == null)
            {
                allMapAreaTypes = Resources.LoadAll<MapAreaTypeAsset>("Missions/MapAreaTypes");
            }
            return allMapAreaTypes;
        }
    }

    private static MissionTypeAsset[] allMissionTypes;
    public static MissionTypeAsset[] AllMissionTypes
    {
        get
        {
            if (allMissionTypes == null)
            {
                allMissionTypes = Resources.LoadAll<MissionTypeAsset>("Missions/MissionTypes");
            }
            return allMissionTypes;
        }
    }

    private static CharacterClass[] allCharacterClasses;
    /// <summary>
    /// IsWeaponClassUnlocked falls back on these class assets when no GameState exists.
    /// </summary>
    public static CharacterClass[] AllCharacterClasses
    {
        get
        {
            if (allCharacterClasses == null)
            {
                allCharacterClasses = Resources.LoadAll<CharacterClass>("LevelUp/Classes/");
            }
            return allCharacterClasses;
        }
    }

    private static WeaponClass[] allWeaponClasses;
    public static WeaponClass[] AllWeaponClasses
    {
        get
        {
            if (allWeaponClasses == null)
            {
                allWeaponClasses = Resources.LoadAll<WeaponClass>("LevelUp/WeaponClasses/");
            }
            return allWeaponClasses;
        }
    }

    private static PlayerStat[] allStats;
    public static PlayerStat[] AllStats
    {
        get
        {
            if (allStats == null)
            {
                allStats = Resources.LoadAll<PlayerStat>("LevelUp/Stats/");
            }
            return allStats;
        }
    }

    private static CoverIndicatorAsset[] allCoverIndicators;
    public static CoverIndicatorAsset[] AllCoverIndicators
    {
        get
        {
            if (allCoverIndicators == null)
            {
                allCoverIndicators = Resources.LoadAll<CoverIndicatorAsset>("UI/Cover/");
            }
            return allCoverIndicators;
        }
    }

    private static AmmoHelpAsset[] allAmmoHelp;
    public static AmmoHelpAsset[] AllAmmoHelp
    {
        get
        {
            if (allAmmoHelp == null)
            {
                allAmmoHelp = Resources.LoadAll<AmmoHelpAsset>("LevelUp/Ammo/");
            }
            return allAmmoHelp;
        }
    }

    /// <summary>
    /// The query is deferred. AllEquipment is read when this method is called, but the filters, the
    /// unlock checks and the enumeration of current run only when the result is enumerated, and
    /// they run again on every enumeration. current must not be null, because Except throws for a
    /// null sequence.
    /// </summary>
    public static IEnumerable<EquipmentAsset> GetEquipment(int tier, IEnumerable<EquipmentAsset> current, EquipmentType type, bool tierOnly)
    {
        // Tier 0 is always excluded. With tierOnly false, tier 2 allows tiers 1 and 2; with true,
        // only tier 2. EquipmentType.None means any type. The unlock check applies only when
        // asking for weapons, so a None query can return weapons of locked classes. Except drops
        // items in current and also removes duplicates.
        return AllEquipment.Where(e => e.Tier > 0 && (tierOnly ? e.Tier == tier : e.Tier <= tier)).Where(e => !e.DropOnly)
            .Where(e => type == EquipmentType.None || e.Type == type).Where(e => type != EquipmentType.Weapon || IsWeaponClassUnlocked(e.Class)).Except(current);
    }

    /// <summary>
    /// Reports whether a weapon class is available. GetEquipment calls it for each weapon candidate
    /// when the query asks for weapons.
    /// </summary>
    public static bool IsWeaponClassUnlocked(Weapon.ClassType klass)
    {
        // Without a GameState, for example before a save is loaded, the unlocked set is every
        // weapon of the character classes that are not None and not locked.
        if (GameState.instance == null)
        {
            // Example: with class A (weapons X, Y) unlocked and class B (weapon Z) locked, X and Y
            // return true and Z returns false.
            return AllCharacterClasses.Where(x => x.Class != Character.ClassType.None && !x.Locked).SelectMany(c => c.Weapons).Contains(klass);
        }
        else
        {
            // Once a GameState exists, the answer comes only from its GetAvailableWeaponClasses,
            // and the Locked flags on class assets are not consulted.
            return GameState.instance.GetAvailableWeaponClasses().Contains(klass);
        }
    }
    #region Tutorials

    private static TextAsset[] allTutorials;
    public static TextAsset[] AllTutorials
    {
        get
        {
            if (allTutorials == null)
            {
                allTutorials = Resources.LoadAll<TextAsset>("Tutorials/");
            }
            return allTutorials;
        }
    }

    private static TextAsset[] allBarks;
    public static TextAsset[] AllBarks
    {
        get
        {
            if (allBarks == null)
            {
                allBarks = Resources.LoadAll<TextAsset>("Characters/Barks/");
            }
            return allBarks;
        }
    }

    private static TextAsset[] allRandomNames;
    public static TextAsset[] AllRandomNames
    {
        get
        {
            if (allRandomNames == null)
            {
                allRandomNames = Resources.LoadAll<TextAsset>("Names/");
            }
            return allRandomNames;
        }
    }

    #endregion
    #region Controller

    private static SpecialAsset[] allSpecials;
    public static SpecialAsset[] AllSpecials
    {
        get
        {
            if (allSpecials == null)
            {
                allSpecials = Resources.LoadAll<SpecialAsset>("LevelUp/Special/");
            }
            return allSpecials;
        }
    }

    private static JoystickAsset[] allJoysticks;
    public static JoystickAsset[] AllJoysticks
    {
        get
        {
            if (allJoysticks == null)
            {
                allJoysticks = Resources.LoadAll<JoystickAsset>("UI/Controller/Joysticks/");
            }
            return allJoysticks;
        }
    }

    private static JoystickGlyphAsset[] allJoystickGlyphs;
    public static JoystickGlyphAsset[] AllJoystickGlyphs
    {
        get
        {
            if (allJoystickGlyphs == null)
            {
                allJoystickGlyphs = Resources.LoadAll<JoystickGlyphAsset>("UI/Controller/Elements/");
            }
            return allJoystickGlyphs;
        }
    }

    #endregion
    #region Achievements
    private static AchievementAsset[] allAchievements;
    public static AchievementAsset[] AllAchievements
    {
        get
        {
            if (allAchievements == null)
            {
                allAchievements = Resources.LoadAll<AchievementAsset>("UI/Achievements");
            }
            return allAchievements;
        }
    }
    #endregion

    private static GameVersion version;
    public static GameVersion Version
    {
        get
        {
            // Resources.Load returns null when the asset is missing, so a missing asset is looked
            // up again on every read. The Unity == null test also treats a destroyed object as
            // null, which triggers a reload.
            if (version == null)
            {
                version = Resources.Load<GameVersion>("Version");
            }
            return version;
        }
    }

    /// <summary>
    /// Drops every cached array except allGameScenes, so the next read of each property loads from
    /// Resources again. The single-asset caches (Version, sound and prefab effects, credits, intro
    /// lines) are left in place.
    /// </summary>
    public static void Reset()
    {
        allMissionEncounterScripts = null;
        allCutsceneAssets = null;
        allObjectiveEncounterScripts = null;
        allCursors = null;
        allThemes = null;
        allWindows = null;
        allWindowEffects = null;
        allWindowRubble = null;
        allMusic = null;
        allStatEffects = null;
        allFacilities = null;
        allAlertLevels = null;
        allSubs = null;
        allLootDrops = null;
        allCharacters = null;
        allCompanions = null;
        allNPCs = null;
        allCharacterLevelUps = null;
        allVoices = null;
        allFactions = null;
        allEnemyGroupings = null;
        allStatusEffects = null;
        allEquipment = null;
        allTierCompareAssets = null;
        allEnvironment = null;
        allInteractions = null;
        allSkills = null;
        allRoomSets = null;
        allRooms = null;
        allElementsSets = null;
        allMissions = null;
        allDifficulties = null;
        allObjectives = null;
        allObjectiveRewards = null;
        allQuestItems = null;
        allScenarios = null;
        allZones = null;
        allMapAreaTypes = null;
        allMissionTypes = null;
        allCharacterClasses = null;
        allWeaponClasses = null;
        allStats = null;
        allCoverIndicators = null;
        allAmmoHelp = null;
        allTutorials = null;
        allBarks = null;
        allRandomNames = null;
        allSpecials = null;
        allJoysticks = null;
        allJoystickGlyphs = null;
        allAchievements = null;
        // Declared at the end of the class but cleared together with the other arrays.
        allCharacterNavigation = null;
        
    }

    /// <summary>
    /// Waits one frame, fills the scene list, then waits one more frame. The local variable only
    /// forces the getter to run.
    /// </summary>
    public static IEnumerator LoadScenes()
    {
        yield return null;
        
        List<ISceneData> gameScenes = AllGameScenes;
        yield return null;
    }

    /// <summary>
    /// Warms the caches the title screen reads, one cache per frame in the order listed. When it
    /// runs as a coroutine, each yield return null resumes on the next frame.
    /// </summary>
    public static IEnumerator LoadTitleAssets()
    {
        Stopwatch watch = new Stopwatch();
        watch.Start();

        // Reading the property fills its cache if it is empty. Caches that are already filled
        // return immediately, so a repeated call costs little.
        ZoneAsset[] zoneAssets = AllZones;
        yield return null;

        EquipmentAsset[] equipment = AllEquipment;
        yield return null;

        
        VoicePack[] voices = AllVoices;
        yield return null;

        CharacterAsset[] chars = AllCharacters;
        yield return null;

        SkillAsset[] skills = AllSkills;
        yield return null;

        SubAsset[] subAssets = AllSubs;
        yield return null;

        RubbleTypeAsset[] rubbleAssets = AllWindowRubble;
        yield return null;

        WindowEffectsAsset[] windowEffectAssets = AllWindowEffects;
        yield return null;

        
        ObjectiveAsset[] objectiveAssets = AllObjectives;
        yield return null;

        CharacterClass[] classes = AllCharacterClasses;
        // The stopwatch measures wall time from its start to here, including the frames spent
        // waiting at each yield, not only the time spent loading.
        watch.Stop();
        UnityEngine.Debug.LogFormat("LoadingBM AssetFinder LoadTitleAssets in {0} ms", watch.ElapsedMilliseconds);
    }

    /// <summary>
    /// Follows the same pattern as LoadTitleAssets for the caches the base scene uses. Caches
    /// already filled by an earlier load return at once.
    /// </summary>
    public static IEnumerator LoadBaseAssets()
    {
        Stopwatch watch = new Stopwatch();
        watch.Start();
        var mapAreaTypes = AllMapAreaTypes;
        yield return null;


        FacilityAsset[] facilities = AllFacilities;
        yield return null;

        WeaponClass[] weaponClasses = AllWeaponClasses;
        yield return null;

        PlayerStat[] statAssets = AllStats;
        yield return null;

        StatEffectAsset[] statEffectAssets = AllStatEffects;
        yield return null;

        AmmoHelpAsset[] ammoHelpAssets = AllAmmoHelp;
        yield return null;

        TierCompareAsset[] tierAssets = AllTierCompareAssets;
        yield return null;

        CharacterStatusAsset[] statusAssets = AllStatusEffects;
        yield return null;

        ObjectiveRewardAsset[] objectiveRewardAssets = AllObjectiveRewards;
        yield return null;

        FactionAsset[] factions = AllFactions;
        yield return null;


        CharacterLevelUpsAsset[] ups = AllCharacterLevelUps;
        yield return null;

        QuestItemAsset[] questItems = AllQuestItems;
        yield return null;

        

        // There is no yield after this last load, so the missions load, the timing and the log all
        // happen in the final frame.
        MissionAsset[] missions = AllMissions;
        watch.Stop();
        UnityEngine.Debug.LogFormat("LoadingBM AssetFinder LoadBaseAssets in {0} ms", watch.ElapsedMilliseconds);
    }
    
    /// <summary>
    /// Walks through every public property of the class and fills each cache, spending one frame
    /// per property.
    /// </summary>
    public static IEnumerator LoadAllAssets()
    {
        Stopwatch watch = new Stopwatch();
        watch.Start();
        Type klass = typeof(AssetFinder);
        // Called without flags, GetProperties returns the public properties, and all of them here
        // are static, so GetValue(null) runs each getter. A single asset that is missing yields
        // null, which the check below skips.
        foreach (var p in klass.GetProperties())
        {
            var a = p.GetValue(null);
            if (a != null)
                a.ToString();
            // Yields after every property, even one that was already cached, so the total number
            // of frames equals the number of properties.
            yield return null;
        }
        watch.Stop();
        UnityEngine.Debug.LogFormat("LoadingBM AssetFinder LoadAllAssets in {0} ms", watch.ElapsedMilliseconds);
    }

    /// <summary>
    /// Runs three setup calls on other types in a fixed order, leaving one or two empty frames
    /// after each, and raises RepairAchievementsEvent only after all three have run.
    /// </summary>
    public static IEnumerator LoadSerializedAssets()
    {
        Bark.Setup();
        yield return null;
        yield return null;

        TutorialBox.Load();
        yield return null;
        yield return null;

        MissionEncounter.Load();
        yield return null;
        
        // Starts process to repair achievements
        Events.instance.Raise(new RepairAchievementsEvent());
    }

    private static SoundGameEffects gameSoundEffects;
    public static SoundGameEffects GameSoundEffects
    {
        get
        {
            // Loaded by exact asset path rather than by folder. Reset does not clear this field,
            // so once the asset is found it stays cached for the session.
            if (gameSoundEffects == null)
            {
                gameSoundEffects = Resources.Load<SoundGameEffects>("UI/Effects/GameEffects");
            }
            return gameSoundEffects;
        }
    }

    private static SoundEffects uiSoundEffects;
    public static SoundEffects UiSoundEffects
    {
        get
        {
            if (uiSoundEffects == null)
            {
                uiSoundEffects = Resources.Load<SoundEffects>("UI/Effects/UIEffects");
            }
            return uiSoundEffects;
        }
    }

    private static PrefabEffects prefabEffects;
    public static PrefabEffects PrefabEffects
    {
        get
        {
            if (prefabEffects == null)
            {
                prefabEffects = Resources.Load<PrefabEffects>("UI/Effects/PrefabEffects");
            }
            return prefabEffects;
        }
    }

    private static TextAsset credits;
    public static TextAsset Credits
    {
        get
        {
            // Single text assets follow the same null-means-load rule, so a missing file is
            // searched for again on each read.
            if (credits == null)
            {
                credits = Resources.Load<TextAsset>("UI/data/credits");
            }
            return credits;
        }
    }

    private static TextAsset introLines;
    public static TextAsset IntroLines
    {
        get
        {
            if (introLines == null)
            {
                introLines = Resources.Load<TextAsset>("Dialog/IntroLines");
            }
            return introLines;
        }
    }

    private static CharacterNavigationAsset[] allCharacterNavigation;
    public static CharacterNavigationAsset[] AllCharacterNavigation
    {
        get
        {
            if (allCharacterNavigation == null)
            {
                allCharacterNavigation = Resources.LoadAll<CharacterNavigationAsset>("UI/Navigation");
            }
            return allCharacterNavigation;
        }
    }
}
