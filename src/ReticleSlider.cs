/*
 * Binds a slider to the reticle speed setting over 0.05 to 0.55 and shows it as a percentage. Each
 * enable sets the range, replaces the change listener and loads the stored value; every change
 * writes back to the settings and updates the label.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ReticleSlider : SettingUI {
    [SerializeField]
    private Slider slider;

    [SerializeField]
    private TextMeshProUGUI display;

    private void Awake() {
        if(slider == null) {
            slider = GetComponentInChildren<Slider>();
        }
    }

    private void OnEnable() {
        if(slider) {
            // Fixed range here, unlike the other sliders, which read theirs from the game
            // settings.
            slider.minValue = 0.05f;
            slider.maxValue = 0.55f;

            // Like the other sliders, the listener of an earlier enable is replaced.
            slider.onValueChanged.RemoveAllListeners();
            slider.onValueChanged.AddListener ((float value) => {
                Settings.ReticleSpeed = value;
                setDisplayValue(value);
            });

            slider.value = getCurrentValue();
            slider.wholeNumbers = false;
            setDisplayValue(getCurrentValue());
        }
    }

    private float getCurrentValue() {
        return Settings.ReticleSpeed;
    }

    private void setDisplayValue(float value) {
        if(display) {
            // Doubles and converts to percent, so the range shows as 10% to 110% and 0.25 shows as
            // 50%.
            display.text = (Mathf.Round(value * 200)).ToString() + "%";
        }
    }
}
