using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameEvents;
using Tiled2Unity;
using DG.Tweening;

/// <summary>
/// Base of the scripted demo and trailer scenes: it holds the demo's players and enemies and the
/// room they stand in, and passes each trailer step on to the subclass. At start it places the
/// players (the squad in play, or generated mercs) and the enemies on their spawn points, locks
/// the camera and lets the subclass set up; then the camera travels the route of trailer points,
/// and reaching each one is a trailer step (TrailerExecuteEvent).
/// </summary>
public abstract class DemoManager : MonoBehaviour
{
    protected Mission mission;

    protected TiledMap map;

    protected Room room;

    protected List<Character> demoPlayers = new List<Character>();

    protected List<Character> demoEnemies = new List<Character>();

    [SerializeField] protected GameObject[] playerSpawns;

    [SerializeField] protected GameObject[] enemySpawns;

    [SerializeField] protected CharacterAsset[] enemyAssets;

    [SerializeField] protected GameObject playerPrefab;

    [SerializeField] protected GameObject enemyPrefab;

    /// <summary>
    /// The rooms of the demo's mission when no mission is in play.
    /// </summary>
    [SerializeField] protected RoomSetAsset roomSet;

    [SerializeField] protected TrailerCameraPoint[] route;

    protected virtual void OnEnable()
    {
        Events.instance.AddListener<TrailerExecuteEvent>(onTrailerExecute);
    }

    protected virtual void OnDisable()
    {
        Events.instance.RemoveListener<TrailerExecuteEvent>(onTrailerExecute);
    }

    protected virtual void Start()
    {
        StartCoroutine(run());
    }

    private IEnumerator run()
    {
        yield return null;

        // With no mission in play, one of the demo's room set is put in play: the squad's moves
        // read it (what is explored).
        if (GameState.CurrentMission == null)
        {
            GameState.CurrentMission = new Mission { RoomSetAsset = roomSet };
        }
        mission = GameState.CurrentMission;
        map = FindObjectOfType<TiledMap>();
        Events.instance.Raise(new LockCameraEvent { Locked = true });

        List<Character> team = GameState.Team != null && GameState.Team.Count > 0 ? GameState.Team : CharacterUtils.GetMercs(playerSpawns.Length);
        for (int i = 0; i < team.Count && i < playerSpawns.Length; i++)
        {
            demoPlayers.Add(ArenaManager.CreateCharacter(team[i], playerSpawns[i].transform.position, playerPrefab, "Player"));
        }
        demoEnemies = spawnEnemies(enemySpawns, enemyAssets, enemyPrefab);

        if (AstarPath.active != null)
        {
            Events.instance.Raise(new ScanPathfindingEvent());
        }
        initialSetup();
        Events.instance.Raise(new SceneStartEvent());

        Camera cam = Camera.main;
        foreach (TrailerCameraPoint point in route)
        {
            if (cam != null)
            {
                Vector3 to = point.transform.position;
                cam.transform.DOMove(new Vector3(to.x, to.y, cam.transform.position.z), point.TransitionLength);
            }
            yield return new WaitForSeconds(point.TransitionLength);
            Events.instance.Raise(new TrailerExecuteEvent { Element = point, TransitionLength = point.TransitionLength });
        }
    }

    /// <summary>
    /// Sets the scene up once the demo characters are in place.
    /// </summary>
    protected abstract void initialSetup();

    protected abstract void onTrailerExecute(TrailerExecuteEvent e);

    /// <summary>
    /// A room on the map, built from a random Loot-type room asset of the mission's room set.
    /// </summary>
    protected Room createRoom(Mission mission, TiledMap map)
    {
        return new Room()
        {
            Asset = Utils.GetRandom<RoomAsset>(mission.RoomSetAsset.RoomAssets.Where(r => r.RoomType == Room.Type.Loot)),
            Map = map,
        };
    }

    /// <summary>
    /// Spawns one enemy from each asset at the matching spawn object, using the prefab, as one
    /// pod; a turret asset makes a turret.
    /// </summary>
    protected List<Character> spawnEnemies(GameObject[] spawns, CharacterAsset[] assets, GameObject prefab)
    {
        List<Character> pod = new List<Character>();
        for (int i = 0; i < spawns.Length && i < assets.Length; i++)
        {
            CharacterAsset asset = assets[i];
            Character enemy = new CharacterAssembly { Asset = asset, Faction = asset.Faction }.GetEnemyCharacter();
            bool turret = asset.Faction == Character.Faction.Turrets || asset.Gender == CharacterBody.GenderType.Turret;
            pod.Add(ArenaManager.CreateCharacter(enemy, spawns[i].transform.position, prefab, turret ? "Turret" : "Enemy"));
        }
        ArenaManager.AddPod(pod);
        return pod;
    }

    /// <summary>
    /// After the delay, the attacker shoots at the target; hit says whether the shot lands. The
    /// result is scripted: a hit deals the attacker's damage, and the DamageEvent carries it.
    /// </summary>
    protected IEnumerator attack(float delay, Character attacker, Character target, bool hit)
    {
        yield return new WaitForSeconds(delay);
        if (attacker.Dead || target.Dead)
        {
            yield break;
        }

        DamageEvent.DamageSummary summary = new DamageEvent.DamageSummary { Result = hit ? AttackResult.Hit : AttackResult.Miss };
        if (hit)
        {
            summary.Damage = StatCalculator.GetDamage(attacker, target);
            target.Damage = summary.Damage;
        }
        summary.Message = hit ? summary.Damage.ToString() : "Miss";

        DamageEvent damage = new DamageEvent
        {
            Attacker = attacker,
            Target = target,
            AttackLocation = attacker.Position,
            TargetLocation = target.Position
        };
        damage.Summaries[target] = summary;
        Debug.LogFormat("{0} shoots {1}: {2}", attacker.Name, target.Name, summary.Message);
        Events.instance.Raise(damage);
    }
}
