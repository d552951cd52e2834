/*
 * Looks up each named Unity layer's index once, when the class is first used. Predicates and
 * bitmasks are built from those indices. The array predicates fail as soon as any hit collider
 * sits on an excluded layer. The mask methods shift each index into its own bit, the form Unity
 * physics queries take as a layer mask.
 */
using UnityEngine;

public class Layers
{
	/// <summary>
	/// NameToLayer returns -1 for a name the project lacks. Such a field matches no real layer in
	/// the predicates, but in a mask 1 &lt;&lt; -1 sets bit 31, since C# uses only the low five
	/// bits of the shift count.
	/// </summary>
	public static int Default = LayerMask.NameToLayer ("Default");
	public static int Environment = LayerMask.NameToLayer ("Environment");
	public static int Obstructions = LayerMask.NameToLayer ("Obstructions");
	public static int Interactable = LayerMask.NameToLayer ("Interactable");
	public static int WallCollision = LayerMask.NameToLayer ("WallCollision");
	public static int Characters = LayerMask.NameToLayer ("Characters");
	public static int Enemy = LayerMask.NameToLayer ("Enemy");
	public static int Battle = LayerMask.NameToLayer ("Battle");
	public static int CeilingCollision = LayerMask.NameToLayer ("CeilingCollision");
	public static int CoverCollision = LayerMask.NameToLayer ("CoverCollision");
	public static int DoorCollision = LayerMask.NameToLayer ("DoorCollision");
	public static int DoorBlockCollision = LayerMask.NameToLayer ("DoorBlockCollision");
	public static int Lights = LayerMask.NameToLayer ("Lights");
	public static int Water = LayerMask.NameToLayer ("Water");
	public static int Door = LayerMask.NameToLayer ("Door");
	public static int Weapon = LayerMask.NameToLayer ("Weapon");
	public static int Tutorial = LayerMask.NameToLayer ("Tutorial");
	public static int AreaAttack = LayerMask.NameToLayer ("AreaAttack");
	public static int MinimapBlip = LayerMask.NameToLayer ("MinimapBlips");

	/// <summary>
	/// Can the player walk/run through this tile ?
	/// </summary>
	/// <returns><c>true</c> if the positions are walkable; otherwise, <c>false</c>.</returns>
	/// <param name="hits">Raycast hits.</param>
	public static bool IsWalkable (RaycastHit2D[] hits)
	{
		// Hits without a collider are ignored, so an empty array counts as walkable.
		foreach (var hit in hits) {
			if (hit.collider != null && !IsWalkable (hit.collider.gameObject.layer))
				return false;
		}
		return true;
	}

	public static bool IsAreaAttackable (RaycastHit2D[] hits)
	{
		foreach (var hit in hits) {
			if (hit.collider != null && !IsAreaAttackable (hit.collider.gameObject.layer))
				return false;
		}
		return true;
	}

	/// <summary>
	/// Unlike IsWalkable, Enemy does not block here, while Water and AreaAttack do. Default, Door,
	/// Weapon, Tutorial, CoverCollision and MinimapBlip pass both checks.
	/// </summary>
	public static bool IsAreaAttackable (int layer)
	{
		return 
		layer != Layers.Environment &&
		layer != Layers.Obstructions &&
		layer != Layers.Interactable &&
		layer != Layers.WallCollision &&
		layer != Layers.Characters &&
		layer != Layers.Water &&
		layer != Layers.Battle &&
		layer != Layers.CeilingCollision &&
		layer != Layers.Lights &&
		layer != Layers.DoorCollision &&
		layer != Layers.DoorBlockCollision &&
		layer != Layers.AreaAttack;
	}

	/// <summary>
	/// Water is absent here, so it passes as walkable even though both non-spawnable masks include
	/// it.
	/// </summary>
	public static bool IsWalkable (int layer)
	{
		return 
		layer != Layers.Environment &&
		layer != Layers.Obstructions &&
		layer != Layers.Interactable &&
		layer != Layers.WallCollision &&
		layer != Layers.Characters &&
		layer != Layers.Enemy &&
		layer != Layers.Battle &&
		layer != Layers.CeilingCollision &&
		layer != Layers.Lights &&
		layer != Layers.DoorCollision &&
		layer != Layers.DoorBlockCollision;
	}

	/// <summary>
	/// Environment counts as cover but not as an obstruction, so IsCover and IsObstruction overlap
	/// only on WallCollision and CeilingCollision.
	/// </summary>
	public static bool IsObstruction (int layer)
	{
		return 
		layer == Layers.Obstructions ||
		layer == Layers.WallCollision ||
		layer == Layers.CeilingCollision ||
		layer == Layers.DoorCollision ||
		layer == Layers.DoorBlockCollision;
	}

	public static bool IsCover (int layer)
	{
		return 
		layer == Layers.Environment ||
		layer == Layers.WallCollision ||
		layer == Layers.CeilingCollision;
	}

	/// <summary>
	/// &lt;&lt; binds tighter than |, so each index is shifted into its bit before the bits are
	/// OR'd together.
	/// </summary>
	public static int GetCharacterNonSpawnableLayers ()
	{
		return 
		1 << Layers.Water |
		1 << Layers.WallCollision |
		1 << Layers.CeilingCollision |
		1 << Layers.Characters |
		1 << Layers.Environment;
	}

	/// <summary>
	/// The same bits as the character mask, plus CoverCollision.
	/// </summary>
	public static int GetCoverNonSpawnableLayers ()
	{
		return 
		1 << Layers.Water |
		1 << Layers.WallCollision |
		1 << Layers.CeilingCollision |
		1 << Layers.Characters |
		1 << Layers.CoverCollision |
		1 << Layers.Environment;
	}

	public static int GetAreaAttackLayers ()
	{
		return 
		1 << Layers.WallCollision |
		1 << Layers.CeilingCollision;
	}

	public static int GetObstructionLayers ()
	{
		return 
		1 << Layers.WallCollision |
		1 << Layers.Obstructions |
		1 << Layers.CeilingCollision |
		1 << Layers.DoorCollision |
		1 << Layers.DoorBlockCollision;
	}

	/// <summary>
	/// Returns exactly the same bits as GetObstructionLayers.
	/// </summary>
	public static int GetVisibleObstructionLayers ()
	{
		return 
		1 << Layers.WallCollision |
		1 << Layers.Obstructions |
		1 << Layers.CeilingCollision |
		1 << Layers.DoorCollision |
		1 << Layers.DoorBlockCollision;
	}

	/// <summary>
	/// Uses only the wall and ceiling bits, a subset of the visible mask that leaves out
	/// Obstructions and both door layers.
	/// </summary>
	public static int GetAudibleObstructionLayers ()
	{
		return GetWallLayers ();
	}

	public static int GetWallLayers ()
	{
		return 
		1 << Layers.WallCollision |  
		1 << Layers.CeilingCollision;
	}

	public static int GetCoverLayers ()
	{
		return 
		1 << Layers.Environment |  
		1 << Layers.WallCollision |
		1 << Layers.CeilingCollision;
	}

	/// <summary>
	/// Of these three layers, only Environment is also in GetCoverLayers.
	/// </summary>
	public static int GetTargetLayers ()
	{
		return 
		1 << Layers.Environment |
		1 << Layers.Characters |
		1 << Layers.Enemy;
	}
}
