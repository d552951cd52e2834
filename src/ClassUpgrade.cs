/*
 * Points the point-upgrade base at one character class. SetClass stores the class and builds the
 * grid, and from then on value lookups, stat point setup and change-event matching all use that
 * class.
 */
using UnityEngine;
using GameEvents;

public class ClassUpgrade : PointUpgrade
{
    CharacterClass classToUpgrade;

    public void SetClass(CharacterClass toUpgrade)
    {
        classToUpgrade = toUpgrade;
        createGrid();
    }

    protected override bool isPointChanged(ChangeStatPointEvent e)
    {
        return e.Class == classToUpgrade.Class;
    }

    protected override int getStatValue()
    {
        return characterStats.GetStatValue(classToUpgrade);
    }

    protected override void setStatDetails(StatPoint statPoint)
    {
        statPoint.SetClass(classToUpgrade);
    }

    protected override void showStatDisplay()
    {
        if (classToUpgrade != null)
        {
            Events.instance.Raise(new ShowDisplayItemEvent { DisplayItem = classToUpgrade });
        }
    }
}
