/*
 * A point upgrade bound to one player stat, given directly or looked up by type among all stats.
 * The stat then supplies the base class with the value, the filter for point-change events and
 * each point's type.
 */
using System.Linq;

public class StatUpgrade : PointUpgrade
{
	private PlayerStat stat;

	public void SetStatType(PlayerStat stat)
	{
		// A null stat, such as when no stat of the requested type exists, is ignored and no grid
		// is built.
		if (stat != null)
		{
			this.stat = stat;
			createGrid();
		}
	}
	public void SetStatType(PlayerStat.Type type)
	{
		SetStatType(AssetFinder.AllStats.Where(s => s.StatType == type).FirstOrDefault());
	}

	/// <summary>
	/// These overrides read stat directly, so they expect SetStatType to have run with a found
	/// stat.
	/// </summary>
	protected override bool isPointChanged(GameEvents.ChangeStatPointEvent e)
	{
		return e.Type == stat.StatType;
	}

	protected override int getStatValue()
	{
		return characterStats.GetStatValue(stat.StatType);
	}

	protected override void setStatDetails(StatPoint statPoint)
	{
		statPoint.SetStatType(stat.StatType);
	}

    protected override void showStatDisplay()
    {
        if (stat != null)
        {
            GameEvents.Events.instance.Raise(new GameEvents.ShowDisplayItemEvent
            {
                DisplayItem = stat
            });
        }
    }

}
