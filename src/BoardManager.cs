using System.Linq;
using UnityEngine;

/// <summary>
/// The battle board: the grid of cells the arena is made of (the pathfinding graph's nodes), and
/// line of sight between them. Sight is blocked by colliders on the visible obstruction layers
/// (Layers.GetVisibleObstructionLayers) lying between two points.
/// </summary>
public class BoardManager : MonoBehaviour
{
    public static BoardManager instance;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The cell containing the world position: the pathfinding node there, or, with no graph, the
    /// unit cell around the position. A cell holding a door collider is a door.
    /// </summary>
    public BoardNode GetNormalizedNode(Vector3 position)
    {
        Vector3 centre = new Vector3(Mathf.Floor(position.x) + 0.5f, Mathf.Floor(position.y) + 0.5f, 0f);
        if (AstarPath.active != null)
        {
            Pathfinding.GraphNode node = AstarPath.active.GetNearest(position).node;
            if (node != null)
            {
                centre = (Vector3)node.position;
            }
        }

        bool isDoor = Physics2D.OverlapPointAll(centre).Any(c => c.gameObject.layer == Layers.Door || c.gameObject.layer == Layers.DoorCollision);
        return new BoardNode { Position = centre, IsDoor = isDoor };
    }

    public bool HasLineOfSight(BoardNode from, BoardNode to)
    {
        return from != null && to != null && HasLineOfSight(from.Position, to.Position);
    }

    /// <summary>
    /// True when nothing on the visible obstruction layers lies between the two points.
    /// </summary>
    public static bool HasLineOfSight(Vector3 from, Vector3 to)
    {
        Vector2 direction = to - from;
        float distance = direction.magnitude;
        if (distance < 0.01f)
        {
            return true;
        }
        return !Physics2D.RaycastAll(from, direction, distance, Layers.GetVisibleObstructionLayers()).Any(h => h.collider != null);
    }

    /// <summary>
    /// True when the point lies within the character's visible range and in its line of sight.
    /// </summary>
    public static bool CanSee(Character viewer, Vector3 point)
    {
        return viewer != null && !viewer.Dead && Vector3.Distance(viewer.Position, point) <= viewer.VisibleRange &&
               HasLineOfSight(viewer.Position, point);
    }
}
