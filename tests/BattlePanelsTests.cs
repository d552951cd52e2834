using System;
using System.Collections.Generic;
using System.Linq;
using GameEvents;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestEnvironment;

/// <summary>
/// The battle's panels and buttons through their layouts: the turn cards, the action grid's
/// controller cycling, what is shown over an NPC, the follow form and the path dot's cover.
/// </summary>
public class BattlePanelsTests : IDisposable
{
    public BattlePanelsTests()
    {
        StartBattleWorld(true);
        new GameObject("Pool Manager").AddComponent<PoolManager>();
        GameState.FollowLeader = null;
        GameState.FollowModeEnabled = false;
    }

    public void Dispose()
    {
        GameState.FollowLeader = null;
        GameState.FollowModeEnabled = false;
        EndBattleWorld(new List<Action>());
    }

    /// <summary>
    /// The squad member and a raider gunner in battle, on the member's turn.
    /// </summary>
    private static void membersTurn(Character player)
    {
        ArenaManager.CreateCharacter(player, new Vector3(2.5f, 2.5f, 0f), Resources.Load<GameObject>("Prefabs/Battle/player"), Tags.player);
        Character gunner = new CharacterAssembly { Asset = AssetFinder.AllCharacters.First(a => a.ID == "enemy_raider_gunner") }.GetEnemyCharacter();
        ArenaManager.CreateCharacter(gunner, new Vector3(5.5f, 2.5f, 0f), Resources.Load<GameObject>("Prefabs/Battle/enemy"), Tags.enemy);
        ArenaManager.AddPod(new List<Character> { gunner });
        Events.instance.Raise(new StartBattleEvent());
        Events.instance.Raise(new JoinBattleEvent { Pod = new List<Character> { player } });
        Assert.True(RunUntil(() => BattleManager.IsTurn(player) && BattleManager.IsGettingPlayerInput));
    }

    // A turn card's bar turns red as its character's health falls and back once it heals; when the
    // character dies its card is no longer clickable nor highlighted.
    [Fact]
    public void TurnCardFollowsItsCharactersHealthAndDeath()
    {
        Character member = GameState.Team.First();
        GameObject card = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Battle/queue_card"));
        SliderUI bar = card.GetComponentInChildren<SliderUI>();
        member.SetStatValue(PlayerStat.Type.Health, 1);
        card.SendMessage("SetCharacter", member);
        Assert.Equal(GameColors.ScreenRed, bar.Color);
        member.SetStatValue(PlayerStat.Type.Health, member.HealthMax);
        card.SendMessage("SetCharacter", member);
        Assert.Equal(GameColors.GreenBright, bar.Color);

        CharacterBattleButton button = card.GetComponent<CharacterBattleButton>();
        member.SetStatValue(PlayerStat.Type.Health, 0);
        Events.instance.Raise(new DeathEvent { Character = member });
        Assert.False(button.Interactable);
        Assert.False(button.Selected);
        Assert.Empty(Host.Exceptions);
    }

    // On a controller, Action Next and Action Previous while no action can be taken leave the grid
    // as it is.
    [Fact]
    public void ControllerCyclingWithNoActionAvailableDoesNothing()
    {
        GameObject hud = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Battle/HUD"));
        new GameObject("Input").AddComponent<InputConsolidated>();
        Host.Press(GameActions.UIShoulderNext);
        Host.Frames(1);
        Character player = GameState.Team.First();
        Assert.NotEmpty(player.Usables);
        membersTurn(player);
        Host.Frames(2);
        InteractionsGrid grid = hud.transform.Find("Actions").GetComponent<InteractionsGrid>();
        List<ActionButton> buttons = grid.GetComponentsInChildren<ActionButton>().ToList();
        Assert.NotEmpty(buttons);
        buttons.ForEach(b => b.Interactable = false);

        try
        {
            Assert.True(InputConsolidated.IsControllerInUse);
            Host.Press(GameActions.ActionNext);
            Host.Frames(1);
            Host.Press(GameActions.ActionPrevious);
            Host.Frames(1);
        }
        finally
        {
            Host.Press("Mouse0");
            Host.Frames(1);
        }
        Assert.False(InputConsolidated.IsControllerInUse);
        Assert.True(BattleManager.IsTurn(player));
        Assert.Empty(Host.Exceptions);
    }

    // A click on an NPC other than the merchant on the squad's turn selects it and shows its circle.
    [Fact]
    public void ClickOnAnNpcInBattleShowsItsCircle()
    {
        membersTurn(GameState.Team.First());
        GameObject npc = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Arena/Merchant"), new Vector3(8.5f, 8.5f, 0f), Quaternion.identity);
        npc.tag = "Untagged";
        Host.Frames(2);

        Click(npc);
        Host.Frames(1);
        Assert.True(npc.transform.Find("Circle").gameObject.activeSelf);
        Assert.Empty(Host.Exceptions);
    }

    // The follow form shown for the leader while follow mode is off leaves it off.
    [Fact]
    public void FollowFormForTheLeaderLeavesFollowModeOff()
    {
        Character leader = GameState.Team.First();
        GameState.FollowLeader = leader;
        FollowModeUI form = new GameObject("Team").AddComponent<FollowModeUI>();

        form.SendMessage("SetCharacter", leader);
        Assert.Same(leader, GameState.FollowLeader);
        Assert.False(GameState.FollowModeEnabled);
        Assert.Empty(Host.Exceptions);
    }

    // A path dot over a cell without a cover icon hides the icon of the cover shown before.
    [Fact]
    public void PathDotHidesTheLastCoversIconOverACellWithout()
    {
        PathDotContextUI dot = new GameObject("Dot").AddComponent<PathDotContextUI>();
        Image icon = dot.GetComponentInChildren<Image>(true);
        Sprite sprite = Resources.Load<Sprite>("UI/Cover");
        dot.SetCover(new Cover { Icon = sprite, IconLarge = sprite, Color = GameColors.Green });
        Assert.True(icon.enabled);

        dot.SetCover(new Cover());
        Assert.False(icon.enabled);
    }
}
