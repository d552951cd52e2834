using UnityEngine;
using GameEvents;

/// <summary>
/// Sits beside the scene's AstarPath: when the level has been built or changed
/// (ScanPathfindingEvent) it has the active graph test every cell for walkability again.
/// </summary>
public class PathfindingScanner : MonoBehaviour
{
    private void OnEnable()
    {
        Events.instance.AddListener<ScanPathfindingEvent>(onScanPathfinding);
    }

    private void OnDisable()
    {
        Events.instance.RemoveListener<ScanPathfindingEvent>(onScanPathfinding);
    }

    private void onScanPathfinding(ScanPathfindingEvent e)
    {
        if (AstarPath.active != null)
        {
            AstarPath.active.Scan();
        }
    }
}
