using System.Collections.Generic;
using System.Linq;
using GameEvents;

/// <summary>
/// The zone map of the objective chooser: the map areas of a zone, where the goal areas of the
/// objectives on offer are marked by their objective. Choosing a goal area opens that objective's
/// loadout; the squad does not move on this map.
/// </summary>
public class ZoneMapManager : MapManager
{
    private List<Objective> objectives = new List<Objective>();

    /// <summary>
    /// Shows the zone of the first objective on offer; with none, the zone the squad is in.
    /// </summary>
    public void SetObjectives(List<Objective> objectives)
    {
        this.objectives = objectives;
        Zone zone = objectives.Count > 0 ? objectives.First().Zone : GameState.CurrentZone;
        if (zone != null)
        {
            SetMap(zone);
        }
    }

    protected override void onSelectNode(SelectMapNodeEvent e)
    {
        Objective objective = e.Node != null ? e.Node.Objective : null;
        if (objective != null && objectives.Contains(objective))
        {
            Events.instance.Raise(new ShowScreenEvent<ObjectiveScreensManager.Screen>
            {
                Screen = ObjectiveScreensManager.Screen.Loadout,
                Objective = objective
            });
        }
    }
}
