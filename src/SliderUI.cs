/*
 * Max, Current and Color are cached and passed on to the Slider or fill Graphic when set, and
 * missing components are skipped. The cached values stay readable even when slider or fill is
 * absent.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Whole-number bar, such as health or experience: Current out of Max, filled in Color.
/// </summary>
public class SliderUI : MonoBehaviour
{
    [SerializeField]
    private Slider slider;

    [SerializeField]
    private Graphic fill;

    private int max;
    private int current;
    private Color color;

    public int Max
    {
        get { return max; }
        set
        {
            max = value;
            if (slider)
            {
                slider.maxValue = value;
            }
        }
    }

    /// <summary>
    /// Unity's Slider clamps value to its range, so set Max before Current. For example, Current 80
    /// set while maxValue is still 1 leaves the slider at 1.
    /// </summary>
    public int Current
    {
        get { return current; }
        set
        {
            current = value;
            if (slider)
            {
                slider.value = value;
            }
        }
    }

    public Color Color
    {
        get { return color; }
        set
        {
            color = value;
            if (fill)
            {
                fill.color = value;
            }
        }
    }

    private void Awake()
    {
        if (slider == null)
        {
            // If no slider is assigned, the first Slider on this object or its children is used
            // instead.
            slider = GetComponentInChildren<Slider>();
        }

        if (slider)
        {
            slider.minValue = 0;
            slider.wholeNumbers = true;
        }
    }
}
