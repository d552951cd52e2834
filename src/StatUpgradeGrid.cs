/*
 * Builds one grid entry for each stat type in a fixed list of five. Each entry is told its type
 * and then the stats by message. After 0.1 seconds it raises a display event for the first type's
 * stat.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StatUpgradeGrid : ItemGrid
{
    public void SetCharacter(Character character)
    {
        SetStats(character.Stats);
    }
    void showInitialDetails()
    {
        // First throws if no stat in AllStats has the first listed type.
        GameEvents.Events.instance.Raise(new GameEvents.ShowDisplayItemEvent
        {
            DisplayItem = AssetFinder.AllStats.Where(s => s.StatType == getStatTypes().First()).First()
        });
    }

    public void SetStats (CharacterStats stats)
	{
		clearGrid(false);

		foreach (PlayerStat.Type type in getStatTypes())
		{
			GameObject t = addToGrid();
			// Each entry receives its type before its stats.
			t.SendMessage("SetStatType", type);
			t.SendMessage("SetStats", stats);
		}

		DOVirtual.DelayedCall(0.1f, showInitialDetails);
	}

	/// <summary>
	/// The order of this list sets both the grid order and which stat is shown first.
	/// </summary>
	List<PlayerStat.Type> getStatTypes()
	{
		return new List<PlayerStat.Type>
		{
			PlayerStat.Type.Constitution,
			PlayerStat.Type.Grit,
			PlayerStat.Type.Awareness,
			PlayerStat.Type.Reaction,
			PlayerStat.Type.Speed
		};
	}
}
