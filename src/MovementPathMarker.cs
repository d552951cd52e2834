using UnityEngine;

/// <summary>
/// A marker of a planned path (its end or its start), coloured as the path's line by the moves the
/// path would use.
/// </summary>
public class MovementPathMarker : MonoBehaviour
{
    public void SetColor(int movesUsed)
    {
        GetComponent<SpriteRenderer>().color = Utils.GetColorTransparent(GameColors.OverlayMoves[Mathf.Clamp(movesUsed, 0, GameColors.OverlayMoves.Length - 1)], 1);
    }
}
