/*
 * Holds fixed configuration values: storage key names, external links, scene and asset names, and
 * numeric tuning for movement, aiming, combat, progression and audio. Every member except
 * DeadSortingLayer is a const. C# bakes const values into each caller at compile time, so changes
 * need callers rebuilt and cannot happen at run time. DeadSortingLayer is a static field and can
 * be reassigned while running. The class holds no instance state, and BaseInventory reads
 * CharactersMercs from it to refill its merc pool.
 */
using System;
using UnityEngine;

public class GameSettings
{
	//Saving
	public const string GameSaveFile = "DOE_SaveData005";
	public const string SettingsSaveFile = "DOE_Settings001";
	public const string ScoreboardSaveFile = "DOE_Scores001";
    public const string URL = "https://studio-api.example";
	public const string gamejolt_url = "https://studio.example/gamejolt?utm_source=game";
	public const string itch_url = "https://studio.example/itch?utm_source=game";
	public const string facebook_url = "https://studio.example/facebook?utm_source=game";
	public const string twitter_url = "https://studio.example/twitter?utm_source=game";
	public const string community_url = "https://studio.example/community/?utm_source=game";
	public const string community_url_steam = "https://studio.example/community/steam/?utm_source=game";
	public const string community_url_gog = "https://studio.example/community/gog/?utm_source=game";
	public const string discord_url = "https://studio.example/discord";

    //Scenes
    public const string StartScene = "Start";
	public const string TitleScene = "Title";
	public const string IntroScene = "Intro";
	public const string ArenaScene = "Arena";
	public const string PrologScene = "Prolog";
	public const string TutorialScene = "Arena_Tutorial";
	public const string BaseScene = "Base";
	public const string ConventionScene = "Convention";

	//Paths
	public const string IntroAssetName = "_intro";
	public const string TutorialAssetName = "arena_tutorial";
	public const string BaseCharacterHuman = "character_base";
	public const string BaseCompanionHuman = "companion_base";
	public const string BaseCharacterAndroid = "character_android_base";
	public const string InteriorRoomSet = "interior";

	//Names
	public const string ArenaMissionAssetId = "arena";

	public const int DeadSortingOrder = 600;
	/// <summary>
	/// Not const, so it can be reassigned at run time, and every later reader sees the new layer
	/// name.
	/// </summary>
	public static string DeadSortingLayer = "Environment Overlay";
	public const float WaypointDistance = 5f;
	public const float InteractionDistance = 1.5f;

	/// <summary>
	/// MovementSpeed 7 sits inside its Min to Max range of 5 to 10. The reticle and dead-zone
	/// groups below follow the same pattern, with a default inside its Min and Max pair.
	/// </summary>
	public const float MovementSpeed = 7f;
	public const float MechMovementSpeed = 4f;
	public const float MovementSpeedMin = 5f;
	public const float MovementSpeedMax = 10f;

	public const float ReticleSpeed = 0.2f;
	public const float ReticleSpeedMin = 0.05f;
	public const float ReticleSpeedMax = 0.55f;
	public const float ReticleDisplayMultiplier = 200f;

	public const int GoodShot = 65;
	public const int BadShot = 34;

	/// <summary>
	/// Modifiers such as this one, BaseOverwatchPenalty and DoubleTapPenalty are stored already
	/// negative.
	/// </summary>
	public const int DefendHitModifier = -40;

	public const float DeadZone = 0.2f;
	public const float DeadZoneMin = 0f;
	public const float DeadZoneMax = 0.5f;
	public const float DeadZoneMultiplier = 100f;

	/// <summary>
	/// The three mission type shares add up to 1.0: 0.4 + 0.4 + 0.2.
	/// </summary>
	public const float MissionTypesMorePercent = 0.4f;
	public const float MissionTypesPercent = 0.4f;
	public const float MissionTypesLessPercent = 0.2f;

	public const int MaxVocalizationsPerTurn = 2;

	public const int DeathPenaltyArena = 50;

