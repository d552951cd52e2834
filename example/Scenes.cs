using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's scenes as the host builds them (Host.SceneBuilder): each scene's root objects are
/// copies of prefabs in src/Resources (JSON: components with their fields, children, references
/// inside the prefab as "#Child/Path"; see stubs/UnityEngine/Resources.cs). A scene not listed
/// loads empty.
/// </summary>
public static class Scenes
{
    private static readonly Dictionary<string, string[]> roots = new Dictionary<string, string[]>
    {
        // GameManager, with ScreenResolutionManager, InputConsolidated, the EventSystem and the
        // SoundManager beside it; the persistent AchievementsManager and LoadingModal.
        { GameSettings.StartScene, new[] { "Scenes/Start/GameManager", "Scenes/Start/AchievementsManager", "Scenes/Start/LoadingModal", "Scenes/Start/Overlay" } },
        // The title map (TiledMap, AstarPath, player spawn points), TitleManager with its pool and
        // runner, the camera (CameraSize), and the UI: the fading buttons, the tabbed MainMenu
        // (children named after its Screen enum) and the ConfirmModal; the link buttons (Discord,
        // community, bug report).
        { GameSettings.TitleScene, new[] { "Scenes/Title/Map", "Scenes/Title/TitleManager", "Scenes/Title/Main Camera", "Scenes/Title/Canvas", "Scenes/Title/Links" } },
        // The procedural arena: the battle's managers, ProceduralManager (tagged Mission Manager; it
        // lays the rooms of the mission's room set out under itself), SpawnManager and PoolManager;
        // the camera (CameraFollow, CameraSize) and the minimap with its map modal; the battle HUD
        // (alert level, action buttons on their hotkeys, usable skills, turn queue); the follow mode
        // badge, the bug report, menu, help, settings and loot buttons and the menu (its Team screen
        // holds the follow settings); the loot window (ContainerUI) and the merchant; the mission's end
        // (evac/abort/leave, the sub's revive, the summary).
        { GameSettings.ArenaScene, new[] { "Prefabs/Arena/Arena", "Scenes/Arena/Main Camera", "Scenes/Arena/Minimap", "Prefabs/Battle/HUD", "Scenes/Arena/Menu", "Prefabs/Arena/Interactions", "Prefabs/Arena/MissionEnd" } },
        // The home base: the Canvas with ScreenUIManager (login, then the panels of PanelScreenManager:
        // objectives with the zone map and the loadouts, the area map, the merchant, the encounter);
        // the character screens (CharacterScreensManager: inventory, level-up, stats, skills, customize).
        // The base's menu: a Saves button opening the tabbed MainMenu (its Saves tab is the slot
        // grid; Settings shows the game mode), the game mode picker and the confirm modal.
        { GameSettings.BaseScene, new[] { "Scenes/Base/Canvas", "Prefabs/Base/CharacterSheet/CharacterScreens", "Scenes/Base/Menu" } },
        // The convention demo (no menu leads there; LoadSceneEvent "Convention", or the host starts there
        // when asked): a map with the demo's spawn spots and camera route, the battle managers (the pool
        // manager among them) and TurretDemo; its camera; the battle HUD for the squad's turns.
        { GameSettings.ConventionScene, new[] { "Scenes/Convention/Demo", "Scenes/Arena/Main Camera", "Prefabs/Battle/HUD" } },
        // The trailer (no game code loads it: the host starts there when asked, as a trailer build would):
        // the start scene's managers, a map with the trailer's spawn spots and camera route, the battle
        // managers and TrailerIntro; its camera.
        { GameSettings.IntroScene, new[] { "Scenes/Start/GameManager", "Scenes/Intro/Trailer", "Scenes/Arena/Main Camera" } },
        // The prologue (PrologManager: the intro cutscene, then the tutorial) and its camera (CameraSizeCutscene); the tutorial arena (its
        // map, the battle managers, TutorialMissionMgr), its camera, the battle HUD, the dialog
        // window, the arena's menu with the confirm modal, and the mission's end (evac, the summary).
        { GameSettings.PrologScene, new[] { "Scenes/Prolog/Prolog", "Scenes/Prolog/Main Camera" } },
        { GameSettings.TutorialScene, new[] { "Scenes/Arena_Tutorial/Arena", "Scenes/Arena_Tutorial/Main Camera", "Prefabs/Battle/HUD", "Scenes/Arena_Tutorial/Canvas", "Scenes/Arena/Menu", "Prefabs/Arena/MissionEnd" } },
    };

    /// <summary>
    /// A build whose arena is the static map (SubBattleManager: the room, the rewards, the sub at the
    /// set-piece spot, the mission's enemies at the enemy spots) in place of the procedural one; like
    /// the tutorial arena it has no minimap.
    /// </summary>
    public static void UseStaticArena()
    {
        roots[GameSettings.ArenaScene] = new[] { "Scenes/Arena/Static", "Scenes/Arena/Main Camera", "Prefabs/Battle/HUD", "Scenes/Arena/Menu", "Prefabs/Arena/Interactions", "Prefabs/Arena/MissionEnd" };
    }

    public static void Build(string sceneName)
    {
        string[] paths;
        if (!roots.TryGetValue(sceneName, out paths))
        {
            Debug.LogWarningFormat("scene {0} has no objects in the host's table", sceneName);
            return;
        }
        foreach (string path in paths)
        {
            GameObject prefab = Resources.Load<GameObject>(path);
            GameObject root = Object.Instantiate(prefab);
            root.name = prefab.name;
        }
    }
}
