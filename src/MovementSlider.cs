/*
 * Binds a slider to the movement speed setting in whole steps and shows it as a percentage. The
 * object deactivates itself in Awake, so it stays hidden until other code activates it; each
 * enable then sets the range, replaces the listener and loads the stored value.
 */
using GameEvents;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MovementSlider : SettingUI {
    [SerializeField]
    private Slider slider;

    [SerializeField]
    private TextMeshProUGUI display;

    private void Awake() {
        if(slider == null) {
            slider = GetComponentInChildren<Slider>();
        }
        gameObject.SetActive(false);
    }

    private void OnEnable() {
        if(slider) {
            slider.minValue = GameSettings.MovementSpeedMin;
            slider.maxValue = GameSettings.MovementSpeedMax;

            // Replaces the listener of any earlier enable rather than adding a second one.
            slider.onValueChanged.RemoveAllListeners();
            slider.onValueChanged.AddListener ((float value) => {
                Settings.MovementSpeed = value;
                setDisplayValue(value);
            });

            slider.value = getCurrentValue();
            slider.wholeNumbers = true;
            setDisplayValue(getCurrentValue());
        }
    }

    private float getCurrentValue() {
        return Settings.MovementSpeed;
    }

    private void setDisplayValue(float value) {
        if(display) {
            // Ten percent per step, so a stored speed of 5 shows as 50%.
            display.text = Mathf.Round(value * 10).ToString() + "%";
        }
    }

}
