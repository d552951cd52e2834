/*
 * Tag names as string constants for comparing against GameObject tags. Each value must match a tag
 * in the project's Tag Manager exactly, including case, spaces and slashes. Unity reports an error
 * when a lookup names a tag that is not defined.
 */
using UnityEngine;

public class Tags
{
	/// <summary>
	/// Untagged, MainCamera and Player are tags Unity defines by default, and Camera.main finds
	/// cameras tagged MainCamera.
	/// </summary>
	public const string untagged = "Untagged";
	public const string main_camera = "MainCamera";
	public const string player = "Player";
	public const string companion = "Companion";
	public const string merchant = "Character/Merchant";
	public const string enemy = "Enemy";
	public const string turret = "Turret";
	public const string cover = "Cover";
	public const string boundary = "Boundaries";
	public const string npc = "NPC";
	public const string obstructions = "Obstructions";
	public const string movement = "Movement";
	/// <summary>
	/// Spawn tags vary in form, some ending in "Spawn Point" and others in "Spawn". Copy the exact
	/// string rather than deriving it from the constant's name.
	/// </summary>
	public const string player_spawn = "PlayerSpawnPoint";
	public const string patrol_waypoint = "Patrol Waypoint";
	public const string companion_spawn = "Companion Spawn Point";
	public const string enemy_spawn = "Enemy Spawn Point";
	public const string boss_spawn = "Boss Spawn Point";
	public const string area_attack = "Area Attack";
	public const string setpiece_spawn = "Setpiece Spawn";
	public const string cover_spawn = "Cover Spawn";
	public const string accent_spawn = "Accent Spawn";
	public const string ceiling_light_spawn = "Ceiling Light Spawn Point";
	public const string wall_light_spawn = "Wall Light Spawn Point";
	public const string light_spawn = "Light Spawn Point";
	public const string loot_spawn = "Loot Spawn Point";
	public const string mission_manager = "Mission Manager";
	public const string setpiece = "Setpiece";
	public const string light = "Light";
	public const string loot_container = "Loot Container";
	public const string window_spawn = "Window Spawn Point";
	public const string window_lg_spawn = "Window Large Spawn Point";
	public const string door_spawn = "Door Spawn Point";
	public const string door_vert_spawn = "Door Vert Spawn Point";
	public const string setpiece_large_spawn = "Setpiece Large Spawn";
	public const string nav_point = "Nav Point";
	public const string walkable = "Walkable";
	public const string rack = "Rack";
	public const string cutscene_frame = "Cutscene Frame";
	public const string minimap = "Minimap";
	public const string cutscene_points = "Cutscene Points";
	public const string Exit = "Exit";
	public const string MissionGoal = "Mission/Goal";
	public const string MissionNode = "Mission/Node";
	public const string MissionUnlock = "Mission/Unlock";

}
