/// <summary>
/// Alert levels from None up to High, backed by values 0 to 3.
/// </summary>
public enum AlertLevel
{
    None,
    Low,
    Medium,
    High
}
