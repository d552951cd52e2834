using System.Linq;
using GameEvents;
using UnityEngine;

/// <summary>
/// A scenario's object in the arena (ScenarioAsset's GoalPrefab, NodePrefab or UnlockPrefab, told
/// apart by their tags Mission/Goal, Mission/Node and Mission/Unlock): a squad member within reach
/// activates it, "hacking" it with the scenario's verb. The nodes are activated first, one by one;
/// the goal refuses (Scenario.GoalErrorMessage) until every node is; the unlock opens the cell
/// (Scenario.GetNodeUnlockedMessage). The mission manager hears of each activation
/// (MissionStepEvaluateEvent) and moves the mission's step on.
/// </summary>
public class ScenarioNode : MonoBehaviour, IActivateable, IInteractable, IUnlockable
{
    /// <summary>
    /// How near (in world units) a squad member must stand to activate it: the cells around it.
    /// </summary>
    public const float Reach = 1.5f;

    private bool activated;

    private static Mission mission
    {
        get { return GameState.CurrentMission; }
    }

    private void Start()
    {
        Debug.LogFormat("{0} at {1}", name, Position);
    }

    public bool IsGoal
    {
        get { return CompareTag(Tags.MissionGoal); }
    }

    public bool IsLock
    {
        get { return CompareTag(Tags.MissionUnlock); }
    }

    public bool IsActivated
    {
        get { return activated; }
    }

    /// <summary>
    /// The node no longer shows its default state (Scenario.NodeDefaultState): it has been
    /// activated.
    /// </summary>
    public bool IsStateChanged
    {
        get { return activated; }
    }

    /// <summary>
    /// A node or unlock once; the goal once every node of the arena is activated and the mission
    /// is at its Goal step.
    /// </summary>
    public bool CanActivate
    {
        get
        {
            if (activated || mission == null || mission.Scenario == null)
            {
                return false;
            }
            if (IsGoal)
            {
                return mission.CurrentStep == Scenario.Goal.Goal && FindObjectsOfType<ScenarioNode>().All(n => n.IsGoal || n.IsLock || n.IsActivated);
            }
            return true;
        }
    }

    public bool IsUnlocked
    {
        get { return IsLock && activated; }
    }

    public Vector3 Position
    {
        get { return transform.position; }
    }

    public bool CanInteract
    {
        get { return !activated && isWithinReach(ArenaManager.CurrentPlayer); }
    }

    public bool CanAutoInteract(Character actor)
    {
        return !activated && CharacterUtils.IsPlayerControlled(actor) && isWithinReach(actor);
    }

    public void Interact(Transform child = null)
    {
        Activate();
    }

    /// <summary>
    /// The goal tried too early says what is missing; otherwise the object is activated and the
    /// mission's step evaluated.
    /// </summary>
    public void Activate()
    {
        if (activated)
        {
            return;
        }
        if (!CanActivate)
        {
            if (IsGoal && mission != null && mission.Scenario != null)
            {
                showMessage(mission.Scenario.GoalErrorMessage);
            }
            return;
        }

        activated = true;
        Debug.LogFormat("{0} activated at {1}", name, Position);
        if (IsLock)
        {
            foreach (ScenarioDoor door in FindObjectsOfType<ScenarioDoor>())
            {
                door.Unlock();
            }
            showMessage(mission.Scenario.GetNodeUnlockedMessage(this));
        }
        Events.instance.Raise(new MissionStepEvaluateEvent { Mission = mission });
    }

    private bool isWithinReach(Character actor)
    {
        return actor != null && actor.Object != null && !actor.Dead && Vector3.Distance(actor.Position, Position) <= Reach;
    }

    private void showMessage(string message)
    {
        Debug.Log(message);
        Events.instance.Raise(new ShowMessageEvent
        {
            Message = message,
            MessageType = ShowMessageEvent.Type.Notification,
            ReceivingObj = gameObject
        });
    }
}
