using UnityEngine;

/// <summary>
/// Weapon class definition, loaded from LevelUp/WeaponClasses/.
/// </summary>
public class WeaponClass : ScriptableObject
{
    public Weapon.ClassType Class;
    public Sprite IconSmall;
}
