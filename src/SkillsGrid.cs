/*
 * Lists skills in a display grid based on what is passed in: either a character's own skills, or
 * every skill asset tied to a given stat or class. SetDisplayItem dispatches on the runtime type
 * and ignores anything else.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class SkillsGrid : DisplayItemGrid, ICharacter
{
    public void SetDisplayItem(IDisplay item)
    {
        if(item is Character)
        {
            SetCharacter(item as Character);
        } else if (item is PlayerStat)
        {
            SetStats(item as PlayerStat);
        }else if (item is CharacterClass)
        {
            SetClass(item as CharacterClass);
        }
    }
    public void SetStats(PlayerStat item)
    {
        // Filters the full skill list by stat type and converts the result into display items for
        // the base grid.
        SetDisplayItems(AssetFinder.AllSkills.Where(s => s.Stat == item.StatType).Cast<IDisplay>().ToList());
    }

    public void SetClass(CharacterClass item)
    {
        SetDisplayItems(AssetFinder.AllSkills.Where(s => s.Class == item.Class).Cast<IDisplay>().ToList());
    }

    public void SetCharacter(Character details)
    {
        SetSkills(details.Skills);
    }
}
