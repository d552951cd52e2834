/// <summary>
/// Kinds of mission, from start and exit to loot, hostile encounters and bosses; None is the
/// default value.
/// </summary>
public enum MissionType
{
    None,

    Start,

    Exit,

    Tutorial,

    OutOfFuel,

    ArmorLoot,

    WeaponLoot,

    FuelDepot,

    Merchant,

    Friendly,

    Hazard,

    Abandoned,

    Pirates,

    Slavers,

    Hostage,

    MiniBoss,

    Final,

    Stronghold,

    Repair,

    NoEscape,

    Task,
}
