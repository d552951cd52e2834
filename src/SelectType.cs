/// <summary>
/// Two selection modes; Attack is the first member and so the default value.
/// </summary>
public enum SelectType
{
    Attack,

    Select
}
