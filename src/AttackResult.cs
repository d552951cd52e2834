/// <summary>
/// Attack outcomes: hit, critical, dodge or miss, plus a None default.
/// </summary>
public enum AttackResult
{
    None,
    Hit,
    Critical,
    Dodge,
    Miss
}
