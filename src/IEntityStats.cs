/// <summary>
/// Gives read access to a stat's total, either as a number or as a display string.
/// </summary>
public interface IEntityStats
{
    int GetTotalStatValue(PlayerStat.Type stat);

    string GetTotalStatDisplayValue(PlayerStat.Type stat);
}
