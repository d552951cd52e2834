using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Grid with one entry per display item; each entry receives its item through SetDisplayItem, and
/// the empty object shows when there are none.
/// </summary>
public class DisplayItemGrid : ItemGrid
{
    public void SetDisplayItems(IEnumerable<IDisplay> items)
    {
        clearGrid(false);

        int count = 0;
        foreach (IDisplay item in items)
        {
            GameObject entry = addToGrid();
            entry.SendMessage("SetDisplayItem", item);
            count++;
        }

        if (empty)
        {
            empty.SetActive(count == 0);
        }

        setScrollSize(count);
    }

    public void SetSkills(IEnumerable<Skill> skills)
    {
        SetDisplayItems(skills.Cast<IDisplay>());
    }
}
