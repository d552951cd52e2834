/// <summary>
/// Kinds of move a character can make, with None as the default.
/// </summary>
public enum MoveType
{
    None,

    Walk,

    Attack,

    Defend,

    Item,

    Equip,

    Area,

    Reload,

    Overwatch,

    Taunt,

    PutOutFire
}
