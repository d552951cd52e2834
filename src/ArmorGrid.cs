/*
 * Draws armor as one pooled grid icon per point of total Armor on the assigned stats. The whole
 * grid is rebuilt on each refresh, and help shows 0 when no stats are set.
 */
using UnityEngine;

public class ArmorGrid : CharacterStatGridUI
{
    private IEquipment equipment;

    #region Objects
    private int armor => stats != null ? stats.GetTotalStatValue(PlayerStat.Type.Armor) : 0;
    #endregion

    protected override void showHelpHover()
    {
        GameEvents.Events.instance.Raise(new GameEvents.ShowHelpEvent
        {
            Title = "Armor",
            Text = "Amount of damage absorbed by armor",
            Value = armor.ToString(),
            GO = hoverObject
        });
    }
    
    protected override void refreshStats()
    {
        clearGrid();
        if (armor > 0)
        {
            // An armor total of 4 yields four icons. A total of zero or less adds none after the
            // clear.
            for (int i = 0; i < armor; i++)
            {
                addToGrid();
            }
        }
    }

    public void SetItem(IItem item)
    {
        clearGrid();

        // An item that is not equipment only clears the grid.
        if (item is IEquipment) SetEquipment((IEquipment)item);
    }

    public void SetEquipment(IEquipment equipment)
    {
        clearGrid();
        this.equipment = equipment;
    }
}
