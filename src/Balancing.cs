/*
 * Central rule table for how the game scales with the chosen game mode and the current mission's
 * difficulty. Each property reads GameState on every access through the private shortcuts below,
 * so results follow the current mode and mission and nothing is cached. Most threshold properties
 * compare the difficulty's integer value, with Easy needing one step more than the other modes.
 * The GetMissionDifficulty overloads sum the team's levels, look the sum up in the difficulty
 * assets' level ranges for the active mode, and clamp the match to zone and objective bounds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public static class Balancing
{
	private static GameMode gameDiff
	{
		get { return GameState.GameMode; }
	}
	/// <summary>
	/// Falls back to Difficulty.None when no objective is current, so this getter does not
	/// dereference a null objective.
	/// </summary>
	private static Mission.Difficulty objDiff
	{ 
		get { return GameState.CurrentObjective != null ? GameState.CurrentObjective.Difficulty : Mission.Difficulty.None; }
	}
	/// <summary>
	/// Every difficulty threshold below reads this. With no current mission it yields None, and the
	/// integer value of None then decides each comparison.
	/// </summary>
	private static Mission.Difficulty missionDiff
	{ 
		get { return GameState.CurrentMission != null ? GameState.CurrentMission.DifficultyLevel : Mission.Difficulty.None; }
	}
	/// <summary>
	/// False when no mission is current, so the tutorial gates apply only inside a tutorial
	/// mission.
	/// </summary>
	private static bool isTutorial
	{
		get { return GameState.CurrentMission != null && GameState.CurrentMission.IsTutorial; }
	}

	//mercs
	public static bool IncludeWardenInMercs
	{
		get
		{
			// True only in Normal. FilterWhalerFromSaboteurMercs below is its exact complement, so
			// in every mode exactly one of the two is true.
			return gameDiff == GameMode.Normal;
		}
	}

	public static bool FilterWhalerFromSaboteurMercs
	{
		get
		{
			return gameDiff != GameMode.Normal;
		}
	}

	//missions
	public static bool CanRetryMission
	{
		get
		{
			// Debug mode allows retries in any game mode.
			return (GameState.GameMode == GameMode.Easy) || GameManager.DebugMode;
		}
	}

	public static int MathPathLengthAddition
	{
		get
		{
			return gameDiff == GameMode.Normal ? 1 : 0;
		}
	}

	public static int PlayerReviveCount
	{
		get
		{
			// Expects a current objective, because its inventory is read without a check. Revives
			// are offered only when the team has at least one living and at least one dead member.
			// For example, CanSubRevive true on Easy gives 2, CanSubRevive false on Normal gives
			// 0, and an all-dead team gives 0.
			if (GameState.CurrentObjective.Inventory.Team.Any(c => !c.Dead) &&
                    GameState.CurrentObjective.Inventory.Team.Any(c => c.Dead))
            {
                int reviveCount = GameState.CurrentObjective.CanSubRevive ? 1 : 0;

                if (gameDiff == GameMode.Easy)
                    reviveCount++;

                return reviveCount;
            }
            else
				return 0;
		}
	}

	//characters
	public static bool DoesPlayerGetHealthBonus
	{
		get
		{
			return gameDiff == GameMode.Easy;
		}
	}

	//enemies
	public static int BossHealthBonus
	{
		get
		{
			// Easy gives 15, 10 or 5 for Insane, Impossible or anything else, including None.
			// Other modes give 25, 15 or 10. This is separate from the GameSettings constant of
			// the same name.
			if (gameDiff == GameMode.Easy)
			{
				switch(missionDiff)
				{
					case Mission.Difficulty.Insane: return 15;
					case Mission.Difficulty.Impossible: return 10;
					default: return 5;
				}
			}
			else
			{
				switch(missionDiff)
				{
					case Mission.Difficulty.Insane: return 25;
					case Mission.Difficulty.Impossible: return 15;
					default: return 10;
				}
			}
		}
	}
	public static bool CanEnemyCritical
	{
		get
		{
			// Tutorials block enemy criticals in every mode. For a difficulty whose integer is 3,
			// Easy gives false because 3 is not above 3, while the other modes give true.
			if (isTutorial)
				return false;
			
			if (gameDiff == GameMode.Easy)
				return (int)missionDiff > 3;
			else
				return (int)missionDiff > 2;
		}
	}
	public static bool CanEnemyDodge
	{
		get
		{
			// Uses the same tutorial rule and thresholds as CanEnemyCritical, so the two switch on
			// together.
			if (isTutorial)
				return false;
			
			if (gameDiff == GameMode.Easy)
				return (int)missionDiff > 3;
			else
				return (int)missionDiff > 2;
		}
	}
	public static bool OutcomesIncludeHigh
	{
		get
		{
			// Has no tutorial check, and its thresholds sit one step below the critical ones:
			// above 2 on Easy, above 1 otherwise.
			if (gameDiff == GameMode.Easy)
				return (int)missionDiff > 2;
			else
				return (int)missionDiff > 1;
		}
	}
	public static bool OutcomesIncludeTrap
	{
		get
		{
			// Same thresholds as OutcomesIncludeHigh.
			if (gameDiff == GameMode.Easy)
				return (int)missionDiff > 2;
			else
				return (int)missionDiff > 1;
		}
	}

	//turrets	
	public static bool MissionsHaveTurretsInHighAlert
	{
		get
		{
			// Depends only on the game mode, not on mission difficulty.
			return gameDiff == GameMode.Normal;
		}
	}

	public static bool MissionsHaveTurrets
	{
		get
		{
		
			
				// Same thresholds as the outcome properties: above 2 on Easy, above 1 elsewhere.
				if (gameDiff == GameMode.Easy)
					return (int)missionDiff > 2;
				else
					return (int)missionDiff > 1;
			}
		}

	public static bool MissionsTurretsHaveFullPod
	{
		get
		{
			// Needs one step more than MissionsHaveTurrets, so full pods only appear on missions
			// that already have turrets.
			if (gameDiff == GameMode.Easy)
				return (int)missionDiff > 3;
			else
				return (int)missionDiff > 2;
		}
	}
	public static Mission.Difficulty MissionTurretLevel
	{
		get
		{
			// On Easy, turrets run one difficulty step below the mission through enum arithmetic.
			// Other modes use the mission's level unchanged.
			if (GameState.GameMode == GameMode.Easy) {
				return missionDiff - 1;
			} else {
				return missionDiff;
			}
		}
	}
	public static bool EnemiesCanOverwatch
	{
		get
		{
			if (isTutorial)
				return false;

			// Outside tutorials, every mode except Easy allows this, and Easy needs a difficulty
			// above 1. EnemiesCanHear uses the same rule.
			return gameDiff != GameMode.Easy || (int)missionDiff > 1;
		}
	}
	
	public static bool EnemiesCanDisperse
	{
		get
		{
			if (isTutorial)
				return false;
			
			if (gameDiff == GameMode.Easy)
				return (int)missionDiff > 2;
			else
				return (int)missionDiff > 1;
		}
	}
	
	public static bool EnemiesCanDisperseAndOverwatch
	{
		get
		{
			if (isTutorial)
				return false;
			
			// Needs one step more than EnemiesCanDisperse, so whenever this is true, dispersal is
			// enabled too.
			if (gameDiff == GameMode.Easy)
				return (int)missionDiff > 3;
			else
				return (int)missionDiff > 2;
		}
	}
	
	public static bool TurretsCanOverwatch
	{
		get
		{
			// Has the highest thresholds in this class, above 4 on Easy and above 3 elsewhere, and
			// no tutorial check.
			if (gameDiff == GameMode.Easy)
				return (int)missionDiff > 4;
			else
				return (int)missionDiff > 3;
		}
	}

	public static bool EnemiesCanHear
	{
		get
		{
			if (isTutorial)
				return false;

			return gameDiff != GameMode.Easy || (int)missionDiff > 1;
		}
	}


	#region Mission Difficulty
	public static Mission.Difficulty GetMissionDifficulty(Mission mission, Zone zone = null)
	{
		// A null zone defaults to the current zone. The objective's computed difficulty takes
		// precedence, then an asset difficulty other than None, then the zone and team
		// computation.
		if (zone == null)
			zone = GameState.CurrentZone;

		if (mission.Objective != null)
		{
			return GetMissionDifficulty(zone, mission.Objective, GameState.Team);
		}
		else if (mission.Asset != null && mission.Asset.Difficulty != Mission.Difficulty.None)
		{
			return mission.Asset.Difficulty;
		}
		else
		{
			return GetMissionDifficulty(zone, GameState.Team);
		}
	}

    /// <summary>
    /// Uses the objective's own zone rather than the current zone, and falls back to the
    /// objective's preset difficulty whenever GameState.Team is null.
    /// </summary>
    public static Mission.Difficulty GetMissionDifficulty(Objective obj)
    {
        // not in game, just return the default
        if (GameState.Team == null)
            return obj.Difficulty;
        else
            return GetMissionDifficulty(obj.Zone, obj, GameState.Team);
    }

    public static Mission.Difficulty GetMissionDifficulty(Zone zone, Objective obj, List<Character> team)
	{
		return GetMissionDifficulty(zone, obj, getTotalLevel(team));
	}

	public static Mission.Difficulty GetMissionDifficulty(Zone zone, Objective obj, int total)
	{
		var diff = getDifficulty(total);

		if (diff != null)
		{
			// The objective's difficulty is the floor, and the zone's maximum (or 5 without a
			// zone) is the ceiling. For example, a table value of 2 with objective 3 and zone max
			// 4 gives 3.
			return (Mission.Difficulty)Mathf.Clamp((int)diff.Difficulty, (int)obj.Difficulty, zone != null ? (int)zone.MaxDifficulty : 5);
		}
		else
		{
			Debug.LogErrorFormat("Unable to find difficulty for {0} with levels {1} on {2}", zone != null ? zone.NameDisplay : "", total, gameDiff);
			// When no range covers the total, the zone minimum is returned after logging.
			return zone.MinDifficulty;
		}
	}

	public static Mission.Difficulty GetMissionDifficulty(Zone zone, List<Character> team)
	{
		return GetMissionDifficulty(zone, getTotalLevel(team));
	}

	public static Mission.Difficulty GetMissionDifficulty(Zone zone, int total)
	{
		var diff = getDifficulty(total);

		if (diff != null)
		{
			// Without an objective, the floor is the zone minimum, or 1 without a zone. For
			// example, a table value of 5 with zone bounds 2 to 4 gives 4.
			return (Mission.Difficulty)Mathf.Clamp((int)diff.Difficulty, zone != null ? (int)zone.MinDifficulty : 1, zone != null ? (int)zone.MaxDifficulty : 5);
		}
		else
		{
			Debug.LogErrorFormat("Unable to find difficulty for {0} with levels {1} on {2}", zone != null ? zone.NameDisplay : "", total, gameDiff);
			return zone.MinDifficulty;
		}
	}


	private static int getTotalLevel(IEnumerable<Character> team)
	{
		// An empty team sums to 0, which is then looked up like any other total.
		return team.Sum(t => t.Level);
	}

	private static DifficultyAsset getDifficulty(int total)
	{
		DifficultyAsset diff = null;

		if (gameDiff == GameMode.Easy)
		{
			// Ranges are inclusive at both ends, with x as the lower and y as the upper bound. If
			// ranges overlap, the first asset in AllDifficulties wins, and null means no range
			// covers the total.
			diff = AssetFinder.AllDifficulties.FirstOrDefault(d => total >= d.EasyLevelRange.x && total <= d.EasyLevelRange.y);
		}
		else
		{
			diff = AssetFinder.AllDifficulties.FirstOrDefault(d => total >= d.NormalLevelRange.x && total <= d.NormalLevelRange.y);
		}

		return diff;
	}

	#endregion

}
