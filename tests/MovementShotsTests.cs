using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using GameEvents;
using OverlayGridSystem;
using Pathfinding;
using UnityEngine;
using Xunit;
using static TestEnvironment;

/// <summary>
/// Walks and shots on the scanned 12x12 grid of the battle tests, outside battle: a squad member's
/// walk along its path, a thrown shell's landing spot, a fan of shot paths; and the fish, the
/// movement overlay and an NPC's start.
/// </summary>
public class MovementShotsTests : IDisposable
{
    private readonly List<Action> cleanup = new List<Action>();

    public MovementShotsTests()
    {
        StartBattleWorld(true);
        AstarPath.active.Scan();
    }

    public void Dispose()
    {
        EndBattleWorld(cleanup);
    }

    private static Character squadMember(Vector3 position)
    {
        return ArenaManager.CreateCharacter(new CharacterAssembly { Level = 0 }.GetPlayerCharacter(), position,
            Resources.Load<GameObject>("Prefabs/Battle/player"), Tags.player);
    }

    // A walk held by a cinematic, let go and held again before the next point goes on from where
    // it stood, through every point of its path.
    [Fact]
    public void AWalkHeldTwiceBetweenTwoPointsGoesOnThroughEveryPoint()
    {
        Character walker = squadMember(new Vector3(1.5f, 1.5f, 0f));
        List<PathCalculatedEvent> paths = Record<PathCalculatedEvent>(cleanup);
        List<MoveWaypointReachedEvent> reached = Record<MoveWaypointReachedEvent>(cleanup);
        Vector3 to = new Vector3(9.5f, 1.5f, 0f);

        Events.instance.Raise(new MoveToLocationEvent { Character = walker, Location = to });
        Assert.True(RunUntil(() => reached.Count >= 4));
        for (int i = 0; i < 2; i++)
        {
            Events.instance.Raise(new CinematicStartEvent());
            Host.Frames(2);
            Events.instance.Raise(new CinematicEndEvent());
            Host.Frames(1);
        }

        Assert.True(RunUntil(() => walker.Position == to));
        Assert.Equal(paths.Single().Path.vectorPath, reached.Select(e => e.Waypoint).Distinct());
        Assert.Empty(Host.Exceptions);
    }

    // The callback of a walk to a spot runs once, though a stun stops the walk on its way.
    [Fact]
    public void AStunnedWalksCallbackRunsOnce()
    {
        Character walker = squadMember(new Vector3(1.5f, 1.5f, 0f));
        int done = 0;

        Events.instance.Raise(new MoveToLocationEvent { Character = walker, Location = new Vector3(9.5f, 1.5f, 0f), OnComplete = () => done++ });
        Assert.True(RunUntil(() => walker.Position.x > 3f));
        walker.ApplyStatusEffect(new CharacterStatus { Asset = AssetFinder.AllStatusEffects.First(a => a.Status == CharacterStatus.Effect.Stunned) });
        Events.instance.Raise(new AddStatusEffectEvent { Character = walker, Effect = CharacterStatus.Effect.Stunned });
        Host.Frames(30);

        Assert.Equal(1, done);
        Assert.Empty(Host.Exceptions);
    }

    // A missed throw with no spot in sight around the target or the thrower lands at the
    // thrower's feet, and the shell goes off.
    [Fact]
    public void AMissedThrowWithNoSpotInSightLandsAtTheThrowersFeet()
    {
        Character thrower = squadMember(new Vector3(2.5f, 2.5f, 0f));
        thrower.Stats.SetStatValue(PlayerStat.Type.HitChance, 0);
        UsableItem grenade = (UsableItem)Utils.CreateEquipmentInstance(AssetFinder.AllEquipment.First(a => a.ID == "grenade-t1"), thrower.Gender);
        thrower.AddDefaultEquipment(grenade);
        grenade.Reset();
        thrower.WeaponType = grenade.Type;
        foreach (Vector3 side in new[] { Vector3.up, Vector3.down, Vector3.left, Vector3.right })
        {
            GameObject wall = new GameObject("Wall") { layer = Layers.WallCollision };
            wall.transform.position = thrower.Position + side * 0.5f;
            wall.transform.localScale = side.x == 0f ? new Vector3(1.2f, 0.1f, 1f) : new Vector3(0.1f, 1.2f, 1f);
            wall.AddComponent<BoxCollider2D>();
        }

        GameObject shell = UIUtils.InstantiatePrefab(grenade.Prefab, null, thrower.Position);
        Projectile projectile = shell.GetComponent<Projectile>();
        projectile.SetEquipment(grenade);
        projectile.SetEntity(thrower);
        projectile.StartCoroutine(projectile.Fire(new Vector3(6.5f, 2.5f, 0f), 0f));

        Assert.True(RunUntil(() => shell == null, 300));
        Assert.Empty(Host.Exceptions);
    }

    // A fan of shot paths fires one path from each of its anchors.
    [Fact]
    public void APathGroupFiresAPathFromEachAnchor()
    {
        GameObject group = UIUtils.InstantiatePrefab(Resources.Load<GameObject>("Prefabs/Battle/Shots/path_group"), null, new Vector3(2.5f, 2.5f, 0f));
        ProjectilePathGroup fan = group.GetComponent<ProjectilePathGroup>();

        fan.StartCoroutine(fan.Fire(new Vector3(6.5f, 2.5f, 0f), 0.2f));
        Host.Frames(60);

        Assert.Equal(group.transform.childCount, group.GetComponentsInChildren<ProjectilePath>().Length);
        Assert.Empty(Host.Exceptions);
    }

    // A fish swims to its point before it rests and sets off again: one move at a time.
    [Fact]
    public void AFishSwimsOneMoveAtATime()
    {
        GameObject fish = new GameObject("Fish");
        fish.AddComponent<SpriteRenderer>();
        fish.AddComponent<FishMovement>().SetBounds(new Bounds(Vector3.zero, new Vector3(20f, 20f, 0f)));

        Host.Frames(600);

        Assert.InRange(DOTween.Kill(fish.transform), 0, 1);
    }

    // Deleting a cell of the movement overlay takes its edge off the neighbour's mask.
    [Fact]
    public void ADeletedOverlayCellLeavesNoEdgeOnItsNeighbour()
    {
        Int3 a = new Int3(0, 0, 0);
        Int3 b = new Int3(1000, 0, 0);
        OverlayGrid grid = new OverlayGrid(pos => new OverlayNode
        {
            Pos = pos,
            NeighborInfos = new[] { new NeighborInfo { Pos = pos == a ? b : a, Edge = pos == a ? NeighborInfo.East : NeighborInfo.West } }
        });
        grid.GetOrCreate(a);
        OverlayNode neighbour = grid.GetOrCreate(b);
        Assert.Equal(NeighborInfo.West, neighbour.Neighbors & NeighborInfo.West);

        grid.Delete(a);

        Assert.Equal(0, neighbour.Neighbors & NeighborInfo.West);
    }

    // An NPC with no asset starts in the title scene without a fault.
    [Fact]
    public void AnNPCWithNoAssetStartsInTheTitleScene()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(GameSettings.TitleScene);
        Host.Frames(1);
        new GameObject("NPC").AddComponent<NPCComponent>();
        Host.Frames(2);

        Assert.True(GameManager.IsTitleScene);
        Assert.Empty(Host.Exceptions);
    }
}
