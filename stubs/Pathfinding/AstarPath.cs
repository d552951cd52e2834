// Stand-in for the A* Pathfinding Project's AstarPath component (global namespace, as in the package), written for this project.
using Pathfinding;
using UnityEngine;

/// <summary>
/// The scene's pathfinder. The component that woke last is AstarPath.active.
/// Paths are searched synchronously: StartPath finds the path and calls its callback before
/// returning.
/// </summary>
public class AstarPath : MonoBehaviour
{
    public static AstarPath active;

    public AstarData astarData = new AstarData();

    private void Awake()
    {
        active = this;
    }

    private void OnDestroy()
    {
        if (active == this)
        {
            active = null;
        }
    }

    /// <summary>
    /// Re-tests every node's walkability against the current scene.
    /// </summary>
    public void Scan()
    {
        astarData.gridGraph.Scan();
    }

    public NNInfo GetNearest(Vector3 position)
    {
        return astarData.gridGraph.GetNearest(position);
    }

    /// <summary>
    /// Searches p on the active graph, then calls p's callback. pushToFront has no effect:
    /// there is no queue.
    /// </summary>
    public static void StartPath(Path p, bool pushToFront = false)
    {
        if (active == null)
        {
            Debug.LogError("There is no AstarPath object in the scene");
            return;
        }
        p.Search(active.astarData.gridGraph);
        if (p.callback != null)
        {
            p.callback(p);
        }
    }
}
