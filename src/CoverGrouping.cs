using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The cover around one tile for one character, one entry per piece of cover found.
/// </summary>
public class CoverGrouping
{
    public List<Cover> Covers = new List<Cover>();

    /// <summary>
    /// Gathers the cover around the position for the character from the board.
    /// </summary>
    public static CoverGrouping New(Character character, Vector3 position, bool includeFlanked)
    {
        throw new System.NotImplementedException("The battle: turns, the player's actions, the enemy AI and turrets, alert levels");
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
