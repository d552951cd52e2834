/// <summary>
/// Lists the special effects that weapons, covers and usables can carry, from damage and status
/// effects to overwatch, reload and movement rules, with None as the zero default. IUsable, IWeapon
/// and IEquipment each expose one Special, and IStats checks for them through HasSpecial.
/// </summary>
public enum UsableSpecial
{
    None,

    ScalingDamage,

    Stun,

    Smoke,

    Revive,

    Explosive,

    Laser,

    Pierce,

    Explode,

    FlankCrit,

    AutoReload,

    NoCrit,

    Dodge,

    IgnoreCover,

    NoOverwatchPenalty,

    ShortRangeAccuracyPenalty,

    LongRangeDamagePenalty,

    Mine,

    Revive33,

    Revive1,

    Mend,

    Regen,

    FireOneAction,

    ReturnFireAll,

    ReturnFireSelf,

    FireWithAlly,

    OverwatchOnSprint,

    OverwatchExtraShot,

    NoOverwatch,

    RunAndGun,

    Sprint,

    HitAndRun,

    Distract,

    Panic20,

    CloseRangeFire,

    DoubleTap,

    Sentry,

    Automatic,

    EmptyClip,

    Aim,

    ClearAllStatus,

    SnapShot,

    LowProfile,

    SneakAttack,

    HunkerDown,

    ItchyTrigger,

    KillShot,

    Enrage,

    PowerSurge,

    Overclock,

    BioFreak,

    XPBoost,

    EnergyBypass,

    AreaDamageBonus,

    AreaExplosiveDamage,

    ExtraActionDestruction,

    BulletSpread,

    Cutter,

    WarCry
}
