using System;
using System.Collections.Generic;
using System.Linq;
using FullSerializer;
using UnityEngine;

/// <summary>
/// A job taken on in a zone: reach the goal map area from the start area along the path, with
/// the squad, sub and credits carried in its inventory. Saved with the id of its asset, which
/// finds the asset again after loading.
/// </summary>
[Serializable]
[fsObject(Processor = typeof(SerializableProcessor))]
public class Objective : ISerializable
{
    public enum Status
    {
        None,
        Completed,
        Failed,
        Aborted
    }

    /// <summary>
    /// How often an objective may be offered: None means no restriction.
    /// </summary>
    public enum Constraint
    {
        None,
        Once,
        OncePerZone,
        Procedural,
        Story
    }

    public enum RewardType
    {
        None,
        Credits,
        Plasma,
        Story,
        Sub
    }

    /// <summary>
    /// Where the objective starts: a new start, the zone's start area, or an enemy area with the
    /// goal at the start area.
    /// </summary>
    public enum Start
    {
        None,
        New,
        First,
        Enemy
    }

    public enum Resource
    {
        None,
        Fuel
    }

    /// <summary>
    /// What the squad takes along on an objective: its members, those lost on the way, the sub,
    /// the credits earned and the equipment picked up.
    /// </summary>
    [Serializable]
    public class ObjectiveInventory
    {
        public List<Character> Team = new List<Character>();
        public List<Character> Lost = new List<Character>();
        public List<IEquipment> Equipment = new List<IEquipment>();
        public Sub Sub;
        public int Credits;

        public void AddTeam(List<Character> team)
        {
            foreach (Character character in team)
            {
                if (!Team.Contains(character))
                {
                    Team.Add(character);
                }
            }
        }

        public void AddSub(Sub sub)
        {
            Sub = sub;
        }

        /// <summary>
        /// The equipment picked up plus everything the squad carries.
        /// </summary>
        public IEnumerable<IEquipment> GetEquipment()
        {
            return Equipment.Concat(Team.SelectMany(c => c.Inventory));
        }
    }

    [SerializeField]
    private string assetId;

    private ObjectiveAsset asset;

    public bool Active;

    public Status ObjectiveStatus;

    public Mission.Difficulty Difficulty;

    public Character.Faction Faction;

    public Zone Zone;

    public MapArea StartMapArea;

    public MapArea GoalMapArea;

    public List<MapArea> Path = new List<MapArea>();

    public int StartBonus;

    public int CompleteBonus;

    /// <summary>
    /// The name put in the goal text for {victim} and {villain}; chosen at random the first time
    /// the text is built.
    /// </summary>
    public string Victim;

    public ObjectiveInventory Inventory = new ObjectiveInventory();

    public ObjectiveAsset Asset
    {
        get { return asset; }
        set
        {
            asset = value;
            assetId = value != null ? value.ID : null;
        }
    }

    public string ID
    {
        get { return Asset.ID; }
    }

    public string Name
    {
        get { return Asset.Name; }
    }

    public RewardType Reward
    {
        get { return Asset.Reward; }
    }

    /// <summary>
    /// True when the objective's sub can bring back the fallen (its SubRevive stat is above 0).
    /// </summary>
    public bool CanSubRevive
    {
        get { return Inventory.Sub != null && Inventory.Sub.GetStatValue(PlayerStat.Type.SubRevive) > 0; }
    }

    public void OnSerializing()
    {
    }

    public void OnDeserialized()
    {
        asset = AssetFinder.AllObjectives.FirstOrDefault(o => o.ID == assetId);
    }
}
