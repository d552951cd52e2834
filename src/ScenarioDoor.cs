using UnityEngine;

/// <summary>
/// The door of a cell (ScenarioAsset's DoorPrefab): locked until the scenario's unlock is
/// activated, then open (hidden): its colliders close the cell to the board until then.
/// </summary>
public class ScenarioDoor : MonoBehaviour, IUnlockable
{
    private bool unlocked;

    public bool IsUnlocked
    {
        get { return unlocked; }
    }

    public void Unlock()
    {
        unlocked = true;
        Debug.LogFormat("{0} opens at {1}", name, transform.position);
        gameObject.SetActive(false);
        GameEvents.Events.instance.Raise(new GameEvents.ScanPathfindingEvent());
    }
}
