using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One stat with its name, icon and current value as text; also a row of a StatsGrid, which sends it
/// the stat type and then the stats to read it from.
/// </summary>
public class StatDisplay : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI nameDisplay;

    [SerializeField]
    private Image icon;

    [SerializeField]
    private TextMeshProUGUI valueDisplay;

    private PlayerStat.Type stat;
    private string currentValue;

    public PlayerStat.Type Stat
    {
        get { return stat; }
        set
        {
            stat = value;
            PlayerStat asset = AssetFinder.AllStats.FirstOrDefault(s => s.StatType == value);
            if (asset != null)
            {
                if (nameDisplay)
                {
                    nameDisplay.text = asset.NameDisplay;
                }
                if (icon)
                {
                    icon.sprite = asset.IconDisplay;
                }
            }
        }
    }

    public string CurrentValue
    {
        get { return currentValue; }
        set
        {
            currentValue = value;
            if (valueDisplay)
            {
                valueDisplay.text = value;
            }
        }
    }

    public void SetStatType(PlayerStat.Type type)
    {
        Stat = type;
    }

    public void SetStats(IStats stats)
    {
        CurrentValue = stats.GetTotalStatDisplayValue(stat);
    }
}
