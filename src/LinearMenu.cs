/*
 * Replaces RadialMenu's wrap-around stepping with clamped stepping of value between getMinValue
 * and getMaxValue, both ends included.
 */
using UnityEngine;

public abstract class LinearMenu : RadialMenu
{
    protected int value;

    protected abstract int getMaxValue();

    protected override void clickNext()
    {
        if (value + 1 <= getMaxValue()) 
        {
            ++value;
            selectItem(value);
        }
    }

    protected override void clickPrevious()
    {
        if (value - 1 >= getMinValue()) {
            --value;
            selectItem(value);
        }
    }

    protected void setButtonState()
    {
        // Disables each button at its end of the range.
        nextButton.interactable = value < getMaxValue();
        prevButton.interactable = value > getMinValue();
    }    
}
