/*
 * Drives an animated title scene. The first instance gathers player and set-piece spawn points at
 * Awake, and later copies destroy themselves. SetupMission loads the temporary save, themes the
 * room, spawns a sub and up to one character per player spawn point, then points the camera at the
 * runner. StartMonitoring sets the team patrolling and starts moveToNextLocation. That method
 * keeps sending the runner along A* paths to random positions with tweens, which pause while a
 * menu is shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameEvents;
using Pathfinding;
using DG.Tweening;
using Tiled2Unity;
using Stopwatch = System.Diagnostics.Stopwatch;

public class TitleManager : StaticManager {

    /// <summary>
    /// Backs the static Target property. Copies found at Awake are destroyed.
    /// </summary>
    private static TitleManager instance;

    [SerializeField] private MissionAsset asset;
    [SerializeField] private Transform runner;
    [SerializeField] private GameObject playerPrefab;
    [SerializeField] private ThemeAsset themeAsset;

    [NonSerialized] private Transform[] playerSpawnPoints;
    [NonSerialized] private Transform subSpawnPoint;
    [NonSerialized] private List<Transform> spawnedAtPoints;

    [NonSerialized] private List<Vector3> points;
    [NonSerialized] private Vector3 target;

    private List<Character> team;

    /// <summary>
    /// Lets other code follow the runner transform. Returns null before any TitleManager has woken.
    /// </summary>
    public static Transform Target {
        get {
            if (instance != null) {
                return instance.runner;
            }
            return null;
        }
    }

    protected override void Awake() {
        if (instance == null) {
            instance = this;
        } else if (instance != this) {
            Destroy(gameObject);
            // Returning before base.Awake keeps the duplicate from running any shared setup.
            return;
        }
        
        spawnedAtPoints = new List<Transform>();
        ArenaSpawnPoint[] points = FindObjectsOfType<ArenaSpawnPoint>();
        playerSpawnPoints = points.Where(s => s.CompareTag("PlayerSpawnPoint")).Select(s => s.transform).ToArray();
        subSpawnPoint = points.Where(s => s.CompareTag("Setpiece Spawn")).Select(s => s.transform).FirstOrDefault();
        map = FindObjectOfType<TiledMap>();
        base.Awake();
    }

    protected override void OnEnable() {
        base.OnEnable();
        Events.instance.AddListener<ShowMenuEvent>(onShowMenu);
        Events.instance.AddListener<HideMenuEvent>(onHideMenu);
    }

    protected override void OnDisable() {
        base.OnDisable();
        Events.instance.RemoveListener<ShowMenuEvent>(onShowMenu);
        Events.instance.RemoveListener<HideMenuEvent>(onHideMenu);
    }
    
    private void onShowMenu(ShowMenuEvent e) {
        // Pauses and later resumes every DOTween tween on the runner, so the path movement freezes
        // while a menu is open.
        runner.DOPause();
    }
    
    private void onHideMenu(HideMenuEvent e) {
        runner.DOPlay();
    }
    
    private void moveToNextLocation() {
        
        // The target pool refills when it is empty of choices. With one position left, it reloads
        // from the spawnedAtPoints positions. If that still gives two or fewer, it uses all player
        // spawn points. With 3 characters spawned, the runner visits two of their spots before the
        // pool reloads.
        if (points == null || points.Count == 1) {
            points = spawnedAtPoints.Select(s => s.transform.position).ToList();
        }

        if (points == null || points.Count <= 2) {
            points = playerSpawnPoints.Select(s => s.transform.position).ToList();            
        }

        if (points.Count > 0) {
            // Excludes the current target so the runner does not pick the spot it is standing on.
            IEnumerable<Vector3> others = points.Where(p => p != target);
            target = Utils.GetRandom<Vector3>(others);
            // Removing the pick drains the pool, so the refill rules above come into play.
            points.Remove(target);

            if (runner.gameObject != null) {
                // The path is computed asynchronously. The tween is built in the callback once the
                // path is ready.
                AstarPath.StartPath(ABPath.Construct(runner.position, target, p => {
                    int lastReachedIdx = 0;
                    // Skip(1) drops the path's start, which is the runner's own position. Duration
                    // is length times 0.3, so a 20-unit path takes 6 seconds at constant speed
                    // because of the linear ease.
                    runner.DOPath(p.vectorPath.Skip(1).ToArray(), p.GetTotalLength() * 0.3f, PathType.Linear, PathMode.Full3D, 10).SetEase(Ease.Linear)
                    .OnUpdate(() => {
                        // lastReachedIdx moves to the next waypoint once the runner is within 1
                        // unit of it. Vector2.Distance ignores z.
                        if (p.vectorPath.Count > lastReachedIdx + 1) {
                            Vector3 current = runner.position;
                            Vector3 next = p.vectorPath[lastReachedIdx+1];
                            float distance = Vector2.Distance(current, next);
                            if (distance < 1f) {
                                lastReachedIdx++;
                            }
                        }
                    })
                    .OnComplete(() => {
                        // After a 2-second pause the next target is chosen, which makes the
                        // movement an endless loop.
                        DOVirtual.DelayedCall(2f, () => {
                            moveToNextLocation();
                        });
                    });
                }), false);
            }
        } else {
            Debug.LogError("no points to pan camera to");
        }
    }

    protected override void startBattle() {}

    protected override void spawnEnemies() {}

    protected override void spawnTeam() {}

    protected override void onSceneWasLoaded(SceneWasLoadedEvent e) {
        // Scene loading starts this flow in place of the inherited one.
        StartCoroutine(SpawnAndStart());
    }

    protected override IEnumerator SpawnAndStart() {
        yield return null;
        mission = GameState.CurrentMission;

        Stopwatch watch = new Stopwatch();
        watch.Start();
        
        // Pooled objects must exist before setup spawns anything.
        while (!PoolManager.PoolPopulated) {
            yield return null;
        }
        
        yield return StartCoroutine(SetupMission());

        // setup is unique fairly unique for each battle manager, so not using base.StartMission() which should address most of the same tasks
        spawnEnemies();

        if (AstarPath.active != null) {
            Events.instance.Raise(new ScanPathfindingEvent());
        }

        startScene();
        StartMonitoring();
        
        watch.Stop();
        Debug.LogFormat("LoadingBM SpawnAndStart {0} ms", watch.ElapsedMilliseconds);
    }

    public override IEnumerator SetupMission() {

        // Title setup does not use a mission. The mission assigned in SpawnAndStart is cleared
        // here.
        mission = null;

        while (!PoolManager.PoolPopulated) {
            yield return null;
        }

        yield return null;

        Events.instance.Raise(new LoadTempSaveEvent());

        updateLightColor(Utils.GetHexColor("9195E88E"));
        yield return null;

        GameObject subPrefab = null;
        // Unlike StaticManager, this ignores the current objective. It takes a random
        // base-inventory sub, or else the first known sub.
        if (GameState.BaseInventory != null && GameState.BaseInventory.Subs != null && GameState.BaseInventory.Subs.Count > 0) {
            subPrefab = Utils.GetRandom<Sub>(GameState.BaseInventory.Subs).SubPrefab;
        } else {
            subPrefab = AssetFinder.AllSubs.First().Prefab;
        }

        // A theme is applied only when one is assigned. Its window uses the coral rubble and the
        // window effect for no mission or area type.
        if (themeAsset != null) {
            Theme theme = new Theme(){
                Asset = themeAsset,
                Window = new Window(){
                    RubbleAsset = AssetFinder.AllWindowRubble.Where(r => r.ID == "coral").FirstOrDefault(),
                    EffectsAsset = MissionUtils.GetWindowEffect(MissionType.None, MapAreaType.None)
                }
            };
            themeRoom(map, theme);
            if (theme.Window != null) {
                Events.instance.Raise(new WindowConfigEvent() { Window = theme.Window });
            }
        }

        // The scene's SpawnManager is looked up here, before it is used for the sub.
        spawner = FindObjectOfType<SpawnManager>();

        if (subSpawnPoint != null) {
            spawner.SpawnElement(subPrefab, subSpawnPoint.position);
        }

        yield return null;

        // Seeding from the clock makes each title run pick different characters, spots and
        // targets. The cast keeps only the low 32 bits of the tick count.
        UnityEngine.Random.InitState((int) DateTime.UtcNow.Ticks);

        team = new List<Character>();
        if (GameState.BaseInventory != null && GameState.BaseInventory.Team != null && GameState.BaseInventory.Team.Count > 0) {
            // The team is capped at the number of player spawn points. Five members and 3 points
            // spawn 3.
            team = GameState.BaseInventory.Team.Take(playerSpawnPoints.Length).ToList();
        } else {
            // generate mercs
            team = CharacterUtils.GetMercs(3);
        }

        int idx = 0;
        List<Transform> points = new List<Transform>(playerSpawnPoints);
        foreach(Character character in team) {
            // Generated mercs can outnumber the spawn points. The loop stops once the points run
            // out.
            if (points.Count == 0) {
                break;
            }
            // PopRandom removes the point, so no two characters share a spot.
            Transform spawnPoint = Utils.PopRandom<Transform>(points);
            spawnedAtPoints.Add(spawnPoint); // for initial pathfind target
            ArenaManager.CreateCharacter(character, spawnPoint.position, playerPrefab, "Player");
            idx++;
        }

        yield return null;

        Events.instance.Raise(new ChangeCameraZoomEvent() { Index = 1});
        if (runner != null) {
            Events.instance.Raise(new FocusOnEvent() { Target = runner, OverrideManual = true });
        }

        // Forces a collection after the heavy setup, then waits two frames before finishing.
        GC.Collect();
        yield return null;
        yield return null;
    }

    public override void StartMonitoring() {
        foreach(Character c in team) {
            // DontRequireReceiver means a character object without a SetPatrolling handler raises
            // no error.
            c.Object.SendMessage("SetPatrolling", true, SendMessageOptions.DontRequireReceiver);
            c.Initialize();
        }
        moveToNextLocation();
    }


}
