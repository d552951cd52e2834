using System.Collections.Generic;
using GameEvents;
using UnityEngine;

/// <summary>
/// A crate, locker or body in the arena holding loot for the squad to collect. A squad member
/// within reach opens it (OpenContainerEvent: ContainerUI shows what it holds); once collected it
/// holds nothing more.
/// </summary>
public class LootContainer : MonoBehaviour, IInteractable
{
    /// <summary>
    /// How near (in world units) a squad member must stand to open it: the cells around it.
    /// </summary>
    public const float Reach = GameSettings.InteractionDistance;

    /// <summary>
    /// What a container holds.
    /// </summary>
    public class LootContents
    {
        public List<MissionReward> Rewards = new List<MissionReward>();
    }

    public string Name;

    public LootContents Loot;

    public Vector3 Center
    {
        get { return transform.position; }
    }

    public bool CanInteract
    {
        get { return Loot != null && isWithinReach(ArenaManager.CurrentPlayer); }
    }

    public bool CanAutoInteract(Character actor)
    {
        return Loot != null && CharacterUtils.IsPlayerControlled(actor) && isWithinReach(actor);
    }

    public void Interact(Transform child = null)
    {
        if (Loot != null)
        {
            Events.instance.Raise(new OpenContainerEvent { Container = this });
        }
    }

    private bool isWithinReach(Character actor)
    {
        return actor != null && actor.Object != null && !actor.Dead && Vector3.Distance(actor.Position, Center) <= Reach;
    }
}
