using System.Linq;
using GameEvents;
using UnityEngine;

/// <summary>
/// The area map: the missions of the map area the squad is in. Moving to a linked mission costs
/// the sub the fuel MapArea.GetFuelRequired gives (the out-of-fuel offers show when it has too
/// little); arriving opens the mission: its encounter, the merchant, or at the Exit the next area of
/// the objective's path. Carries out what the encounter, the mission and the fuel offers decided.
/// </summary>
public class MissionMapManager : MapManager
{
    /// <summary>
    /// The fuel offers (OutOfFuelOptionGrid), shown while the sub lacks the fuel for a move.
    /// </summary>
    [SerializeField]
    private GameObject outOfFuel;

    private MapArea mapArea
    {
        get { return map as MapArea; }
    }

    private static Sub sub
    {
        get { return GameState.CurrentObjective != null ? GameState.CurrentObjective.Inventory.Sub : null; }
    }

    protected override void Awake()
    {
        base.Awake();

        if (outOfFuel)
        {
            outOfFuel.SetActive(false);
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        Events.instance.AddListener<ExecuteEncounterOutcomeEvent>(onExecuteEncounterOutcome);
        Events.instance.AddListener<ExecuteAfterMissionEvent>(onExecuteAfterMission);
        Events.instance.AddListener<BuyFuelEvent>(onBuyFuel);
        Events.instance.AddListener<ResourceChangedEvent>(onResourceChanged);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Events.instance.RemoveListener<ExecuteEncounterOutcomeEvent>(onExecuteEncounterOutcome);
        Events.instance.RemoveListener<ExecuteAfterMissionEvent>(onExecuteAfterMission);
        Events.instance.RemoveListener<BuyFuelEvent>(onBuyFuel);
        Events.instance.RemoveListener<ResourceChangedEvent>(onResourceChanged);
    }

    public void SetMapArea(MapArea area)
    {
        if (area != null)
        {
            SetMap(area);
        }
    }

    /// <summary>
    /// A move the base map would make is paid for first; without the fuel the squad stays and the
    /// fuel offers show. Until the map is drawn a move is taken as the squad's placement
    /// (MapManager.onMovePlayer), so none is paid for.
    /// </summary>
    protected override void onSelectNode(SelectMapNodeEvent e)
    {
        Mission mission = e.Node as Mission;
        if (mission == null || !isMapDrawn || isMovementLocked || !map.CurrentNode.NodeConnections.Contains(mission.NodeName))
        {
            return;
        }

        if (sub != null)
        {
            int fuel = mapArea.GetFuelRequired(mission);
            if (sub.Fuel < fuel)
            {
                if (outOfFuel)
                {
                    outOfFuel.SetActive(true);
                }
                return;
            }
            sub.Fuel -= fuel;
        }

        base.onSelectNode(e);
    }

    protected override void onMoveComplete(PlayerNodeMoveCompleteEvent e)
    {
        base.onMoveComplete(e);

        Mission mission = e.Node as Mission;
        if (mission == null || mapArea == null || !mapArea.HasMission(mission))
        {
            return;
        }

        GameState.CurrentMission = mission;
        mapArea.UnlockNextNodes(mission);
        Events.instance.Raise(new UpdateNodeStateEvent());
        showNode(mission);

        if (!mission.Completed)
        {
            arrive(mission);
        }
    }

    protected override void mapDrawCompleted()
    {
        showNode(map.CurrentNode);
    }

    /// <summary>
    /// The Start holds nothing; the Exit leads on, the Merchant trades, any other mission opens its
    /// encounter.
    /// </summary>
    private void arrive(Mission mission)
    {
        switch (mission.MissionType)
        {
            case MissionType.Start:
                return;
            case MissionType.Exit:
                advance();
                return;
            case MissionType.Merchant:
                Events.instance.Raise(new ShowMerchantEvent { Mission = mission });
                return;
            default:
                MissionEncounter encounter = MissionEncounter.Create(mission);
                if (encounter != null)
                {
                    Events.instance.Raise(new ShowEncounterEvent { CanShow = true, Encounter = encounter, Mission = mission });
                }
                return;
        }
    }

    /// <summary>
    /// Completes this area and moves the squad to the next area of the objective's path, coming in
    /// from this one's side.
    /// </summary>
    private void advance()
    {
        Objective objective = GameState.CurrentObjective;
        int index = objective != null ? objective.Path.IndexOf(mapArea) : -1;
        if (index < 0 || index + 1 >= objective.Path.Count)
        {
            return;
        }

        MapArea next = objective.Path[index + 1];
        next.Direction = next.GridLocation - mapArea.GridLocation;
        mapArea.CompleteNode();

        GameState.CurrentMapArea = next;
        GameState.CurrentMission = null;
        Events.instance.Raise(new AdvanceToMapAreaEvent { MapArea = next });
    }

    private void showNode(IScreenNode node)
    {
        if (node != null && node.Object != null)
        {
            Events.instance.Raise(new ShowMapNodeEvent
            {
                Node = node,
                Objective = node.Objective,
                RT = node.Object.GetComponent<RectTransform>()
            });
        }
    }

    private void completeMission(Mission mission)
    {
        mission.CompleteNode();
        if (mapArea != null && mapArea.HasMission(mission))
        {
            mapArea.UnlockNextNodes(mission);
        }
        Events.instance.Raise(new UpdateNodeStateEvent());
    }

    /// <summary>
    /// The chosen outcome becomes the mission's; one played out in the arena gets its scenario and
    /// the mission loadout opens (PanelScreenManager's start screen), any other completes the
    /// mission here.
    /// </summary>
    private void onExecuteEncounterOutcome(ExecuteEncounterOutcomeEvent e)
    {
        Mission mission = e.Mission;
        mission.EncounterOutcome = e.Encounter.FinalScriptOutcome;
        GameState.CurrentMission = mission;

        Events.instance.Raise(new HideEncounterEvent());

        if (mission.IsTactical)
        {
            new Scenario { Mission = mission };
            Events.instance.Raise(new ShowScreenEvent<PanelScreenManager.Screen>());
        }
        else
        {
            completeMission(mission);
        }
    }

    private void onExecuteAfterMission(ExecuteAfterMissionEvent e)
    {
        if (e.Mission != null)
        {
            completeMission(e.Mission);
            Events.instance.Raise(new SaveStateEvent());
        }
    }

    /// <summary>
    /// Credits from the base, fuel into the sub; the offers close.
    /// </summary>
    private void onBuyFuel(BuyFuelEvent e)
    {
        GameState.BaseInventory.TakeCredits(e.Credits);
        if (sub != null)
        {
            sub.Fuel += e.Fuel;
        }

        if (outOfFuel)
        {
            outOfFuel.SetActive(false);
        }
    }

    private void onResourceChanged(ResourceChangedEvent e)
    {
        if (e.Resource == Objective.Resource.Fuel && sub != null)
        {
            sub.Fuel += e.Value;
        }
    }
}
