/*
 * Builds a mission level from a grid of rooms produced by ProceduralMap, then fills it with set
 * pieces, loot, enemies and the player team. SetupMission is a coroutine that yields between
 * phases: it generates and initializes the map, sizes and scans a pathfinding grid, instantiates
 * one Tiled map per room, adds doors or blocks on each side, then spawns subs, goal, node, unlock
 * and door objects, rewards, extra loot, lighting and theme. The other overrides (spawnBoss,
 * spawnEnemies, spawnTeam, spawnGoalObject) read rm, entryRoom and exitRoom, which SetupMission
 * sets, so they must run after it. Grid coordinates become world positions by scaling with
 * roomSize and negating y.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Pathfinding;
using Tiled2Unity;

public class ProceduralManager : MissionManager{

	/// <summary>
	/// When left unset, SetupMission skips both the pathfinding grid setup and the later scan.
	/// </summary>
	[SerializeField] private GameObject pathfindingPrefab;

	/// <summary>
	/// Created in Awake under levelParent; every instantiated room map is parented here.
	/// </summary>
	private GameObject roomParent;

	/// <summary>
	/// Assigned in SetupMission; before that mapSize returns zero and members that dereference rm
	/// would throw.
	/// </summary>
	private ProceduralMap rm;

	/// <summary>
	/// Looked up only after every room has its Map, because spawnTeam and the Escape goal use their
	/// maps.
	/// </summary>
	private Room entryRoom, exitRoom;

	public ProceduralMap RoomMap {
		get { return rm; }
	}

	/// <summary>
	/// Reading Value requires the entry room to have a map coordinate.
	/// </summary>
	private Vector2 entryRoomLocation {
		get { return entryRoom.MapCoordinate.Value; }
	}

	protected override void Awake() {
		base.Awake ();

		roomParent = new GameObject ("Rooms");
		roomParent.transform.SetParent (levelParent.transform);
	}

	/// <summary>
	/// World units covered by one grid cell: 19 wide and 18 tall. A 3x2 room grid gives a mapSize
	/// of 57x36.
	/// </summary>
	private Vector2 roomSize = new Vector2(19,18);
	/// <summary>
	/// Returns the same size as mapSize, so LevelBounds and SpawnBounds cover the same area.
	/// </summary>
	private Vector2 mapSizeBuffer {
		get { return new Vector2 (mapSize.x, mapSize.y); }
	}
	private Vector2 mapSize {
		get { return rm != null ? new Vector2 (rm.RoomGridSize.x * roomSize.x, rm.RoomGridSize.y * roomSize.y) : Vector2.zero; }
	}
	private Vector3 mapOrigin {
		get { return new Vector3 (0, 0, 0); }
	}
	/// <summary>
	/// Rooms extend from the origin toward negative y, so the centre has negative y; a 57x36 map
	/// gives (28.5, -18, 0).
	/// </summary>
	private Vector3 mapCenter {
		get { return new Vector3 (mapSize.x / 2f, -mapSize.y / 2f, 0); }
	}
	private Bounds mapBounds {
		get { return new Bounds (mapCenter, mapSizeBuffer); }
	}

	private int roomsTotal {
		get { return rm.TotalRooms; }
	}

	/// <summary>
	/// Escape swaps the goal for a freshly spawned exit point in the exit room; FindSub spawns an
	/// exit point in a sub room and aims goalPoint at that room's centre; other goals fall back to
	/// the base behaviour.
	/// </summary>
	protected override void spawnGoalObject(Scenario.Goal stepGoal)
	{
		Debug.Log("spawnGoalObject");
		switch (stepGoal)
		{
			//Destroy old exit and spawn Point
			case Scenario.Goal.Escape:
				exitPoints.Clear();
				// This early return comes after exitPoints.Clear, so for a trap with an existing
				// goal the list stays empty while the goal object is kept.
				if (mission.Scenario.EncounterOutcome == MissionEncounter.Outcome.Trap && goal != null)
				{
					//Traps shouldn't destroy entry.
					return;
				}

				if (goal != null)
				{
					Destroy(goal);
				}
				// Exit points are placed on objects tagged PlayerSpawnPoint, and the first one
				// found becomes the goal.
				spawner.SpawnElements(exitRoom, new List<GameObject> { exitPointPrefab }.ToArray(), "PlayerSpawnPoint");
				setExitPoints();
				goal = exitPoints.First().gameObject;

				break;
			
			case Scenario.Goal.FindSub:
				Room subRoom = rm.GetRoom(Room.Type.Sub);
				if (subRoom != null) {
					spawner.SpawnElements(subRoom, new List<GameObject> { exitPointPrefab }.ToArray(), "PlayerSpawnPoint");
					goalPoint = subRoom.MapCenterWorld;

					setExitPoints();
				} else {
					Debug.LogError ("goal was find sub but no room found");
				}
				break;
			
			default:
				base.spawnGoalObject(stepGoal);
				break;
		}
	}

	protected override Vector3 getSubLocation (bool isExit)
	{
		// This local exitRoom is a room type and hides the exitRoom field inside this method.
		Room.Type exitRoom = isExit ? Room.Type.Exit : Room.Type.Unlock;

		// Picks a random Setpiece-tagged object from the exit room's map, or the unlock room's map
		// for an entry; with none found it logs and falls back to the current player position.
		GameObject setPieceSpawn = Utils.GetRandom(Utils.FindWithTag (rm.GetRoom (exitRoom).Map.gameObject, "Setpiece"));
		if (setPieceSpawn != null) {
			return setPieceSpawn.transform.position;
		} else {
			Debug.LogError ("No exit spawnpoint found");
			return ArenaManager.CurrentPlayer.Position;
		}
	}

	protected override void onEnterSubComplete()
	{
		// Acts only while the current step is FindSub: advances the scenario step, removes exit
		// points and asks listeners to re-evaluate the mission step.
		if (mission.CurrentStep == Scenario.Goal.FindSub) {
			mission.Scenario.IncrementStep ();
			destroyExitPoints ();
			GameEvents.Events.instance.Raise (new GameEvents.MissionStepEvaluateEvent { Mission = mission });
		}
	}

	public override Vector2 MapSize
	{
		get { return mapSize; }
	}

	public override int NumberOfRooms
	{
		get { return roomsTotal; }
	}

	public override Bounds LevelBounds
	{
		get { return new Bounds (mapCenter, mapSizeBuffer); }
	}

	public override Bounds SpawnBounds
	{
		get { return new Bounds (mapCenter, mapSize); }
	}

	public override Vector3 MapCenter
	{
		get { return mapCenter; }
	}

	public override Vector3 MapOrigin
	{
		get { return mapOrigin; }
	}

	public override IEnumerable<Transform> RoomObjects
	{
		// Lazily projects each room's map transform, so it needs the maps that SetupMission
		// creates.
		get { return rm.Rooms.Select (r => r.Map.transform); }
	}

	public override GameObject LevelParent
	{
		get
		{
			return levelParent;
		}
	}

	public override System.Collections.IEnumerator SetupMission() {
		rm = ProceduralMap.New (mission);

		// Only logs the rewards; they are spawned later from a copy of the list.
		foreach (MissionReward reward in mission.Rewards) {
			if (reward != null) {
				Debug.Log ("reward "+reward.NameDisplay);
			}
		}

		// Must run before setUpPathfinding, whose grid size comes from rm.RoomGridSize through
		// mapSize.
		rm.Initialize ();

		yield return null;

		if (pathfindingPrefab) {
			setUpPathfinding ();	
		}

		yield return null;

		Debug.LogFormat ("build map for {0}: {1}, theme {2}, room set {3}", mission.MissionType, 
			mission.EncounterOutcome.Outcome, 
			mission.Theme.Asset.name, 
			mission.RoomSetAsset.Name);

		// Each room gets a random Tiled map for its type, placed at its grid coordinate.
		foreach (Room room in rm.Rooms) {
			room.Map = createRoomMap (room, room.MapCoordinate.Value);
		}

		entryRoom = rm.GetRoom (Room.Type.Entry);
		exitRoom = rm.GetRoom (Room.Type.Exit);

		yield return null;

		//2nd pass to add edge blocks
		foreach (Room room in rm.Rooms) {
			// Runs after all maps exist; each side of a room gets a door when the grid has a
			// neighbour there and a block otherwise.
			createEdgeBlocks (room, room.MapCoordinate.Value);
		}

		yield return null;

		if (pathfindingPrefab) {
			// Rescans so the graph reflects the room geometry and edge blocks added since the
			// first scan.
			GameEvents.Events.instance.Raise (new GameEvents.ScanPathfindingEvent ());
		}

		yield return null;

		// The player's sub is placed in the exit room under a Spawns child, found or created.
		GameObject exitPoint = Utils.FindOrCreate (exitRoom.Map.transform, "Spawns");
		//could be more elegant with a lookup table?
		spawner.SpawnSetPiece (exitRoom, GameState.CurrentObjective.Inventory.Sub.SubPrefab, exitPoint.transform);

		if (mission.Scenario.EncounterOutcome == MissionEncounter.Outcome.FindSub) {

			// The unlock level comes from the objective's zone, or 0 when objective or zone is
			// missing; one randomly chosen rentable sub of that level is placed in every Sub room.
			int level = mission.Objective != null && mission.Objective.Zone != null ? mission.Objective.Zone.UnlockLevel : 0;
			SubAsset sub = Utils.GetRandom (AssetFinder.AllSubs.Where (s => s.CostRent > 0 && s.UnlockLevel == level));
			Debug.LogFormat ("spawn sub {0} in {1} rooms", sub.Name, rm.GetRooms (Room.Type.Sub).Count ());
			foreach (Room room in rm.GetRooms (Room.Type.Sub)) {
				GameObject subPoint = Utils.FindOrCreate (room.Map.transform, "Spawns");
				//could be more elegant with a lookup table?
				spawner.SpawnSetPiece (room, sub.Prefab, subPoint.transform);
			}
		}

		if (mission.Scenario.GoalPrefab != null) {
			foreach (Room room in rm.GetRooms(Room.Type.Goal)) {
				GameObject goalObject = spawner.SpawnMissionObject (mission.Scenario.GoalPrefab, room, "Setpiece Spawn");
				if (mission.Scenario.EncounterOutcome == MissionEncounter.Outcome.FindMerchant) {
					// With several goal rooms, lootPoint ends at the position of the last goal
					// object spawned.
					lootPoint = goalObject.transform.position;
				}
			}
		}


		if (mission.Scenario.NodePrefab != null) {
			foreach (Room room in rm.GetRooms(Room.Type.Node)) {
				spawner.SpawnMissionObject (mission.Scenario.NodePrefab, room, "Setpiece Spawn");
			}
		}

		if (mission.IsDoorLocked && mission.Scenario.UnlockPrefab != null) {
			foreach (Room room in rm.GetRooms(Room.Type.Unlock)) {
				spawner.SpawnMissionObject (mission.Scenario.UnlockPrefab, room, "Setpiece Spawn");
			}
		}

		// Each Cell room receives the scenario's door prefab at its door spawn points.
		foreach (Room room in rm.GetRooms (Room.Type.Cell)) {
			spawner.SpawnElements (room, new [] { mission.Scenario.DoorPrefab }, "Door Spawn Point");
		}

		yield return null;

		//spawn loot/characters
		List<MissionReward> rewards = new List<MissionReward>(mission.Rewards);
		// Rewards are popped from the front in order. While primaryLoot is unset and the
		// scenario's loot location is not Anywhere, the first non-null reward becomes primaryLoot
		// and goes to the Cell room if it is a character, otherwise to the LootPrimary room; every
		// other reward goes to the Loot room.
		while (rewards.Count () > 0) {
			MissionReward reward = Utils.PopAt (rewards, 0);
			if (reward != null) {
				if (primaryLoot == null && mission.Scenario.LootRoomLocation != GameEnums.RoomLocation.Anywhere) {
					primaryLoot = reward;
					if (reward.Type == MissionReward.RewardType.Character) {
						spawnLoot (primaryLoot, rm.GetRoom (Room.Type.Cell));
					} else {
						spawnLoot (primaryLoot, rm.GetRoom (Room.Type.LootPrimary));
					}
				} else {
					spawnLoot (reward, rm.GetRoom (Room.Type.Loot));
				}
			}
		}

		//Set pieces
		foreach (Room room in rm.Rooms) {
			spawner.SpawnElements (mission, room);
		}

		// Random.Range with integers excludes the maximum, so with 4 rooms this draws 1 to 3; the
		// result is capped at 5.
		int lootrooms = Mathf.Min(UnityEngine.Random.Range(1, rm.Rooms.Count()),5);
		int currentlootrooms = 0;
		UnityEngine.Debug.LogWarningFormat ("drop {0} extra loots", lootrooms);
		
		// Each pass draws a random non-Loot room, so the same room can receive several drops; the
		// loop ends when the count is reached or no such room exists.
		for (IEnumerable<Room> r = rm.GetRoomsNotOfType(Room.Type.Loot); r.Count() > 0 && currentlootrooms < lootrooms; currentlootrooms++)
		{
			spawner.SpawnLoot(r.GetRandom(), MissionRewardUtils.GetLevelDrop(), true);
		}

		updateLightColor (mission.LightColor);

		themeMission(mission);


		if (mission != null && mission.RoomSetAsset != null) {
			GameEvents.Events.instance.Raise (new GameEvents.TrackRoomsetEvent { RoomSetId = mission.RoomSetAsset.ID });
		}
	}

	/// <summary>
	/// Spawns a boss in the boss room with escorts. An objective boss takes priority; otherwise,
	/// when the objective rewards an item, the boss may be swapped for an enemy that can carry the
	/// item's weapon class.
	/// </summary>
	protected override void spawnBoss() {
		Room room = rm.GetBossRoom ();
		if (room != null && mission != null) {
			if (mission.Objective != null && mission.Objective.Asset != null && mission.Objective.Asset.Boss != null) {
				boss = spawner.SpawnBoss (mission.Objective.Asset.Boss, room);
				spawnEnemies (mission.EnemyRoomAssets, room, true);
			} else if (mission.Objective != null && mission.Objective.Asset != null && mission.Objective.Asset.RewardItem != null) {
				EquipmentAsset rewardWeapon = mission.Objective.Asset.RewardItem;

				CharacterAsset bossAsset = mission.BossRoomAsset;
				bool bossHasWeapon = CharacterUtils.AssetHasWeaponClass (bossAsset, rewardWeapon.Class);
				bool reward = false;


				List<CharacterAsset> enemies = new List<CharacterAsset> (mission.EnemyRoomAssets);
				// Highest-level enemy able to use the reward weapon class, or null when none can.
				CharacterAsset enemyOtherAsset = enemies.Where (c => CharacterUtils.AssetHasWeaponClass (c, rewardWeapon.Class)).OrderByDescending(c => c.Level).FirstOrDefault ();

				Debug.LogFormat ("spawn boss has class {0} or another {1}", bossHasWeapon, enemyOtherAsset != null);

				// The swap happens only when the room's boss lacks the class and another enemy has
				// it; the original boss then joins the escorts, and the reward flag is true only
				// in this case.
				if (bossHasWeapon == false) {
					if (enemyOtherAsset != null) {
						bossAsset = enemyOtherAsset;
						enemies.Remove (enemyOtherAsset);
						enemies.Add (mission.BossRoomAsset);
						reward = true;
					}
				}

				boss = spawner.SpawnBoss (bossAsset, room, mission.Objective.Asset.RewardItem, reward); 
				spawnEnemies (enemies, room, true);

			}
			else {
				boss = spawner.SpawnBoss (mission.BossRoomAsset, room);
				spawnEnemies (mission.EnemyRoomAssets, room, true);
				Debug.LogFormat ("spawn boss {0}", boss != null);
			}


			// Set only when both a boss room and a mission exist.
			room.HasEnemies = true;
		}
	}

	protected override void spawnEnemies ()
	{
		spawnEnemies (mission.Scenario.EnemySpawnPattern);
		if (mission.HasTurrets) {
			spawnTurrets (mission.Scenario.TurretSpawnPattern);
		}
	}

	/// <summary>
	/// Every Enemy room gets primary enemies without override, then the pattern adds more rooms.
	/// NearCell takes both the Cell branch and the Unlock case of the switch; NearNodes fills Node,
	/// Goal and Loot rooms; patterns with no case, such as NearSub beyond its Sub rooms, fall to
	/// Loot.
	/// </summary>
	private void spawnEnemies(Scenario.SpawnPattern pattern) {
		foreach (Room room in rm.GetRooms(Room.Type.Enemy)) {
			spawnEnemies (mission.EnemyRoomAssets, room);
		}

		if (pattern == Scenario.SpawnPattern.NearCell) {
			spawnEnemies (mission.EnemyRoomAssets, Room.Type.Cell);
		}
		if (pattern == Scenario.SpawnPattern.NearSub) {
			spawnEnemies (mission.EnemyRoomAssets, Room.Type.Sub);
		}
		if (pattern == Scenario.SpawnPattern.NearNodes) {
			spawnEnemies (mission.SecondaryRoomAssets, Room.Type.Node);
		}
		switch (pattern) {
		case Scenario.SpawnPattern.NearNodes:
			spawnEnemies (mission.EnemyRoomAssets, Room.Type.Goal);
			spawnEnemies (mission.SecondaryRoomAssets, Room.Type.Loot);
			break;
			
		case Scenario.SpawnPattern.NearExit:
			spawnEnemies (mission.SecondaryRoomAssets, Room.Type.Exit);
			break;
		case Scenario.SpawnPattern.NearCell:
		case Scenario.SpawnPattern.NearUnlock:
			spawnEnemies (mission.SecondaryRoomAssets, Room.Type.Unlock);
			break;
		default:
			spawnEnemies (mission.SecondaryRoomAssets, Room.Type.Loot);
			break;
		}


	}	

	/// <summary>
	/// Turrets always use the spawn override, and each pattern maps to one or two room types;
	/// unknown patterns use Entry and Loot.
	/// </summary>
	private void spawnTurrets(Scenario.SpawnPattern pattern) {
		List<CharacterAsset> assets = mission.TurretRoomAssets;
		if (mission.HasTurrets) {
			switch (pattern) {
			case Scenario.SpawnPattern.NearNodes:
				spawnEnemies (assets, Room.Type.Node, true);
				break;
			case Scenario.SpawnPattern.NearEntry:
				spawnEnemies (assets, Room.Type.Entry, true);
				spawnEnemies (assets, Room.Type.Loot, true);
				break;
			case Scenario.SpawnPattern.NearExit:
				spawnEnemies (assets, Room.Type.Exit, true);
				spawnEnemies (assets, Room.Type.Loot, true);
				break;
			case Scenario.SpawnPattern.NearCell:
				spawnEnemies (assets, Room.Type.Cell, true);
				spawnEnemies (assets, Room.Type.Enemy, true);
				break;
			case Scenario.SpawnPattern.NearUnlock:
				spawnEnemies (assets, Room.Type.Unlock, true);
				spawnEnemies (assets, Room.Type.Enemy, true);
				break;
			case Scenario.SpawnPattern.NearBoss:
				spawnEnemies (assets, Room.Type.Boss, true);
				spawnEnemies (assets, Room.Type.Enemy, true);
				break;
			case Scenario.SpawnPattern.NearEnemy:
				spawnEnemies (assets, Room.Type.Enemy, true);
				break;
			case Scenario.SpawnPattern.NearLoot:
				spawnEnemies (assets, Room.Type.Loot, true);
				break;
			default:
				spawnEnemies (assets, Room.Type.Entry, true);
				spawnEnemies (assets, Room.Type.Loot, true);
				break;
			}
		}
	}

	private void spawnEnemies (System.Collections.Generic.List<CharacterAsset> assets, 
		Room.Type type,
		bool spawnOverride = false) {
		// A null or empty asset list spawns nothing.
		if (assets == null || assets.Count == 0) {
			return;
		}

		// At most rm.MaxEnemyRoomCount rooms of the type, chosen at random, receive enemies.
		foreach (Room room in rm.GetRooms(type).TakeRandom (rm.MaxEnemyRoomCount)) {
			spawnEnemies (assets, room, spawnOverride);
		}
	}

	protected override void spawnTeam() {
		// In a trap the team starts on the entry room's enemy spawn points and entryPoint is one
		// of them chosen at random; otherwise the normal player spawn path is used.
		if (mission.Scenario.EncounterOutcome == MissionEncounter.Outcome.Trap) {
			if (entryRoom != null) {
				GameObject[] enemySpawns = Utils.FindWithTag (entryRoom.Map.gameObject, "Enemy Spawn Point");

				entryPoint = Utils.GetRandom (enemySpawns).transform.position;

				if (GameState.Team != null) {
					spawner.SpawnPlayers (rm.GetRoom (Room.Type.Entry), GameState.Team, "Enemy Spawn Point");
				}
			} else {
				Debug.LogError ("no start room defined");
			}
		} else {
			if (entryRoom != null) {
				// For each player spawn, finds the room nearest to it and measures the squared
				// distance to that room's centre; the spawn closest to its room's centre wins.
				GameObject closest = (from s in Utils.FindWithTag (entryRoom.Map.gameObject, "PlayerSpawnPoint")
							let roomLocation = rm.GetClosestRoomToWorldPosition (s.transform.position).MapCenterWorld
							orderby (s.transform.position - roomLocation).sqrMagnitude
							select s).First ();

				entryPoint = closest.transform.position;

				base.spawnTeam ();
			} else {
				Debug.LogError ("no airlock defined");
			}
		}
	}


	public override void StartMonitoring()
	{
	}

	private void setUpPathfinding() {
		GameObject pathfindingObj = Instantiate (pathfindingPrefab);
		AstarPath path =  pathfindingObj.GetComponent<AstarPath> ();
		// Subtracting (0,-2,0) raises the centre by 2; the grid is 2 cells wider and 6 deeper than
		// the map. A 57x36 map gives width 59, depth 42 and centre (28.5, -16).
		path.astarData.gridGraph.center = mapCenter - new Vector3 (0, -2, 0);
		path.astarData.gridGraph.width = (int)mapSize.x + 2;
		path.astarData.gridGraph.depth = (int)mapSize.y + 6;
		path.astarData.gridGraph.nodeSize = 1;
		// Recomputes the graph's world size from the width, depth and node size just set.
		path.astarData.gridGraph.UpdateSizeFromWidthDepth ();

		GameEvents.Events.instance.Raise (new GameEvents.ScanPathfindingEvent ());


	}

	protected override void themeMission(Mission mission) {
		// Applies the mission theme to every room's map, then raises a window config event with
		// the theme's window.
		foreach (Room room in RoomMap.Rooms) {
			themeRoom (room.Map, mission.Theme);
		}
		GameEvents.Events.instance.Raise(new GameEvents.WindowConfigEvent{Window=mission.Theme.Window});
	}

	private int getEnemyRoomCount (Mission.Difficulty difficulty)
	{
		// Easy 1, Medium 2, Hard 3, Impossible and Insane 4; any other value gives 1.
		switch (difficulty) {
		case Mission.Difficulty.Easy:
			return 1;
		case Mission.Difficulty.Medium:
			return 2;
		case Mission.Difficulty.Hard:
			return 3;
		case Mission.Difficulty.Impossible:
			return 4;
		case Mission.Difficulty.Insane:
			return 4;
		default:
			return 1;
		}
	}

	/// <summary>
	/// Adds a door toward the previous room, if any; the direction is computed from the current to
	/// the previous location.
	/// </summary>
	private void addEntryDoor (Room currentRoom, Vector2? prevLocation, Vector2? location)
	{
		if (prevLocation != null) {
			Vector2 direction = (prevLocation - location).Value.GetNormalizedDirection ();

			//maps are rendered on an x/(-y) grid, so reverse the y coordinate

			direction = new Vector2 (direction.x, -direction.y);

			currentRoom.AddDoor (direction);
			Debug.Log ("add entry door " + direction);
		}
	}

	private void addExitDoor (Room currentRoom, Vector2? direction)
	{
		if (direction != null) {
			// Flips y, as in addEntryDoor, to match the x/(-y) map layout.
			Vector2 convertedDir = new Vector2 (direction.Value.x, -direction.Value.y);

			currentRoom.AddDoor (convertedDir);
		}
	}

	private void spawnLoot(MissionReward reward, Room room) {
		// A chosen spawn point is retagged Untagged so later calls in the same room cannot reuse
		// it.
		GameObject[] spawns = Utils.FindWithTag (room.Map.gameObject, "Loot Spawn Point");
		GameObject spawn = null;
		if (spawns.Length > 0) {
			spawn = Utils.GetRandom(spawns);
			spawn.tag = "Untagged";
		}

		if (spawn != null && reward != null) {
			// Character rewards become the companion, tagged Companion; other rewards need a loot
			// prefab for the room type, else an error is logged.
			if (reward.Type == MissionReward.RewardType.Character) {
				//set up companion
				companion = reward.Character;
				companion.Tag = "Companion";
				spawner.SpawnLoot (companion, spawn.transform.position);
			} else if (Utils.GetRandom(mission.GetLootPrefabs(room.RoomType)) != null) {
				spawner.SpawnLoot (reward, spawn.transform.position, Utils.GetRandom(mission.GetLootPrefabs(room.RoomType)), true);

			} else {
				Debug.LogError ("no loot spawn prefabs in "+room.Asset.name);
			}
		} else {
			Debug.LogError ("no loot or loot spawn locations in "+room.Asset.name);
		}
	}

	/// <summary>
	/// Copies the room set's block and door prefabs onto the room so createEdgeBlocks can place
	/// them.
	/// </summary>
	private Room setRoomBorders(Room room) {
		room.BlockExteriorOnly = mission.RoomSetAsset.BlockExteriorOnly;
		room.NorthBlockPrefab = mission.RoomSetAsset.NorthBlockPrefab;
		room.SouthBlockPrefab = mission.RoomSetAsset.SouthBlockPrefab;
		room.EastBlockPrefab = mission.RoomSetAsset.EastBlockPrefab;
		room.WestBlockPrefab = mission.RoomSetAsset.WestBlockPrefab;

		room.NorthDoorPrefab = mission.RoomSetAsset.NorthDoorPrefab;
		room.SouthDoorPrefab = mission.RoomSetAsset.SouthDoorPrefab;
		room.EastDoorPrefab = mission.RoomSetAsset.EastDoorPrefab;
		room.WestDoorPrefab = mission.RoomSetAsset.WestDoorPrefab;

		return room;
	}

	private bool hasNeighbor (Room room, Vector2 location, Vector2 direction) {
		// Checks only whether the grid has a room at the adjacent coordinate.
		return rm.LocationExists (location + direction);
	}

	private void createEdgeBlocks (Room room, Vector2 location) {
		room = setRoomBorders (room);
		foreach (Vector2 dir in new [] { Vector2.right, Vector2.left, Vector2.up, Vector2.down }) {

			if (hasNeighbor (room, location, dir)) {
				// Grid y grows downward in the world (positionRoom negates it), so the neighbour
				// at location+(0,1) lies below and gets direction (0,-1).
				room.AddDoor (new Vector2 (dir.x, dir.y * -1));
			} else {
				room.AddDoorBlock (new Vector2 (dir.x, dir.y * -1));
			}

		}
	}

	private TiledMap createRoomMap (Room room, Vector2 location) {
		// A null room yields no map.
		if (room == null) {
			return null;
		}
		Debug.LogFormat ("createRoomMap {0}", room.RoomType);

		Debug.Assert (mission.RoomSetAsset != null);
		// Picks the room set's asset for this room type; the map prefab is then drawn at random
		// from the room's map prefabs.
		room.Asset = mission.RoomSetAsset.GetRoom (room.RoomType);
		GameObject map = Instantiate (room.MapPrefabs.GetRandom ());
		map.transform.SetParent (roomParent.transform);
		positionRoom (map, location);

		return map.GetComponent<TiledMap>();
	}

	private void positionRoom (GameObject mapObj, Vector2 mapLocation)
	{
		// Grid (2,1) lands at world (38, -18, 0).
		mapObj.transform.position = new Vector3 (mapLocation.x * roomSize.x, -mapLocation.y * roomSize.y, 0);
	}
}
