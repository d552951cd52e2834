using Pathfinding;
using UnityEngine;

/// <summary>
/// Tracks what lies under the cursor each frame: the colliders hit there, the pathfinding node
/// nearest to it and its board position, and whether the cursor is moving. The area marker goes
/// where an area attack is shown.
/// </summary>
public class CursorDisplay : MonoBehaviour
{
    /// <summary>
    /// A pathfinding node as the cursor sees it: its centre and whether it can be walked on.
    /// </summary>
    public class Node
    {
        public Vector3 position;
        public bool Walkable;
    }

    /// <summary>
    /// The node nearest to the cursor; node is null when there is no pathfinding graph.
    /// </summary>
    public static class CurrentNode
    {
        public static Node node;
    }

    public static RaycastHit2D[] CursorHits { get; private set; } = new RaycastHit2D[0];

    public static bool IsCursorMoving { get; private set; }

    /// <summary>
    /// The centre of the node under the cursor, or the cursor's world position when there is no
    /// node.
    /// </summary>
    public static Vector3 CurrentBoardPosition { get; private set; }

    [SerializeField]
    private AreaSelectionUI areaSelection;

    private Vector3 lastMousePosition;

    private void OnEnable()
    {
        GameEvents.Events.instance.AddListener<GameEvents.AreaAttackDisplayEvent>(onAreaAttackDisplay);
    }

    private void OnDisable()
    {
        GameEvents.Events.instance.RemoveListener<GameEvents.AreaAttackDisplayEvent>(onAreaAttackDisplay);
    }

    private void onAreaAttackDisplay(GameEvents.AreaAttackDisplayEvent e)
    {
        if (areaSelection)
        {
            areaSelection.transform.position = e.Location;
            areaSelection.gameObject.SetActive(true);
            areaSelection.ShowUI();
        }
    }

    private void Update()
    {
        Vector3 mousePosition = Input.mousePosition;
        IsCursorMoving = mousePosition != lastMousePosition;
        lastMousePosition = mousePosition;

        Vector3 world = InputConsolidated.GetClickPosition();
        CursorHits = Physics2D.RaycastAll(world, Vector2.zero);

        GraphNode graphNode = AstarPath.active != null ? AstarPath.active.GetNearest(world).node : null;
        if (graphNode == null)
        {
            CurrentNode.node = null;
            CurrentBoardPosition = world;
        }
        else
        {
            CurrentNode.node = new Node { position = (Vector3)graphNode.position, Walkable = graphNode.Walkable };
            CurrentBoardPosition = CurrentNode.node.position;
        }
    }
}
