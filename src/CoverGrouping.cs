using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The cover around one tile for one character, one entry per piece of cover found.
/// A piece of cover is a collider on a cover layer (Layers.IsCover) or tagged Cover in one of the
/// four cells beside the tile. Its type is its environment asset's (IDestructible), else Heavy for
/// walls and ceilings and Medium for the rest of the environment. A piece is flanked when an
/// opponent in the battle stands level with it or beyond the tile from it; flanked pieces are left
/// out unless includeFlanked.
/// </summary>
public class CoverGrouping
{
    /// <summary>
    /// Hit chance modifier of each cover type, in percentage points.
    /// </summary>
    private const int lightModifier = -20;
    private const int mediumModifier = -30;
    private const int heavyModifier = -40;

    private static readonly Vector3[] sides = { Vector3.up, Vector3.down, Vector3.left, Vector3.right };

    public List<Cover> Covers = new List<Cover>();

    /// <summary>
    /// Gathers the cover around the position for the character from the board.
    /// </summary>
    public static CoverGrouping New(Character character, Vector3 position, bool includeFlanked)
    {
        CoverGrouping group = new CoverGrouping();
        Vector3 centre = BoardManager.instance != null ? BoardManager.instance.GetNormalizedNode(position).Position : position;
        float step = AstarPath.active != null ? AstarPath.active.astarData.gridGraph.nodeSize : 1f;

        // Opponents in the battle that are not on a cover's side of the tile flank it.
        List<Character> opponents = includeFlanked || character == null ? new List<Character>() :
            ArenaManager.GetEnemies(character.Tag).Where(o => !o.Dead && o.IsInBattle).ToList();

        foreach (Vector3 side in sides)
        {
            if (opponents.Any(o => Vector3.Dot(o.Position - centre, side) <= 0f))
            {
                continue;
            }
            foreach (Collider2D collider in Physics2D.OverlapPointAll(centre + side * step))
            {
                if (collider == null || !(Layers.IsCover(collider.gameObject.layer) || collider.gameObject.CompareTag(Tags.cover)))
                {
                    continue;
                }
                group.Covers.Add(newCover(getType(collider)));
            }
        }
        return group;
    }

    private static CoverType getType(Collider2D collider)
    {
        IDestructible destructible = collider.GetComponentInParent<IDestructible>();
        if (destructible != null && destructible.Asset != null)
        {
            return destructible.Asset.Type;
        }
        int layer = collider.gameObject.layer;
        return layer == Layers.WallCollision || layer == Layers.CeilingCollision ? CoverType.Heavy : CoverType.Medium;
    }

    private static Cover newCover(CoverType type)
    {
        int modifier = 0;
        Color color = GameColors.CoverUtilNone;
        switch (type)
        {
            case CoverType.Light:
                modifier = lightModifier;
                color = GameColors.CoverUtilHalf;
                break;
            case CoverType.Medium:
                modifier = mediumModifier;
                color = GameColors.CoverUtilHalf;
                break;
            case CoverType.Heavy:
                modifier = heavyModifier;
                color = GameColors.CoverUtilFull;
                break;
        }
        return new Cover { Type = type, Modifier = modifier, Color = color };
    }

    /// <summary>
    /// The strongest cover of the group; a cover of type None when the group holds none.
    /// </summary>
    public Cover GetSingleCover()
    {
        Cover best = Covers.OrderByDescending(c => c.Type).FirstOrDefault();
        return best ?? new Cover { Type = CoverType.None };
    }
}
