using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameEvents;
using Tiled2Unity;

/// <summary>
/// Base of the scripted demo and trailer scenes: it holds the demo's players and enemies and the
/// room they stand in, and passes each trailer step on to the subclass.
/// </summary>
public abstract class DemoManager : MonoBehaviour
{
    protected Mission mission;

    protected TiledMap map;

    protected Room room;

    protected List<Character> demoPlayers = new List<Character>();

    protected List<Character> demoEnemies = new List<Character>();

    protected virtual void OnEnable()
    {
        Events.instance.AddListener<TrailerExecuteEvent>(onTrailerExecute);
    }

    protected virtual void OnDisable()
    {
        Events.instance.RemoveListener<TrailerExecuteEvent>(onTrailerExecute);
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
    /// Spawns one enemy from each asset at the matching spawn object, using the prefab.
    /// </summary>
    protected List<Character> spawnEnemies(GameObject[] spawns, CharacterAsset[] assets, GameObject prefab)
    {
        throw new NotImplementedException("Dialog and cutscenes, the tutorial, follow mode, minimap and camera, achievements, debug and links");
    }

    /// <summary>
    /// After the delay, the attacker shoots at the target; hit says whether the shot lands.
    /// </summary>
    protected IEnumerator attack(float delay, Character attacker, Character target, bool hit)
    {
        throw new NotImplementedException("Dialog and cutscenes, the tutorial, follow mode, minimap and camera, achievements, debug and links");
    }
}
