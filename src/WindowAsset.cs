using UnityEngine;

/// <summary>
/// A window of a room: the prefab a WindowManager shows for its window type.
/// </summary>
public class WindowAsset : ScriptableObject
{
    public Window.Type Type;
    public GameObject Prefab;
}
