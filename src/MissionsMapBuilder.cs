using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds the mission graph of one map area: missions on a NodeDimensions grid, NodeSpacing apart,
/// connected by mission ID, including one Start mission.
/// </summary>
public class MissionsMapBuilder
{
    public MapArea MapArea;
    public MapAreaTypeAsset MapAreaTypeAsset;
    public Vector2 Direction;
    public Objective Objective;
    public bool IsTutorial;
    public Vector2 NodeDimensions;
    public int NodeSpacing;
    public Character.Faction Faction;
    public Zone Zone;
    public List<Character> Team;
    public GameMode GameMode;

    /// <summary>
    /// The kinds of mission an ordinary node of an area can hold.
    /// </summary>
    private static readonly MissionType[] nodeTypes =
    {
        MissionType.Abandoned,
        MissionType.Pirates,
        MissionType.Slavers,
        MissionType.Hostage,
        MissionType.Hazard,
        MissionType.Friendly,
        MissionType.FuelDepot,
        MissionType.ArmorLoot,
        MissionType.WeaponLoot
    };

    /// <summary>
    /// A new graph on every read: every grid cell holds a mission linked to its four neighbours.
    /// The Start mission sits in the middle of the side the squad comes from (against Direction),
    /// and the far side's middle holds the Final mission of the objective whose goal this area is,
    /// or else the Exit to the next area. The cell beside the Start on the entry side holds a
    /// Merchant; the rest get a random kind and a random code name (the Start and the Exit are named
    /// so). Every mission costs 1 fuel to reach but the Start, which costs none. Each mission gets its
    /// facility (with the facility's room set and theme), its difficulty, a mission asset that allows
    /// that difficulty, and a default scenario.
    /// </summary>
    public List<Mission> Missions
    {
        get
        {
            int columns = Mathf.RoundToInt(NodeDimensions.x);
            int rows = Mathf.RoundToInt(NodeDimensions.y);
            Vector2 gridArea = new Vector2(columns + 1, rows + 1) * NodeSpacing;

            Vector2 start;
            Vector2 end;
            if (Mathf.Abs(Direction.y) > Mathf.Abs(Direction.x))
            {
                start = new Vector2((columns - 1) / 2, Direction.y < 0 ? rows - 1 : 0);
                end = new Vector2(start.x, rows - 1 - start.y);
            }
            else
            {
                start = new Vector2(Direction.x < 0 ? columns - 1 : 0, (rows - 1) / 2);
                end = new Vector2(columns - 1 - start.x, start.y);
            }

            bool isGoal = Objective != null && Objective.GoalMapArea == MapArea;

            List<Vector2> cells = new List<Vector2>();
            for (int x = 0; x < columns; x++)
            {
                for (int y = 0; y < rows; y++)
                {
                    cells.Add(new Vector2(x, y));
                }
            }
            // The merchant trades next to the entry, on the entry side.
            Vector2 merchant = Mathf.Abs(Direction.y) > Mathf.Abs(Direction.x) ? start + Vector2.right : start + Vector2.up;

            List<Mission> missions = new List<Mission>();
            foreach (Vector2 cell in cells)
            {
                MissionType type;
                if (cell == start)
                {
                    type = MissionType.Start;
                }
                else if (cell == end)
                {
                    type = isGoal ? MissionType.Final : MissionType.Exit;
                }
                else if (cell == merchant)
                {
                    type = MissionType.Merchant;
                }
                else
                {
                    type = nodeTypes.GetRandom();
                }

                Mission mission = new Mission
                {
                    ID = string.Format("{0}_{1}_{2}", MapArea != null ? MapArea.ID : "area", (int)cell.x, (int)cell.y),
                    CodeName = type == MissionType.Start ? "Entry" : type == MissionType.Exit ? "Exit" : RandomGenerator.GetMissionName(),
                    Faction = Faction,
                    MissionType = type,
                    FuelRequired = type == MissionType.Start ? 0 : 1,
                    Objective = type == MissionType.Final ? Objective : null,
                    Facility = getFacility(type),
                    ConfirmEncounterButtonText = "Continue",
                    GridLocation = cell,
                    Position = new Vector2(cell.x + 1, cell.y + 1) * NodeSpacing - gridArea / 2f
                };
                mission.RoomSetAsset = mission.Facility != null ? mission.Facility.RoomSet : null;
                mission.Theme = new Theme
                {
                    Asset = mission.Facility != null ? mission.Facility.Theme : null,
                    Window = new Window
                    {
                        RubbleAsset = AssetFinder.AllWindowRubble.FirstOrDefault(),
                        EffectsAsset = MissionUtils.GetWindowEffect(type, MapArea != null ? MapArea.MapAreaType : MapAreaType.None)
                    }
                };
                mission.LightColor = Color.white;
                mission.DifficultyLevel = getDifficulty(mission);
                mission.Asset = AssetFinder.AllMissions.Where(a => a.name != GameSettings.TutorialAssetName && (a.Difficulty == Mission.Difficulty.None || a.Difficulty == mission.DifficultyLevel)).GetRandom();
                // Until an encounter decides its outcome, a mission shows the default scenario,
                // Eliminate (MissionDisplay reads its name).
                mission.Scenario = new Scenario { MissionType = type, Difficulty = mission.DifficultyLevel, EncounterOutcome = MissionEncounter.Outcome.Eliminate };
                // A hostage mission (and an objective's hostage finale) holds the one to free: a
                // companion (Characters/Companions), spawned by the arena as a Character reward.
                if (type == MissionType.Hostage || (mission.Objective != null && mission.Objective.Asset.FinalOutcome == MissionEncounter.Outcome.Hostage))
                {
                    mission.Rewards.Add(new MissionReward { Type = MissionReward.RewardType.Character, Character = new CharacterAssembly { Asset = AssetFinder.AllCompanions.GetRandom(), Level = 1 }.GetPlayerCharacter() });
                }
                missions.Add(mission);
            }

            foreach (Mission mission in missions)
            {
                mission.NodeConnections = missions
                    .Where(other => Mathf.Approximately((other.GridLocation - mission.GridLocation).sqrMagnitude, 1f))
                    .Select(other => other.ID)
                    .ToArray();
            }

            return missions;
        }
    }

