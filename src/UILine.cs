using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI polyline through Positions (local canvas points), Width wide, in the graphic's colour.
/// </summary>
public class UILine : MaskableGraphic
{
    [SerializeField]
    private List<Vector2> positions = new List<Vector2>();

    [SerializeField]
    private float width = 1f;

    public List<Vector2> Positions
    {
        get { return positions; }
        set { positions = value; }
    }

    public float Width
    {
        get { return width; }
        set { width = value; }
    }
}
