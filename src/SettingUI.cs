using UnityEngine;

/// <summary>
/// Base of the entries in the settings screen; each subclass binds its own control to a stored
/// setting.
/// </summary>
public class SettingUI : MonoBehaviour
{
}
