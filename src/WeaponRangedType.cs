/// <summary>
/// How a ranged weapon delivers its hit, with None as the default.
/// </summary>
public enum WeaponRangedType
{
    None,

    Beam,

    Emission,

    Projectile
}
