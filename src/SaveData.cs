using System;
using System.Collections.Generic;
using System.Linq;
using FullSerializer;

/// <summary>
/// One save slot: the base inventory, the state of the world map, mercs waiting to be sent to
/// base, whether the tutorial is still to be played, and the state GameState holds.
/// </summary>
[Serializable]
[fsObject(Processor = typeof(SerializableProcessor))]
public class SaveData : ISerializable
{
    /// <summary>
    /// The galaxy: the objectives on offer and those already finished.
    /// </summary>
    [Serializable]
    public class WorldMapState
    {
        public List<Objective> PreviousObjectives = new List<Objective>();

        /// <summary>
        /// The zones of the galaxy with their map areas, made from the zone assets the first time
        /// objectives are added.
        /// </summary>
        public List<Zone> Zones = new List<Zone>();

        /// <summary>
        /// Tops up the objectives on offer (GameState.Objectives) to GameSettings.MaxObjectives,
        /// taking one objective from each zone in turn while any zone still has one to give.
        /// </summary>
        public void AddObjectives()
        {
            if (Zones.Count == 0)
            {
                Zones = AssetFinder.AllZones.Select(Zone.Create).ToList();
            }

            bool added = true;
            while (added && GameState.Objectives.Count < GameSettings.MaxObjectives)
            {
                added = false;
                foreach (Zone zone in Zones)
                {
                    if (GameState.Objectives.Count >= GameSettings.MaxObjectives)
                    {
                        break;
                    }

                    Objective objective = new ObjectiveBuilder
                    {
                        Zone = zone,
                        CurrentZone = GameState.CurrentZone,
                        CurrentObjectives = GameState.Objectives,
                        PastObjectives = PreviousObjectives,
                        Mode = GameState.GameMode
                    }.Objective;

                    if (objective != null)
                    {
                        GameState.Objectives.Add(objective);
                        added = true;
                    }
                }
            }
        }
    }

    public BaseInventory Inventory = new BaseInventory();

    public WorldMapState WorldMap = new WorldMapState();

    public List<Character> SendToBase = new List<Character>();

    public bool DoTutorial;

    /// <summary>
    /// What GameState holds of the game in play: the objectives on offer, the objective under
    /// way, where the squad is on the map, and the game mode chosen.
    /// </summary>
    public List<Objective> Objectives = new List<Objective>();

    public Objective CurrentObjective;

    public MapArea CurrentMapArea;

    public Zone CurrentZone;

    public GameMode GameMode;

    public void OnSerializing()
    {
    }

    public void OnDeserialized()
    {
    }
}
