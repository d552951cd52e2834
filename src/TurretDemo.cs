/*
 * Runs a turret demo on top of DemoManager. Initial setup builds the room and spawns turrets at
 * the given spawn points. A trailer execute event waits five seconds and then starts a battle. The
 * demo players, enemies and turrets join it in that order, and the camera is unlocked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameEvents;

public class TurretDemo : DemoManager {
    [SerializeField] GameObject[] turretSpawns;
    [SerializeField] CharacterAsset[] turretAssets;
    [SerializeField] GameObject turretPrefab;
    List<Character> demoTurrets;

    protected override void initialSetup() {
        room = createRoom(mission, map);
        demoTurrets = spawnEnemies(turretSpawns, turretAssets, turretPrefab);
    }

    protected override void onTrailerExecute(TrailerExecuteEvent e) {
        // The event's contents are ignored, so any trailer point starts the countdown.
        StartCoroutine(startBattleDelayed());
    }

    IEnumerator startBattleDelayed() {
        yield return new WaitForSeconds(5.0f);
        Events.instance.Raise(new StartBattleEvent());
        foreach (var t in demoPlayers) {
            Events.instance.Raise(new JoinBattleEvent { Character = t });
        }
        addPodToBattle(demoEnemies);
        // Turrets join after the regular enemies, through the same JoinBattleEvent used for each
        // pod member.
        addPodToBattle(demoTurrets);
        Events.instance.Raise(new LockCameraEvent { Locked = false });
    }

    void addPodToBattle(List<Character> enemyPod) {
        foreach (var e in enemyPod) {
            Events.instance.Raise(new JoinBattleEvent { Character = e });
        }
    }
}
