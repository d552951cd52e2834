/*
 * Checks single character rules and the tutorial spawner by calling them directly, without running
 * turns. Characters come from CharacterAssembly, and shipped asset data a test changes is put back
 * through cleanup, which Dispose hands to EndBattleWorld. Private fields and methods of the
 * spawner and the mission managers are reached by reflection so that tutorial spawning can run on
 * hand-built pods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GameEvents;
using UnityEngine;
using Xunit;
using static TestEnvironment;

/// <summary>
/// The rules a character's turn rests on: the effect chances its gear gives, whether it can attack,
/// which actions it is offered, the cooldown of what it uses, and the enemies a tutorial sets out
/// against it. Characters are made from the shipped data by CharacterAssembly.
/// </summary>
public class CharacterRulesTests : IDisposable
{
    private readonly List<Action> cleanup = new List<Action>();

    public CharacterRulesTests()
    {
        StartBattleWorld(false);
    }

    public void Dispose()
    {
        EndBattleWorld(cleanup);
    }

    [Fact]
    public void TheBodyPartsEffectChancesCountAmongTheCharactersEffects()
    {
        Character character = new CharacterAssembly { Level = 0 }.GetPlayerCharacter();
        // The stats belong to the body equipment's asset, so the shipped effects are saved first
        // and put back by cleanup after the test.
        Stats bodyStats = ((Equipment) character.GetEquipment(EquipmentType.Body)).Asset.Stats;
        StatusEffectStat[] shipped = bodyStats.StatusEffects;
        cleanup.Add(() => bodyStats.StatusEffects = shipped);
        bodyStats.StatusEffects = new[]
        {
            new StatusEffectStat { Effect = CharacterStatus.Effect.Bleeding, DefendChance = 40 },
            new StatusEffectStat { Effect = CharacterStatus.Effect.Poisoned, AttackChance = 25 },
        };

        // The body part's defence of 40 against bleeding must count as the character's own.
        Assert.Equal(40, character.GetEffectDefense(CharacterStatus.Effect.Bleeding));
        Assert.Contains(character.GetAttackEffects(), e => e.Effect == CharacterStatus.Effect.Poisoned && e.AttackChance == 25);
    }

    [Fact]
    public void AnUnarmedCharacterInBattleCanAttack()
    {
        Character character = new CharacterAssembly { Level = 0 }.GetPlayerCharacter();
        character.IsInBattle = true;
        // With the usable slot as its weapon type the character has no weapon.
        character.WeaponType = EquipmentType.Usable;
        Assert.Null(character.Weapon);

        Assert.True(character.CanAttack);
    }

    [Fact]
    public void WithNoCharacterAndNoCurrentPlayerOutsideTheArenaReloadAndPutOutAreNotOffered()
    {
        // No current player and not in the arena scene: with a null character neither Reload nor
        // PutOut may be offered.
        ArenaManager.CurrentPlayer = null;
        Assert.False(GameManager.IsArenaScene);

        foreach (Interaction type in new[] { Interaction.Reload, Interaction.PutOut })
        {
            InteractionAsset interaction = ScriptableObject.CreateInstance<InteractionAsset>();
            interaction.Type = type;
            Assert.False(interaction.IsInteractable(null));
        }
    }

    [Fact]
    public void EachTutorialPodTakesTheNextEnemiesOfTheMission()
    {
        SpawnManager spawner = new GameObject("Spawn Manager").AddComponent<SpawnManager>();
        // The spawner's private enemy prefab is set by reflection to the battle enemy prefab.
        typeof(SpawnManager).GetField("enemyPrefab", BindingFlags.NonPublic | BindingFlags.Instance)
            .SetValue(spawner, Resources.Load<GameObject>("Prefabs/Battle/enemy"));
        TutorialMissionMgr manager = new GameObject("Tutorial").AddComponent<TutorialMissionMgr>();

        string[] ids = { "enemy_raider_gunner", "enemy_raider_scout", "enemy_raider_sniper" };
        Mission mission = new Mission();
        mission.EnemyRoomAssets = ids.Select(id => AssetFinder.AllCharacters.First(a => a.ID == id)).ToList();
        // The mission is a private field declared on MissionManager, so it is looked up on that
        // type.
        typeof(MissionManager).GetField("mission", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, mission);

        FieldInfo podsField = typeof(TutorialMissionMgr).GetField("podSpawnPoints", BindingFlags.NonPublic | BindingFlags.Instance);
        IList pods = (IList) Activator.CreateInstance(podsField.FieldType);
        Type podType = podsField.FieldType.GetGenericArguments()[0];
        // Two pods: the first with 2 spawn points and the second with 1, from 2 - p.
        for (int p = 0; p < 2; p++)
        {
            // The true argument lets Activator use a non-public constructor.
            object pod = Activator.CreateInstance(podType, true);
            podType.GetField("SpawnPoints").SetValue(pod, Enumerable.Range(0, 2 - p)
                .Select(i => new GameObject("Enemy Spawn Point").AddComponent<ArenaSpawnPoint>()).ToList());
            pods.Add(pod);
        }
        podsField.SetValue(manager, pods);

        List<EnemyPodSpawnedEvent> spawned = Record<EnemyPodSpawnedEvent>(cleanup);
        // The private parameterless spawnEnemies overload is invoked directly.
        typeof(TutorialMissionMgr).GetMethod("spawnEnemies", BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null)
            .Invoke(manager, null);

        // The enemies fill the pods in mission order: gunner and scout into the pod of two, sniper
        // into the pod of one.
        Assert.Equal(new[] { 2, 1 }, spawned.Select(e => e.Pod.Count));
        Assert.Equal(ids, spawned.SelectMany(e => e.Pod).Select(c => c.Asset.ID));
    }
}
