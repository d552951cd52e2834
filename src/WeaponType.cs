/// <summary>
/// Broad weapon categories, with None as the default value.
/// </summary>
public enum WeaponType
{
    None,

    Melee,

    Ranged,

    Area,

    Thrown
}
