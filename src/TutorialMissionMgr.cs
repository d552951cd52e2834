/*
 * Runs the tutorial mission. It forces the tutorial mission type before the inherited spawn flow.
 * It places rewards at loot points farthest from the entry first and fills enemy pods from the
 * configured groups of spawn points. When monitoring starts, it shows the speaker's dialog and
 * waits until HideTutorialEvent clears open. It then starts the battle and adds team members who
 * are not yet participants. The exit is the entry point.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameEvents;

public class TutorialMissionMgr : StaticManager {

    [System.Serializable]
    private class PodSpawnPoints {
        public List<ArenaSpawnPoint> SpawnPoints;
    }

    [SerializeField] List<PodSpawnPoints> podSpawnPoints;
    [SerializeField] private NPCAsset tutorialSpeaker;

    private bool open = false;
    private bool spawned = false;

    protected override void OnEnable() {
        Events.instance.AddListener<ShowTutorialEvent>(onShowTutorial);
        Events.instance.AddListener<HideTutorialEvent>(onHideTutorial);
        base.OnEnable();
    }

    protected override void OnDisable() {
        Events.instance.RemoveListener<ShowTutorialEvent>(onShowTutorial);
        Events.instance.RemoveListener<HideTutorialEvent>(onHideTutorial);
        base.OnDisable();
    }

    private void onShowTutorial(ShowTutorialEvent e) {}

    private void onHideTutorial(HideTutorialEvent e) {
        // Clearing open ends the wait in showDialog. The mission's first step is announced at the
        // same time.
        open = false;
        Events.instance.Raise(new MissionStepStartEvent(){ Mission = mission });
    }

    protected override IEnumerator SpawnAndStart() {
        mission.MissionType = MissionType.Tutorial;
        yield return base.SpawnAndStart();
    }

    public override void StartMonitoring() {
        // The tutorial is left through the same point it was entered.
        exitPoint = entryPoint;
        StartCoroutine(showDialog());
    }

    protected override void spawnRewards() {

        // The loot points are sorted farthest from the entry first, and the farthest becomes the
        // goal. The query runs again on each First or ElementAtOrDefault call.
        IOrderedEnumerable<ArenaSpawnPoint> points = spawnPoints.Where(s => s.tag == "Loot Spawn Point").OrderByDescending(o => (o.transform.position - entryPoint).sqrMagnitude);
        goal = points.First().gameObject;
        lootPoint = points.First().transform.position;

        int idx = 0;
        foreach(MissionReward reward in mission.Rewards) {

            // Rewards beyond the number of loot points are skipped. With 3 rewards and 2 points,
            // the third is not spawned.
            ArenaSpawnPoint spawn = points.ElementAtOrDefault(idx);
            if (spawn != null) {

                // get the first as the primary loot for receiving the reward
                if (primaryLoot == null) {
                    // Only the first reward that gets a point becomes primaryLoot, and only if
                    // none was set before.
                    primaryLoot = reward;
                }
                spawner.SpawnLoot(reward, spawn.transform.position, Utils.GetRandom<GameObject>(mission.GetLootPrefabs(Room.Type.Loot)));
            }

            idx++;
        }

        // Last is the loot point nearest the entry, so the level drop sits close to the start.
        spawner.SpawnLoot(MissionRewardUtils.GetLevelDrop(), points.Last().Center);
    }

    protected override void spawnEnemies() {
        List<CharacterAsset> enemies = new List<CharacterAsset>(mission.EnemyRoomAssets);
        foreach(PodSpawnPoints points in podSpawnPoints) {

            if (enemies.Count > 0) {
                Debug.LogFormat("spawn {0} enemies at {1}", enemies.Count, points.SpawnPoints.First().gameObject.name);
                // Each pod is filled from the front of the enemy list and takes those enemies off it.
                List<Character> pod = spawnEnemies(enemies.Take(points.SpawnPoints.Count).ToList(), points.SpawnPoints);
                // RemoveRange uses the size of the returned pod. With 5 enemies and groups of 2
                // and 4 points, the first pod takes 2 and the second takes the remaining 3.
                enemies.RemoveRange(0, pod.Count);
                Events.instance.Raise(new EnemyPodSpawnedEvent(){ Pod = pod });
            }

            
        }
    }

    private IEnumerator showDialog() {
        open = true;
        yield return null;

        // The speaker's talk comes first; HideTutorialEvent (the dialog closing) lets it go on.
        if (DialogDisplayUI.Show(new NPCAssembly { Asset = tutorialSpeaker }.GetNPCCharacter(), DOETutorial.TutorialDialogs.FirstMission)) {
            // If Show returns false, the battle starts without waiting.
            while (open) {
                yield return null;
            }
        }

        Events.instance.Raise(new StartBattleEvent());
        foreach (Character c in GameState.Team) {
            // Team members already fighting are skipped, so no one joins twice.
            if (!BattleManager.Participants.Contains(c)) {
                Events.instance.Raise(new JoinBattleEvent() { Character = c });
            }
        }
    }

    protected override void startBattle() {
        Events.instance.Raise(new StartBattleEvent());
        Events.instance.Raise(new JoinBattleEvent(){ Pod = GameState.Team });
        Events.instance.Raise(new MissionStepStartEvent(){ Mission = mission });
        Events.instance.Raise(new ChangeCameraZoomEvent(){ Index = 0});
        Events.instance.Raise(new LockCameraEvent(){ Locked = false});
    }
}
