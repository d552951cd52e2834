using System;
using System.Collections.Generic;
using FullSerializer;

/// <summary>
/// One save slot: the base inventory, the state of the world map, mercs waiting to be sent to
/// base, and whether the tutorial is still to be played.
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
        /// Tops up the objectives on offer in the zones.
        /// </summary>
        public void AddObjectives()
        {
            throw new NotImplementedException("The home base: hub, galaxy and area map, objective choice, loadout, merchant and fuel, encounters");
        }
    }

    public BaseInventory Inventory = new BaseInventory();

    public WorldMapState WorldMap = new WorldMapState();

    public List<Character> SendToBase = new List<Character>();

    public bool DoTutorial;

    public void OnSerializing()
    {
    }

    public void OnDeserialized()
    {
    }
}
