using System.Linq;
using GameEvents;

/// <summary>
/// The zone map of the objective chooser: the map areas of a zone, where the goal areas of the
/// objectives on offer are marked by their objective. Choosing a goal area opens that objective's
/// loadout; the squad does not move on this map.
/// </summary>
public class ZoneMapManager : MapManager
{
    /// <summary>
    /// Shows the objective's zone; with no objective, the zone the squad is in, else the zone of
    /// the first objective on offer.
    /// </summary>
    public void SetObjective(Objective objective)
    {
        Zone zone = objective != null ? objective.Zone : GameState.CurrentZone;
        if (zone == null && GameState.Objectives.Count > 0)
        {
            zone = GameState.Objectives.First().Zone;
        }

        if (zone != null)
        {
            SetMap(zone);
        }
    }

    protected override void onSelectNode(SelectMapNodeEvent e)
    {
        Objective objective = e.Node != null ? e.Node.Objective : null;
        if (objective != null && GameState.Objectives.Contains(objective))
        {
            Events.instance.Raise(new ShowScreenEvent<ObjectiveScreensManager.Screen>
            {
                Screen = ObjectiveScreensManager.Screen.Loadout,
                Objective = objective
            });
        }
    }
}
