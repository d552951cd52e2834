using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The subs to pick from: one entry per sub, which receives it through SetSub.
/// </summary>
public class SubGrid : ItemGrid
{
    public void SetSubs(List<Sub> subs)
    {
        clearGrid(false);

        foreach (Sub sub in subs)
        {
            GameObject entry = addToGrid();
            entry.SendMessage("SetSub", sub, SendMessageOptions.DontRequireReceiver);
        }

        if (empty)
        {
            empty.SetActive(subs.Count == 0);
        }

        setScrollSize(subs.Count);
    }
}