    /// <summary>
    /// Rated from the squad's levels (Balancing.GetMissionDifficulty), held at least at the
    /// difficulty of the objective under way or of the mission's own objective.
    /// </summary>
    private Mission.Difficulty getDifficulty(Mission mission)
    {
        Objective objective = mission.Objective ?? GameState.CurrentObjective;
        List<Character> team = Team ?? new List<Character>();
        if (objective != null)
        {
            return Balancing.GetMissionDifficulty(Zone, objective, team);
        }
        return Balancing.GetMissionDifficulty(Zone, team);
    }

    /// <summary>
    /// The Start and Exit facilities for those missions; otherwise a random facility open to the
    /// faction. Any facility when none fits.
    /// </summary>
    private FacilityAsset getFacility(MissionType type)
    {
        IEnumerable<FacilityAsset> facilities;
        if (type == MissionType.Start || type == MissionType.Exit)
        {
            FacilityAsset.Type wanted = type == MissionType.Start ? FacilityAsset.Type.Start : FacilityAsset.Type.Exit;
            facilities = AssetFinder.AllFacilities.Where(f => f.FacilityType == wanted);
        }
        else
        {
            facilities = AssetFinder.AllFacilities.Where(f => f.Random && (f.Factions == null || f.Factions.Length == 0 || f.Factions.Contains(Faction)));
        }

        FacilityAsset facility = facilities.GetRandom();
        return facility != null ? facility : AssetFinder.AllFacilities.GetRandom();
    }
}
