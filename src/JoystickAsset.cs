using UnityEngine;

/// <summary>
/// Controller definition, loaded from UI/Controller/Joysticks/. No code reads its fields yet.
/// </summary>
public class JoystickAsset : ScriptableObject
{
}
