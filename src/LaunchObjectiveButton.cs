using GameEvents;

/// <summary>
/// Starts the objective of the loadout once it has a sub and a team: the objective becomes the one
/// under way, its start bonus is paid, the squad sets out from its start area (facing the next area
/// of its path, whose areas start on fresh missions) with the sub refuelled, LaunchObjectiveEvent is raised and the home base opens its start screen, the area
/// map.
/// </summary>
public class LaunchObjectiveButton : ButtonUI
{
    private Objective objective;

    private bool canLaunch
    {
        get { return objective != null && objective.Inventory.Sub != null && objective.Inventory.Team.Count > 0; }
    }

    public void SetObjective(Objective objective)
    {
        this.objective = objective;
        Interactable = canLaunch;
    }

    protected override void onClick()
    {
        if (!canLaunch)
        {
            return;
        }

        objective.Active = true;
        // The start bonus is paid into the objective's credits; an abort forfeits it again.
        objective.Inventory.Credits += objective.StartBonus;
        objective.Inventory.Sub.Reset();
        // The path's areas (the zone's Start area too, shared by its objectives) start on fresh missions.
        objective.Path.ForEach(area => area.Reset());
        if (objective.Path.Count > 1)
        {
            objective.StartMapArea.Direction = objective.Path[1].GridLocation - objective.StartMapArea.GridLocation;
        }

        GameState.CurrentObjective = objective;
        GameState.CurrentZone = objective.Zone;
        GameState.CurrentMapArea = objective.StartMapArea;
        GameState.CurrentMission = null;

        Events.instance.Raise(new LaunchObjectiveEvent());
        Events.instance.Raise(new ShowScreenEvent<PanelScreenManager.Screen>());
    }
}
