/*
 * Fills a grid with one item per stat of an assigned stats source, followed by items for its
 * status effects and specials, then resizes the grid by item count. Each setter stores the source
 * and calls Initialize, which clears and rebuilds everything. Items are configured through
 * SendMessage calls such as SetStatType and SetStats. When statsToDisplay is empty, the stat list
 * defaults to attack, range and ammo for weapons, and to every stat type otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatsGrid : ItemGrid
{
    [SerializeField]
    private PlayerStat.Type[] statsToDisplay;
    [SerializeField]
    private bool showZeroStats = true;
    [SerializeField]
    private bool showStatusEffects = true;
    [SerializeField]
    private GameObject statusEffectPrefab;
    [SerializeField]
    private GameObject specialPrefab;
    [SerializeField]
    private bool showTotalStatValue = false;
    [SerializeField]
    private int maxColCount;
    [SerializeField]
    private int cellWidthTwo;

    private IStats stats;

    private float originalCellWidth;

    protected override void Awake()
    {
        base.Awake();

        // Records the cell width set in the inspector, so that Initialize can restore it after
        // switching to the two-column width.
        if (grid) originalCellWidth = grid.cellSize.x;
    }

    [System.Obsolete("Use SetEquipment or SetUsableItem instead")]
    public void SetItem(IItem item)
    {
        Debug.LogWarning("Call to deprecated method SetItem");
        if (item is IStats)
        {
            stats = (IStats)item;
        }

        Initialize();
    }

    public void SetUsableItem(IUsable item)
    {
        // A source that provides no stats leaves the previous one in place before the rebuild.
        if (item is IStats)
        {
            stats = (IStats)item;
        }

        Initialize();
    }

    public void SetEquipment(IEquipment item)
    {
        if (item is IStats)
        {
            stats = (IStats)item;
        }

        Initialize();
    }

    public void SetCharacter(Character details)
    {
        // A null character keeps the previous stats.
        if (details != null)
        {
            stats = details;
        }
        Initialize();
    }
    public void SetStats(IStats stats)
    {
        this.stats = stats;
        Initialize();
    }

    /// <summary>
    /// Only forgets the source; the grid keeps its items until the next Initialize.
    /// </summary>
    public void Reset()
    {
        stats = null;
    }

    public void Initialize()
    {
        clearGrid();
        // With no source, the grid is left empty.
        if (stats == null) return;

        var gridItemCount = 0;

        foreach (var statType in getDisplayStats())
        {
            // These types never become grid items, even when they are listed in statsToDisplay.
            if (statType == PlayerStat.Type.None || statType == PlayerStat.Type.Uses || statType == PlayerStat.Type.Cooldown) continue;

            var statValue = showTotalStatValue ? stats.GetTotalStatValue(statType) : stats.GetStatValue(statType);
            // With showZeroStats turned off, a stat whose value is 0 gets no item.
            if (showZeroStats ||  statValue != 0)
            {
                var item = addToGrid();
                item.SendMessage("SetStatType", statType);
                // DontRequireReceiver allows stat prefabs that have no SetStats handler.
                item.SendMessage("SetStats", stats, SendMessageOptions.DontRequireReceiver);
                gridItemCount++;
            }
        }

        if (showStatusEffects && statusEffectPrefab)
        {
            foreach (var statusEffect in stats.GetAllEffects())
            {
                var item = addToGrid(statusEffectPrefab);
                item.SendMessage("SetStatusEffect", statusEffect);
                item.SendMessage("SetStats", this.stats);
                gridItemCount++;
            }
        }

        if (specialPrefab)
        {
            foreach (var special in stats.GetAllSpecials())
            {
                var item = addToGrid(specialPrefab);
                item.SendMessage("SetSpecial", special);
                gridItemCount++;
            }
        }

        if (grid && maxColCount > 0)
        {
            // Going over maxColCount switches to a constraint count of 2. With maxColCount at 4,
            // five items give 2 and four items give 1.
            grid.constraintCount = gridItemCount > maxColCount ? 2 : 1;

            // Applied only when a two-column width is configured; otherwise the cell width is left
            // unchanged.
            if (cellWidthTwo > 0)
            {
                grid.cellSize = new Vector2(gridItemCount > maxColCount ? cellWidthTwo : originalCellWidth, grid.cellSize.y);
            }
        }
    }

    private PlayerStat.Type[] getDisplayStats()
    {
        if(statsToDisplay == null || statsToDisplay.Length == 0)
        {
            if(stats is IEquipment && ((IEquipment)stats).Type == EquipmentType.Weapon)
            {
                return new PlayerStat.Type[] { PlayerStat.Type.Attack, PlayerStat.Type.Range, PlayerStat.Type.Ammo };
            }
            else
            {
                return (PlayerStat.Type[])System.Enum.GetValues(typeof(PlayerStat.Type));
            }            
        }

        return statsToDisplay;
    }
}
