using System.Linq;
using GameEvents;
using UnityEngine;

/// <summary>
/// The launch panel of the mission loadout (PanelScreenManager sends it SetMission). It offers the
/// enemy factions and difficulties that have an enemy grouping (AssetFinder.AllEnemyGroupings),
/// selects the mission's own, and gives the mission the enemies of the grouping picked: the pod for
/// the enemy rooms, the large pod for the other rooms, the boss, and the turrets of the turret
/// grouping at Balancing.MissionTurretLevel. A pick no grouping has, or that the mission's asset
/// does not allow, is refused. A scenario that hides a thing to find gets one (a level drop).
/// </summary>
public class MissionLauncher : MonoBehaviour
{
    [SerializeField] private FactionGrid factionGrid;
    [SerializeField] private DifficultyGrid difficultyGrid;

    private Mission mission;

    private void OnEnable()
    {
        Events.instance.AddListener<SelectFactionEvent>(onSelectFaction);
        Events.instance.AddListener<SelectDifficultyEvent>(onSelectDifficulty);
    }

    private void OnDisable()
    {
        Events.instance.RemoveListener<SelectFactionEvent>(onSelectFaction);
        Events.instance.RemoveListener<SelectDifficultyEvent>(onSelectDifficulty);
    }

    public void SetMission(Mission mission)
    {
        this.mission = mission;
        // A scenario that gives its primary loot a room of its own (the thing to find) needs one.
        if (mission.Scenario != null && mission.Scenario.LootRoomLocation != GameEnums.RoomLocation.Anywhere && mission.Rewards.Count == 0)
        {
            mission.Rewards.Add(MissionRewardUtils.GetLevelDrop());
        }

        // Turret groupings give a mission its turrets, not its enemy faction.
        factionGrid.SetFactions(AssetFinder.AllFactions.Where(f => f.Faction != Character.Faction.Turrets &&
            AssetFinder.AllEnemyGroupings.Any(g => g.Faction == f.Faction)));
        difficultyGrid.SetDifficulties(AssetFinder.AllDifficulties.Where(d =>
            AssetFinder.AllEnemyGroupings.Any(g => g.Faction != Character.Faction.Turrets && g.Difficulty == d.Difficulty)));

        Events.instance.Raise(new SelectFactionEvent { Faction = mission.Faction });
        Events.instance.Raise(new SelectDifficultyEvent { Difficulty = mission.DifficultyLevel });
    }

    private void onSelectFaction(SelectFactionEvent e)
    {
        if (mission != null)
        {
            applyGrouping(e.Faction, mission.DifficultyLevel);
        }
    }

    private void onSelectDifficulty(SelectDifficultyEvent e)
    {
        if (mission != null)
        {
            applyGrouping(mission.Faction, e.Difficulty);
        }
    }

    private void applyGrouping(Character.Faction faction, Mission.Difficulty difficulty)
    {
        EnemyGroupingAsset grouping = AssetFinder.AllEnemyGroupings.FirstOrDefault(g => g.Faction == faction && g.Difficulty == difficulty);
        // A mission asset with a difficulty of its own refuses any other (as DifficultyButton shows).
        if (grouping == null || (mission.Asset != null && mission.Asset.Difficulty != Mission.Difficulty.None && mission.Asset.Difficulty != difficulty))
        {
            Debug.LogFormat("{0} at {1} refused: kept {2} at {3}", faction, difficulty, mission.Faction, mission.DifficultyLevel);
            return;
        }

        mission.Faction = faction;
        mission.DifficultyLevel = difficulty;
        if (mission.Scenario != null)
        {
            mission.Scenario.Difficulty = difficulty;
        }
        mission.EnemyRoomAssets = grouping.Pod.ToList();
        mission.SecondaryRoomAssets = grouping.LargePod.ToList();
        mission.BossRoomAsset = grouping.Boss;

        EnemyGroupingAsset turrets = AssetFinder.AllEnemyGroupings.FirstOrDefault(g => g.Faction == Character.Faction.Turrets && g.Difficulty == Balancing.MissionTurretLevel);
        mission.TurretRoomAssets = turrets == null ? new System.Collections.Generic.List<CharacterAsset>()
            : (Balancing.MissionsTurretsHaveFullPod ? turrets.LargePod : turrets.Pod).ToList();

        Debug.LogFormat("mission {0}: {1} at {2}, {3} per pod, {4} turrets", mission.CodeName, faction, difficulty, mission.EnemyRoomAssets.Count, mission.TurretRoomAssets.Count);
    }
}
