/*
 * Shows an entity's health as a bar, with maximum from the stat calculator and current value from
 * the total health stat. Each refresh sets the bar's range and fill and picks red, orange or green
 * by the fraction of health left.
 */
using GameEvents;
using UnityEngine;
using UnityEngine.UI;

public class HealthSlider : CharacterStatUI {
    private IDamageable damageable;
    private SliderUI slider;

    protected override void Awake () {
        // Stat type and slider are set before base.Awake runs.
        statType = PlayerStat.Type.Health;
        slider = GetComponentInChildren<SliderUI>();
        base.Awake();
    }

    protected override void showHelpHover() {
        Events.instance.Raise(new ShowHelpEvent{
            Title = statAsset.Name,
            Text = statAsset.Description,
            Value = stats.GetTotalStatDisplayValue(PlayerStat.Type.Health),
            GO = hoverObject
        });
    }

    protected override void refreshStats() {
        // Needs both an entity and a slider; otherwise the bar keeps its previous state.
        if(entity != null && slider) {
            int maxHealth = StatCalculator.GetHealthMax(entity);
            int currentHealth = stats.GetTotalStatValue(PlayerStat.Type.Health);
            slider.Max = maxHealth;
            slider.Current = currentHealth;
            // Red at or below 20% of max and orange at or below 40%, rounded, so max 12 turns red
            // at 2 and orange at 5; green above.
            if(currentHealth <= Mathf.RoundToInt(maxHealth * 0.2f)) {
                slider.Color = GameColors.ScreenRed;
            } else if(currentHealth <= Mathf.RoundToInt(maxHealth * 0.4f)) {
                slider.Color = GameColors.Orange;
            } else {
                slider.Color = GameColors.GreenBright;
            }
        }
    }
}
