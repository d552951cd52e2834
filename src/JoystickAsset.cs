using UnityEngine;

/// <summary>
/// Controller definition, loaded from UI/Controller/Joysticks/.
/// </summary>
public class JoystickAsset : ScriptableObject
{
}
