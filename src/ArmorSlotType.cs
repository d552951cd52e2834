/// <summary>
/// Armor slot positions by body part, with None as zero.
/// </summary>
public enum ArmorSlotType
{
    None,
    Head,
    Torso,
    LeftArm,
    RightArm,
    LeftLeg,
    RightLeg
}
