using System;
using System.Collections.Generic;
using System.Linq;
using GameEvents;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestEnvironment;

/// <summary>
/// The battle's target cards and target panel, and the mission's end: the exits beside the menu and
/// the sub's revive of the fallen, through the layouts (the HUD, the arena with the mission end
/// modal).
/// </summary>
public class TargetsReviveTests : IDisposable
{
    public void Dispose()
    {
        EndBattleWorld(new List<Action>());
    }

    // A hit chance that changes while the number of targets stays the same (the gunner takes to
    // defending) recolours its card once the member's move is done.
    [Fact]
    public void ATargetsCardFollowsItsHitChanceAfterAMove()
    {
        StartBattleWorld(true);
        new GameObject("Pool Manager").AddComponent<PoolManager>();
        GameObject hud = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Battle/HUD"));
        Character player = ArenaManager.CreateCharacter(GameState.Team.First(),
            new Vector3(2.5f, 2.5f, 0f), Resources.Load<GameObject>("Prefabs/Battle/player"), Tags.player);
        Character gunner = new CharacterAssembly { Asset = AssetFinder.AllCharacters.First(a => a.ID == "enemy_raider_gunner") }.GetEnemyCharacter();
        ArenaManager.CreateCharacter(gunner, new Vector3(5.5f, 2.5f, 0f), Resources.Load<GameObject>("Prefabs/Battle/enemy"), Tags.enemy);
        ArenaManager.AddPod(new List<Character> { gunner });
        Events.instance.Raise(new StartBattleEvent());
        Events.instance.Raise(new JoinBattleEvent { Pod = new List<Character> { player } });
        RunUntil(() => BattleManager.IsTurn(player) && BattleManager.IsGettingPlayerInput);
        Host.Frames(5);
        Image card = hud.transform.Find("Targets").GetChild(0).Find("Icon").GetComponent<Image>();
        Assert.Equal(GameColors.Yellow, card.color);

        // The gunner takes to defending while the member reloads (a move).
        gunner.IsDefending = true;
        int chance = new HitChance { Attacker = player, Defender = gunner }.ChanceToHit;
        Assert.InRange(chance, 1, 64);
        player.Weapon.AmmoLeft = 0;
        InteractionAsset reload = ScriptableObject.CreateInstance<InteractionAsset>();
        reload.Type = Interaction.Reload;
        reload.ExecuteAction();
        RunUntil(() => player.MovesLeft == 1 && BattleManager.IsGettingPlayerInput, 300);
        Host.Frames(5);

        Assert.Equal(GameColors.Red, card.color);
        Assert.Empty(Host.Exceptions);
    }

    // A panel given an entity that is no character, after a character, shows that entity: the
    // components beside it get the entity, not the character before.
    [Fact]
    public void ATargetPanelGivenAnEntityAfterACharacterPassesOnTheEntity()
    {
        ResetWorld();
        GameObject context = new GameObject("Context");
        TargetContextUI panel = context.AddComponent<TargetContextUI>();
        Received received = context.AddComponent<Received>();
        Character gunner = new CharacterAssembly { Asset = AssetFinder.AllCharacters.First(a => a.ID == "enemy_raider_gunner") }.GetEnemyCharacter();
        NPC merchant = new NPC { Object = new GameObject("Merchant") };

        panel.SetEntity(gunner);
        Assert.Same(gunner, received.Last);
        panel.SetEntity(merchant);
        panel.Show();

        Assert.Same(merchant, received.Last);
        Assert.Empty(Host.Exceptions);
    }

    // Aborting with the menu open closes the menu.
    [Fact]
    public void AnExitTakenWithTheMenuOpenClosesTheMenu()
    {
        loadArena(false);
        Events.instance.Raise(new ShowMenuEvent { Screen = MainMenu.Screen.Mission });
        Host.Frames(5);
        GameObject menu = root<MainMenu>().gameObject;
        Assert.True(GameManager.IsPaused);

        Click(root<BattleSummaryModal>().Find("Exits/Abort").gameObject);
        Host.Frames(5);

        Assert.False(GameManager.IsPaused);
        Assert.False(menu.activeSelf);
        Assert.Equal("Mission Aborted", root<BattleSummaryModal>().Find("Summary/Title").GetComponent<TextMeshProUGUI>().text);
        Assert.Empty(Host.Exceptions);
    }

