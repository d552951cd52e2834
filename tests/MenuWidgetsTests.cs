using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GameEvents;
using TMPro;
using UnityEngine;
using Xunit;
using static TestEnvironment;

/// <summary>
/// The widgets of the menus and the character sheet: the character display's refresh, an equipment
/// slot, a stats grid and the menu's tabs, on the new game's squad.
/// </summary>
public class MenuWidgetsTests : IDisposable
{
    public MenuWidgetsTests()
    {
        StartBattleWorld(false);
    }

    public void Dispose()
    {
        EndBattleWorld(new List<Action>());
    }

    // A display turned off while a refresh waits still follows later updates once it is back on.
    [Fact]
    public void ACharacterDisplayTurnedOffDuringARefreshFollowsLaterUpdates()
    {
        Character member = GameState.Team.First();
        CharacterDisplay display = new GameObject("Display").AddComponent<CharacterDisplay>();
        display.SetCharacter(member);
        Host.Frames(1);

        Events.instance.Raise(new CharacterUpdatedEvent { Character = member });
        display.gameObject.SetActive(false);
        Host.Frames(1);
        display.gameObject.SetActive(true);
        member.Name = "Renamed";
        Events.instance.Raise(new CharacterUpdatedEvent { Character = member });
        Host.Frames(20);

        Assert.Equal("Renamed", display.transform.Find("fullName").GetComponent<TextMeshProUGUI>().text);
    }

    // A slot hidden for a character without a weapon shows again for one that has one.
    [Fact]
    public void AnEquipmentSlotHiddenForOneCharacterShowsTheNextOnesWeapon()
    {
        Character armed = GameState.Team.First(c => c.Inventory.Any(i => i.Type == EquipmentType.Weapon && i is IDisplay));
        CharacterEquipmentSlot slot = new GameObject("Weapon").AddComponent<CharacterEquipmentSlot>();
        typeof(CharacterEquipmentSlot).GetField("type", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(slot, EquipmentType.Weapon);
        GameObject frame = slot.transform.Find("parent").gameObject;
        frame.AddComponent<DisplayItemUI>();

        slot.SetCharacter(new Character());
        Assert.False(frame.activeSelf);
        slot.SetCharacter(armed);

        Assert.True(frame.activeSelf);
        Assert.Empty(Host.Exceptions);
    }

    // Stats set to none clear the grid.
    [Fact]
    public void AStatsGridGivenNoStatsIsLeftEmpty()
    {
        StatsGrid grid = new GameObject("Stats").AddComponent<StatsGrid>();
        typeof(ItemGrid).GetField("gridItemPrefab", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(grid, Resources.Load<GameObject>("Prefabs/Stats/StatRow"));
        grid.SetStats((IStats)GameState.Team.First().Weapon);
        Assert.NotEqual(0, grid.parent.childCount);

        grid.SetStats(null);
        Host.Frames(1);

        Assert.Equal(0, grid.parent.childCount);
    }

    // The arena's menu opened with no mission under way has the arena's tabs.
    [Fact]
    public void TheArenasMenuWithNoMissionHasTheArenasTabs()
    {
        Host.SceneBuilder = null;
        UnityEngine.SceneManagement.SceneManager.LoadScene(GameSettings.ArenaScene);
        Host.Frames(1);
        GameState.instance.gameObject.AddComponent<GameManager>();
        GameObject menu = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Scenes/Arena/Menu"));
        Host.Frames(2);

        Events.instance.Raise(new ShowMenuEvent { Screen = MainMenu.Screen.Help });
        Host.Frames(5);

        Transform tabs = menu.transform.Find("MainMenu/Tabs");
        Assert.Equal(new[] { "Mission", "Team", "Help", "Settings", "Gameplay", "Saves", "Enemies" }, tabs.Cast<Transform>().Select(t => t.GetComponentInChildren<TextMeshProUGUI>().text));
        Assert.True(menu.transform.Find("MainMenu/Help").gameObject.activeInHierarchy);
        Events.instance.Raise(new HideMenuEvent());
        Assert.Empty(Host.Exceptions);
    }
}
