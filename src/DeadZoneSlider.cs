/*
 * Binds a slider to the dead zone setting. Each enable sets the slider range from the game's
 * limits, replaces the change listener, and loads the stored value; every change writes back to
 * the settings and updates a percentage label.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

/// <summary>
/// Slider reference falls back to the first child slider when none is assigned.
/// </summary>
public class DeadZoneSlider : SettingUI {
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
            slider.minValue = GameSettings.DeadZoneMin;
            slider.maxValue = GameSettings.DeadZoneMax;

            // The listener of an earlier enable is replaced, not added to.
            slider.onValueChanged.RemoveAllListeners();
            slider.onValueChanged.AddListener ((float value) => {
                Debug.LogFormat ("set dead zone to {0}", value);
                Settings.DeadZone = value;
                setDisplayValue(value);
            });

            // The stored value is applied after the listener is attached, so this assignment can
            // run the listener and write the same value back.
            slider.value = getCurrentValue();
            slider.wholeNumbers = false;
            setDisplayValue(getCurrentValue());
        }
    }

    private float getCurrentValue() {
        return Settings.DeadZone;
    }

    private void setDisplayValue(float value) {
        if(display) {
            // Scales by the dead zone multiplier and rounds to a whole percent.
            display.text = Mathf.Round(value * GameSettings.DeadZoneMultiplier).ToString() + "%";
        }
    }
}