    // With two revives for two fallen, a revive leaves the choice empty: choose again does nothing
    // until the other is picked, and then brings the other back.
    [Fact]
    public void AfterARevivePickingTheOtherFallenBringsThemBackToo()
    {
        Transform revive = reviveScreen(out List<Character> team);
        Assert.Equal("2", revive.Find("Count").GetComponent<TextMeshProUGUI>().text);
        Click(revive.GetComponentsInChildren<ItemTargetButton>().First().gameObject);
        Click(revive.Find("Choose").gameObject);
        Host.Frames(120);
        Assert.Equal(1, team.Count(c => c.Dead));
        Assert.Equal("1", revive.Find("Count").GetComponent<TextMeshProUGUI>().text);

        Click(revive.Find("Choose").gameObject);
        Host.Frames(120);
        Assert.True(revive.gameObject.activeSelf);
        Assert.Equal(1, team.Count(c => c.Dead));

        Click(revive.GetComponentsInChildren<ItemTargetButton>().Single().gameObject);
        Click(revive.Find("Choose").gameObject);
        Host.Frames(120);
        Assert.Equal(0, team.Count(c => c.Dead));
        Assert.True(root<BattleSummaryModal>().Find("Summary").gameObject.activeSelf);
        Assert.Empty(Host.Exceptions);
    }

    // A pick taken back (no target) leaves choose disabled and its label plain.
    [Fact]
    public void APickTakenBackDisablesChoose()
    {
        Transform revive = reviveScreen(out List<Character> team);
        Click(revive.GetComponentsInChildren<ItemTargetButton>().First().gameObject);
        ButtonUI choose = revive.Find("Choose").GetComponent<ButtonUI>();
        Assert.True(choose.Interactable);

        Events.instance.Raise(new SelectItemTargetEvent { Target = null });

        Assert.False(choose.Interactable);
        Assert.Equal("Choose", choose.GetComponentInChildren<TextMeshProUGUI>().text);
        Assert.Empty(Host.Exceptions);
    }

    // ---- helpers ----

    /// <summary>
    /// Records the last character or entity sent to its object.
    /// </summary>
    private class Received : MonoBehaviour
    {
        public object Last;

        public void SetCharacter(Character character)
        {
            Last = character;
        }

        public void SetEntity(IEntity entity)
        {
            Last = entity;
        }
    }

    /// <summary>
    /// A new game's objective with the medic sub, its mission against the first enemy grouping
    /// played in the procedural arena with the mission end modal and the menu.
    /// </summary>
    private static void loadArena(bool easy)
    {
        ResetWorld();
        Host.SceneBuilder = name =>
        {
            if (name == GameSettings.ArenaScene)
            {
                foreach (string path in new[] { "Prefabs/Arena/Arena", "Prefabs/Arena/Interactions", "Prefabs/Arena/MissionEnd", "Scenes/Arena/Menu" })
                {
                    UnityEngine.Object.Instantiate(Resources.Load<GameObject>(path));
                }
            }
        };
        new GameObject("GameManager").AddComponent<GameManager>();
        new GameObject("GameState").AddComponent<GameState>();
        GameState.instance.NewGame(0, false);
        if (easy)
        {
            Events.instance.Raise(new SetGameModeEvent { GameMode = GameMode.Easy });
        }
        Objective objective = GameState.Objectives.First();
        objective.Inventory.AddTeam(GameState.BaseInventory.Team);
        objective.Inventory.AddSub(new Sub { Asset = AssetFinder.AllSubs.First(s => s.Name == "Medic") });
        objective.Active = true;
        GameState.CurrentObjective = objective;
        EnemyGroupingAsset grouping = AssetFinder.AllEnemyGroupings.First(g => g.Faction != Character.Faction.Turrets);
        StationMission(new Mission { ID = "test", CodeName = "Test Mission" }, grouping, MissionEncounter.Outcome.Eliminate, 7);
        Events.instance.Raise(new LoadSceneEvent { Name = GameSettings.ArenaScene });
        Host.Frames(20);
        Assert.Empty(Host.Exceptions);
    }

    /// <summary>
    /// On Easy, two of the squad fallen, the battle won and evac taken: the revive screen.
    /// </summary>
    private static Transform reviveScreen(out List<Character> team)
    {
        loadArena(true);
        team = GameState.Team.ToList();
        team[1].SetStatValue(PlayerStat.Type.Health, 0);
        team[2].SetStatValue(PlayerStat.Type.Health, 0);
        WinBattle(null);
        Click(root<BattleSummaryModal>().Find("Exits/Evac").gameObject);
        Host.Frames(5);
        Transform revive = root<BattleSummaryModal>().Find("Revive");
        Assert.True(revive.gameObject.activeSelf);
        return revive;
    }

    private static Transform root<T>() where T : Component
    {
        return UnityEngine.Object.FindObjectOfType<T>().transform;
    }
}