	public const int HitXpEarned = 5;
	public const int HitXpEarnedMulti = 2;
	public const int BaseLevelXp = 50;

	public const int MaxWeaponClasses = 2;

	public const int InitialRecruits = 3;

	public const int MaxEnemiesPerSpawn = 3;

	public const int ArenaItemsToAward = 3;

	public const int LowHealthWarning = 4;
	public const int LowAmmoWarning = 1;

	public const float XPBoostMultiplier = 1.25f;

	public const int MaxObjectives = 8;

	public const int FuelOutUnitCost = 15;
	public const int FuelUnitCost = 10;

	public const int CharactersMaxTeamSize = 24;
	/// <summary>
	/// BaseInventory.ProcessObjective keeps adding mercs until its pool holds this many. Raising
	/// this value grows the pool the next time an objective is processed.
	/// </summary>
	public const int CharactersMercs = 12;
	public const int RegenHealthPerTurn = 1;
	public const float MendHealthRestorePercent = .2f;
	public const int OverwatchMinFirePct = 30;
	public const int BaseOverwatchPenalty = -15;
	public const int DoubleTapPenalty = -15;
	public const float SkillPointsMax = 5;
	public const int SkillPointsLevelUp = 2;
	public const int MaxCharacterLevel = 10;
	public const int BaseSquaresPerAction = 4;
	public const int BaseActionsPerTurn = 2;
	public const int MaxActionsPerTurn = 3;
	public const int BasePanic = 80;
	public const int BaseHealthMax = 5;
	public const int WeaponClassTwoLevel = 5;
	public const float ShortRangePenaltyDistance = 4.5f;

	/// <summary>
	/// A flat constant, separate from Balancing.BossHealthBonus, which computes its own values from
	/// game mode and mission difficulty.
	/// </summary>
	public const int BossHealthBonus = 5;

	public const int MinVisibileRange = 10;
	public const int VisibleRangeMargin = 1;
	public const int MaxAwarenessVisibility = 5;
	public const int MaxSniperVisibility = 3;
	public const int MaxSaboteurVisibility = 5;
	public const int MaxAnnihilatorVisibility = 3;


	public const int MinAudibleRange = 5;
	public const int MaxAwarenessAudible = 3;
	public const int MaxHazardAudible = 1;
	public const int MaxScourgeAudible = 2;
	public const int MaxAnnihilatorAudible = 2;

	public const int MaxConstitutionHealthMax = 20;
	public const int MaxGritHealthMax = 10;
	public const int MaxButcherHealthMax = 10;

	public const int MaxReactionDodge = 10;
	public const int MaxAwarenessDodge = 5;
	public const int MaxGritDodge = 5;
	public const int MaxSoldierDodge = 5;

	public const int MaxAwarenessInitiative = 10;
	public const int MaxReactionInitiative = 10;
	public const int MaxSpeedInitiative = 20;

	/// <summary>
	/// The only Max cap in this class stored as a negative number.
	/// </summary>
	public const int MaxGritPanic = -50;

	public const int MaxStatusChanceConstitution = 20;
	public const int MaxStatusChanceGrit = 20;
	public const int MaxStatusChanceSoldier = 10;
	public const int MaxStatusChanceScourge = 20;
	public const int MaxStatusChanceMech = 25;

	public const int MaxReactionOverwatchAimBonus = 15;

	public const int MaxReactionActionsPerTurn = 1;
	public const int MaxSpeedSquaresPerAction = 5;
	public const int MaxReactionSquaresPerAction = 2;
	public const int MaxSwashSquaresPerAction = 2;

	public const int MaxAwarenessCoverEffect = 10;
	public const int MaxWardenCoverEffect = 10;
	public const int MaxDeadeyeCoverEffect = 5;

	/// <summary>
	/// Music and effects share one default level, while voice defaults higher at 0.5.
	/// </summary>
	public const float DefaultMusicVolume = 0.2f;
	public const float DefaultFXVolume = 0.2f;
	public const float DefaultVoiceVolume = 0.5f;
}
