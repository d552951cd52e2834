/// <summary>
/// Ammo rules shared by the equipment code.
/// </summary>
public static class AmmoManager
{
    /// <summary>
    /// The ammo type every weapon accepts: items without a special ammo type (None) are never
    /// removed when the weapon changes, matching Equipment.CanEquip, which only restricts items
    /// whose ammo type is not None.
    /// </summary>
    public static AmmoType Default
    {
        get { return AmmoType.None; }
    }
}
