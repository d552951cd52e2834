/*
 * Builds one Objective for a zone: it picks an objective asset by id, by constraint or at random
 * from those the zone's level and the current and past objectives still allow, then settles
 * faction and difficulty, places the start and goal map areas a set path length apart and fills in
 * the path, bonuses and inventory. Callers set Zone, and optionally Faction, Team, Sub or Asset,
 * before reading Objective, which does all the work. The path graph, difficulty asset and
 * available list are built lazily from whatever is set at first use and then kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ObjectiveBuilder
{
	/// <summary>
	/// Last built objective; Objective returns it again only while Cache is true.
	/// </summary>
	private Objective objective;
	public Zone Zone;
	public Zone CurrentZone;
	public List<Objective> CurrentObjectives = new List<Objective>();
	private ProcMapPath _pathMaker;
	private DifficultyAsset _difficulty;
	private IEnumerable<string> _currentObjectiveIds;
	public List<Objective> PastObjectives = new List<Objective>();
	private IEnumerable<string> _pastObjectiveIds;
	public bool Cache;
	public Mission.Difficulty Difficulty;
	public bool IncludeTeam = true;
	private int? level;
	private Character.Faction faction;
	private Sub sub;
	private List<Character> team;
	public GameMode Mode = GameMode.Easy;
	private ObjectiveAsset asset;
	public string ObjectiveId;
	public Objective.Constraint Constraint;
	private IEnumerable<ObjectiveAsset> _availableObjectives;
	/// <summary>
	/// How many times the goal search has shortened the allowed path length; reset for each new
	/// objective.
	/// </summary>
	private int retryCount;
	/// <summary>
	/// Built once from the grid locations of Zone's map areas on first use, so Zone must be set by
	/// then, and later Zone changes keep the old graph.
	/// </summary>
	private ProcMapPath pathMaker
	{
		get
		{
			if (_pathMaker == null)
			{
				_pathMaker = new ProcMapPath();
				_pathMaker.SetNodes(Zone.MapAreas.Select(ma => ma.GridLocation));
			}
			return _pathMaker;
		}
	}

	/// <summary>
	/// Cached after the first read, so later changes to Difficulty do not change it; Objective sets
	/// Difficulty before the goal search first reads it.
	/// </summary>
	public DifficultyAsset DifficultyAsset
	{
		get
		{
			if (_difficulty == null)
			{
				_difficulty = AssetFinder.AllDifficulties.FirstOrDefault(d => d.Difficulty == Difficulty);
			}
			return _difficulty;
		}
	}

	private IEnumerable<string> currentObjectiveIds
	{
		get
		{
			if (_currentObjectiveIds == null)
			{
				_currentObjectiveIds = CurrentObjectives.Select(o => o.ID);
			}
			return _currentObjectiveIds;
		}
	}

	private IEnumerable<string> pastObjectiveIds
	{
		get
		{
			if (_pastObjectiveIds == null)
			{
				_pastObjectiveIds = PastObjectives.Select(o => o.ID);
			}
			return _pastObjectiveIds;
		}
	}

	/// <summary>
	/// Falls back to the zone's unlock level, with a warning, when never set.
	/// </summary>
	public int Level
	{
		get
		{
			if (level.HasValue)
			{
				return level.Value;
			}
			Debug.LogWarning("level not set in ObjectiveBuilder");
			return Zone.UnlockLevel;
		}
		set => level = value;
	}

	/// <summary>
	/// Order of precedence: an explicitly set faction, then the asset's faction, then the zone's,
	/// with Raiders when the zone has none.
	/// </summary>
	public Character.Faction Faction
	{
		get
		{
			if (faction != Character.Faction.None)
			{
				return faction;
			}
			if (asset != null && asset.Faction != Character.Faction.None)
			{
				return asset.Faction;
			}
			if (Zone.Faction == Character.Faction.None)
			{
				return Character.Faction.Raiders;
			}
			return Zone.Faction;
		}
		set => faction = value;
	}

	/// <summary>
	/// Without a set sub, each read makes a new Sub with a random asset and stores nothing;
	/// Objective only adds an explicitly set sub to the inventory.
	/// </summary>
	public Sub Sub
	{
		get
		{
			if (sub != null)
			{
				return sub;
			}
			return new Sub
			{
				Asset = Utils.GetRandom(AssetFinder.AllSubs)
			};
		}
		set => sub = value;
	}

	public List<Character> Team
	{
		get => team;
		set => team = value;
	}

	/// <summary>
	/// Setting this before reading Objective skips asset selection entirely.
	/// </summary>
	public ObjectiveAsset Asset
	{
		set => asset = value;
	}

	/// <summary>
	/// Recomputed whenever the cached result is null or empty.
	/// </summary>
	public IEnumerable<ObjectiveAsset> AvailableObjectives
	{
		get
		{
			if (_availableObjectives == null || _availableObjectives.Count() == 0)
			{
				IEnumerable<ObjectiveAsset> available = from o in (from o in AssetFinder.AllObjectives
						where o.Random
						select o).Where(o =>
					{
						// Keeps an asset when its ZoneLevel equals the zone's unlock level, or
						// when it is OncePerZone or Procedural at or below that level. For unlock
						// level 3: a Procedural asset at level 2 stays, a Story asset at level 2
						// goes, and a OncePerZone asset at level 4 goes.
						if (o.Constraint != Objective.Constraint.OncePerZone || Zone.UnlockLevel < o.ZoneLevel)
						{
							if (o.ZoneLevel != Zone.UnlockLevel)
							{
								return o.Constraint == Objective.Constraint.Procedural && !(Zone.UnlockLevel < o.ZoneLevel);
							}
							return true;
						}
						return true;
					})
					select o;
				available = filterObjectives(available);
				// Procedural objectives are a fallback: they are dropped when Zone differs from a
				// set CurrentZone, when any non-procedural choice remains, or when two current
				// objectives are already procedural.
				if ((CurrentZone != null && Zone != CurrentZone) || available.Any(o => o.Constraint != Objective.Constraint.Procedural && o.Random) || CurrentObjectives.Count(o => o.Asset.Constraint == Objective.Constraint.Procedural) >= 2)
				{
					available = available.Except(available.Where(o => o.Constraint == Objective.Constraint.Procedural));
				}
				_availableObjectives = available;
			}
			return _availableObjectives;
		}
	}

	/// <summary>
	/// Removes assets already in use: those of current objectives in this zone, Story and Once
	/// assets of any past objective, and OncePerZone assets of past objectives in this zone or of
	/// any current objective. Except also drops duplicates from the input.
	/// </summary>
	private IEnumerable<ObjectiveAsset> filterObjectives(IEnumerable<ObjectiveAsset> assets)
	{
		if (CurrentObjectives != null && CurrentObjectives.Count > 0)
		{
			assets = (from o in assets.Except(from o in CurrentObjectives
						where o.Zone == Zone
						select o.Asset)
					select o).ToList();
		}
		if (PastObjectives != null && PastObjectives.Count > 0)
		{
			assets = (from o in assets.Except((from o in PastObjectives
						select o.Asset).Where(o => o.Constraint == Objective.Constraint.Story || o.Constraint == Objective.Constraint.Once))
					select o).ToList();
		}
		if (PastObjectives != null && PastObjectives.Count > 0)
		{
			assets = assets.Except(from o in PastObjectives.Where(o => o.Zone == Zone).Select(o => o.Asset)
				where o.Constraint == Objective.Constraint.OncePerZone
				select o);
		}
		if (CurrentObjectives != null && CurrentObjectives.Count > 0)
		{
			assets = assets.Except(from o in CurrentObjectives.Select(o => o.Asset)
				where o.Constraint == Objective.Constraint.OncePerZone
				select o);
		}
		return assets;
	}

	/// <summary>
	/// Precedence: a fixed ObjectiveId, then a requested Constraint, then a random pick; the first
	/// two return null when filtering has removed every match.
	/// </summary>
	public ObjectiveAsset GetObjectiveAsset()
	{
		if (!string.IsNullOrEmpty(ObjectiveId))
		{
			return filterObjectives(AssetFinder.AllObjectives).FirstOrDefault(o => o.ID == ObjectiveId);
		}
		if (Constraint != Objective.Constraint.None)
		{
			// The constraint search accepts assets at the zone's exact level, plus OncePerZone
			// ones at or below it.
			return filterObjectives(AssetFinder.AllObjectives).Where(o => o.ZoneLevel == Zone.UnlockLevel || (o.Constraint == Objective.Constraint.OncePerZone && !(Zone.UnlockLevel < o.ZoneLevel))).FirstOrDefault(o => o.Constraint == Constraint);
		}
		return Utils.GetRandom(AvailableObjectives.Where(o => o.Random));
	}

	public ObjectiveBuilder()
	{
		CurrentObjectives = new List<Objective>();
		PastObjectives = new List<Objective>();
	}

	/// <summary>
	/// With Cache off, every read builds a new objective, though the asset chosen on the first read
	/// stays in the field and is reused.
	/// </summary>
	public Objective Objective
	{
		get
		{
			if (!Cache || objective == null)
			{
				if (asset == null)
				{
					asset = GetObjectiveAsset();
					if (asset != null)
					{
						Debug.LogFormat("create objective with constraint {0} outcome {1} and start {2}", asset.Constraint, asset.FinalOutcome, asset.StartPoint);
					}
				}
				if (asset == null)
				{
					return null;
				}
				objective = new Objective
				{
					Asset = asset
				};
				objective.Zone = Zone;
				objective.Faction = Faction;
				// Difficulty must be set before the goal search, because the path-length window
				// comes from the matching difficulty asset.
				Difficulty = getDifficulty();
				Debug.LogFormat("set difficulty to {0}, zone {1} - {2}, asset {3}", Difficulty, Zone.MinDifficulty, Zone.MaxDifficulty, asset.Difficulty);
				objective.Difficulty = Difficulty;
				// Each objective starts the goal search with the full path length.
				retryCount = 0;
				// First starts at the zone's start area and searches for a distant goal; Enemy
				// swaps the roles, making the start area the goal.
				if (asset.StartPoint == Objective.Start.First)
				{
					objective.StartMapArea = Zone.MapAreas.Where((MapArea m) => m.MapAreaType == MapAreaType.Start).First();
					objective.GoalMapArea = getGoalMapArea(objective.StartMapArea);
				}
				else if (asset.StartPoint == Objective.Start.Enemy)
				{
					objective.GoalMapArea = Zone.MapAreas.Where((MapArea m) => m.MapAreaType == MapAreaType.Start).First();
					objective.StartMapArea = getGoalMapArea(objective.GoalMapArea);
				}
				// Without a start and a goal (a StartPoint other than First or Enemy, or no area
				// that fits the path length) there is no objective.
				if (objective.StartMapArea == null || objective.GoalMapArea == null)
				{
					objective = null;
					return null;
				}
				objective.Path = CreatePath(objective.StartMapArea, objective.GoalMapArea);
				// Links the goal area back to its objective.
				objective.GoalMapArea.Objective = objective;
				objective.StartBonus = getObjectiveStartBonus(Difficulty);
				// Only credit rewards get a completion bonus.
				if (objective.Reward == Objective.RewardType.Credits)
				{
					objective.CompleteBonus = getObjectiveCompleteBonus(Difficulty);
				}
				if (Team != null)
				{
					objective.Inventory.AddTeam(Team);
				}
				if (sub != null)
				{
					objective.Inventory.AddSub(sub);
				}
			}
			return objective;
		}
	}

	/// <summary>
	/// Asset settings win: the asset's DifficultyHC in Normal mode, else the asset's own
	/// difficulty. Otherwise the zone's range is spread across current objectives: the minimum
	/// until one uses it, then the maximum, then a random value strictly between them, or any value
	/// in range when the range holds two or fewer.
	/// </summary>
	public Mission.Difficulty getDifficulty()
	{
		if (asset != null && Mode == GameMode.Normal && asset.DifficultyHC != Mission.Difficulty.None)
		{
			return asset.DifficultyHC;
		}
		if (asset != null && asset.Difficulty != Mission.Difficulty.None)
		{
			return asset.Difficulty;
		}
		IEnumerable<Mission.Difficulty> source = from d in (Mission.Difficulty[])Enum.GetValues(typeof(Mission.Difficulty))
			where d >= Zone.MinDifficulty && d <= Zone.MaxDifficulty
			select d;
		if (!CurrentObjectives.Any(o => o.Difficulty == Zone.MinDifficulty))
		{
			return Zone.MinDifficulty;
		}
		if (!CurrentObjectives.Any(o => o.Difficulty == Zone.MaxDifficulty))
		{
			return Zone.MaxDifficulty;
		}
		if (source.Count() > 2)
		{
			return Utils.GetRandom(source.Where((Mission.Difficulty d) => d > Zone.MinDifficulty && d < Zone.MaxDifficulty));
		}
		return Utils.GetRandom(source);
	}

	/// <summary>
	/// Unlisted difficulties get 100, the same as Medium; Hard yields 125.
	/// </summary>
	public int getObjectiveStartBonus(Mission.Difficulty diff)
	{
		switch (diff)
		{
		case Mission.Difficulty.Medium:
			return 100;
		case Mission.Difficulty.Hard:
			return 125;
		case Mission.Difficulty.Impossible:
			return 150;
		case Mission.Difficulty.Insane:
			return 200;
		default:
			return 100;
		}
	}

	/// <summary>
	/// Unlisted difficulties get 200; Insane gives five times that.
	/// </summary>
	public int getObjectiveCompleteBonus(Mission.Difficulty diff)
	{
		switch (diff)
		{
		case Mission.Difficulty.Medium:
			return 300;
		case Mission.Difficulty.Hard:
			return 400;
		case Mission.Difficulty.Impossible:
			return 600;
		case Mission.Difficulty.Insane:
			return 1000;
		default:
			return 200;
		}
	}

	/// <summary>
	/// Maps each node of the shortest grid path back to the map area at that location; nodes with
	/// no area are logged and left out, so the list can be shorter than the path.
	/// </summary>
	public List<MapArea> CreatePath(MapArea start, MapArea end)
	{
		List<MapArea> list = new List<MapArea>();
		foreach (Vector2 node in pathMaker.GetShortestPath(start.GridLocation, end.GridLocation))
		{
			MapArea mapArea = Zone.MapAreas.FirstOrDefault((MapArea ma) => Utils.Approximately(ma.GridLocation, node));
			if (mapArea != null)
			{
				list.Add(mapArea);
			}
			else
			{
				Debug.LogErrorFormat("Create Zone Path failed at {0}", node);
			}
		}
		return list;
	}

	/// <summary>
	/// A two-value window of accepted path lengths: if MapAreaCount plus the addition is 5, lengths
	/// 5 and 6 pass, and each retry lowers both ends by one.
	/// </summary>
	private int pathLenMin => DifficultyAsset.MapAreaCount + Balancing.MathPathLengthAddition - retryCount;

	private int pathLenMax => DifficultyAsset.MapAreaCount + Balancing.MathPathLengthAddition + 1 - retryCount;

	/// <summary>
	/// Tries candidates five at a time, farthest from start first, and takes the first whose
	/// shortest path length lies in the window. Areas directly connected to start and goals of
	/// current objectives are never candidates.
	/// </summary>
	public MapArea getGoalMapArea(MapArea start)
	{
		MapArea mapArea = null;
		// Every current objective needs a GoalMapArea here.
		IEnumerable<string> currentGoalAreas = CurrentObjectives.Select(o => o.GoalMapArea.NodeName);
		IOrderedEnumerable<MapArea> candidates = from m in Zone.MapAreas
			where !m.NodeConnections.Contains(start.NodeName) && !currentGoalAreas.Contains(m.NodeName)
			orderby (m.GridLocation - start.GridLocation).sqrMagnitude descending
			select m;
		int skip = 0;
		while (mapArea == null)
		{
			IEnumerable<MapArea> batch = candidates.Skip(skip).Take(5);
			skip += 5;
			foreach (MapArea item in batch)
			{
				int count = pathMaker.GetShortestPath(start.GridLocation, item.GridLocation).Count;
				if (count >= pathLenMin && count <= pathLenMax)
				{
					mapArea = item;
					break;
				}
			}
			// Once all candidates fail, it recurses with a shorter window; after three retries it
			// gives up and returns null, which Objective treats as no objective.
			if (mapArea == null && skip > candidates.Count())
			{
				Debug.LogErrorFormat("Unable to set goal in {0} for {1} path nodes from {2} areas path len {3}/{4} all areas {5}", Zone.NameDisplay, DifficultyAsset.MapAreaCount, candidates.Count(), pathLenMin, pathLenMax, Zone.MapAreas.Count);
				if (retryCount >= 3)
				{
					break;
				}
				retryCount++;
				// retryCount is a field, so the recursive call sees the raised value.
				mapArea = getGoalMapArea(start);
				break;
			}
		}
		return mapArea;
	}
}
