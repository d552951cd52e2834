using System.Linq;
using TMPro;
using UnityEngine;

/// <summary>
/// One row of an effects list, as StatsGrid and ActiveEffectsGrid send it: a special, or a status
/// effect with its chance to be inflicted and to be resisted.
/// </summary>
public class EffectDisplay : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI nameDisplay;

    [SerializeField]
    private TextMeshProUGUI valueDisplay;

    public void SetSpecial(UsableSpecial special)
    {
        nameDisplay.text = special.ToString();
        valueDisplay.text = "";
    }

    public void SetStatusEffect(StatusEffectStat effect)
    {
        CharacterStatusAsset asset = AssetFinder.AllStatusEffects.FirstOrDefault(s => s.Status == effect.Effect);
        nameDisplay.text = asset != null ? asset.NameDisplay : effect.Effect.ToString();
        valueDisplay.text = string.Format("{0}% / resist {1}%", effect.AttackChance, effect.DefendChance);
    }

    /// <summary>
    /// StatsGrid sends the holder's stats after the effect; the row shows the effect's own chances.
    /// </summary>
    public void SetStats(IStats stats)
    {
    }
}
