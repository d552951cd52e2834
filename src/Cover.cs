using UnityEngine;

/// <summary>
/// One piece of cover as seen from a tile: how strong it is, how it is drawn, and the hit chance
/// modifier it gives (negative, in percentage points).
/// </summary>
public class Cover
{
    public CoverType Type;
    public Sprite Icon;
    public Sprite IconLarge;
    public Color Color;
    public int Modifier;
}
