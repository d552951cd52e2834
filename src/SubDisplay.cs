using TMPro;
using UnityEngine;

/// <summary>
/// Shows a sub, or an objective's sub: its name, team size and fuel, kept up to date as fuel is
/// spent and bought.
/// </summary>
public class SubDisplay : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI subName;
    [SerializeField] private TextMeshProUGUI stats;

    private Sub sub;

    public void SetSub(Sub sub)
    {
        this.sub = sub;
        refresh();
    }

    public void SetObjective(Objective objective)
    {
        SetSub(objective != null ? objective.Inventory.Sub : null);
    }

    private void Update()
    {
        refresh();
    }

    private void refresh()
    {
        if (subName)
        {
            subName.text = sub != null ? sub.NameDisplay : "No sub";
        }

        if (stats)
        {
            stats.text = sub != null
                ? string.Format("team size {0}, fuel {1} of {2}", sub.GetStatValue(PlayerStat.Type.TeamSize), sub.Fuel, sub.GetStatValue(PlayerStat.Type.Fuel))
                : "";
        }
    }
}
