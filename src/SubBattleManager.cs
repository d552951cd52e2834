/*
 * A StaticManager for sub battles. Enemies spawn only at points tagged Enemy Spawn Point, the
 * current objective's sub is placed at the first Setpiece Spawn point, and reward spawning is
 * turned off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using GameEvents;
using DG.Tweening;
using MEC;
using Tiled2Unity;
using Pathfinding;

public class SubBattleManager : StaticManager {

    protected override void spawnEnemies() {

        IEnumerable<ArenaSpawnPoint> points = spawnPoints.Where(s => s.gameObject.CompareTag("Enemy Spawn Point"));
        spawnEnemies(new List<CharacterAsset>(mission.EnemyRoomAssets), points.ToList());
    }

    protected override void spawnSub() {
        IEnumerable<ArenaSpawnPoint> points = spawnPoints.Where(s => s.CompareTag("Setpiece Spawn"));
        // Without a Setpiece Spawn point no sub is placed.
        if (points.Count() > 0) {
            spawner.SpawnElement(GameState.CurrentObjective.Inventory.Sub.SubPrefab, points.First().transform.position);
        }
    }

    // loot was spawned in mission flow
    protected override void spawnRewards() {}
}
