/*
 * Lets the player choose a screen resolution on a slider whose positions are indexes into the
 * available resolutions. The slider is set up on enable and whenever the resolution list changes;
 * moving it updates the label and the pending index. A ChangeScreenResolutionUIEvent then raises
 * UpdateScreenResolutionEvent with that index; with a controller each move raises it at once, and
 * with a mouse ResolutionSlider raises it on pointer release.
 */
using System;
using GameEvents;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ResolutionSliderUI : SettingUI {
    [SerializeField]
    private GameObject parent;

    [SerializeField]
    private Slider slider;

    [SerializeField]
    private TextMeshProUGUI resolutionDisplay;

    /// <summary>
    /// Pending resolution index, not yet applied until a change event arrives.
    /// </summary>
    private float currentValue;

    private void Awake() {

    }

    private void OnEnable() {
        // Runs before the listener is attached, so setting the initial value here does not fire
        // onValueChanged.
        setUpSlider();
        slider.onValueChanged.AddListener(onValueChanged);
        Events.instance.AddListener<ChangeScreenResolutionUIEvent>(onResolutionChanged);
        Events.instance.AddListener<NewScreenResolutionsEvent>(onUpdateResolutions);
    }

    private void OnDisable() {
        // Removes every listener on the slider, not only the one added in OnEnable.
        slider.onValueChanged.RemoveAllListeners();
        Events.instance.RemoveListener<ChangeScreenResolutionUIEvent>(onResolutionChanged);
        Events.instance.RemoveListener<NewScreenResolutionsEvent>(onUpdateResolutions);
    }

    private void setUpSlider() {
        if(parent != null) {
            // Hides the whole control when one resolution or fewer is available.
            parent.SetActive(ScreenResolutionManager.AvailableResolutions.Length > 1);
        }
        if(slider != null) {
            slider.minValue = 0;
            // Four resolutions give positions 0 to 3.
            slider.maxValue = ScreenResolutionManager.AvailableResolutions.Length - 1;
            slider.wholeNumbers = true;
            slider.value = ScreenResolutionManager.CurrentResolutionIndex;
            currentValue = slider.value;
            setResolutionDisplay(ScreenResolutionManager.CurrentResolution);
        }
    }

    private void onValueChanged(float value) {
        currentValue = value;
        // Whole-number steps make the cast an exact index into the available resolutions.
        setResolutionDisplay(ScreenResolutionManager.AvailableResolutions[(int) currentValue]);
        if(InputConsolidated.IsControllerInUse) {
            Events.instance.Raise(new ChangeScreenResolutionUIEvent());
        }
    }

    private void onUpdateResolutions(NewScreenResolutionsEvent e) {
        setUpSlider();
    }

    private void onResolutionChanged(ChangeScreenResolutionUIEvent e) {
        Events.instance.Raise(new UpdateScreenResolutionEvent{
            Index = (int) currentValue
        });
    }

    private void setResolutionDisplay(Resolution resolution) {
        if(resolutionDisplay) {
            resolutionDisplay.text = string.Format("{0} x {1}", resolution.width, resolution.height);
        }
    }
}
