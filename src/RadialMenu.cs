/*
 * Base for menus stepped by next and previous buttons. Awake wires the buttons, and each click
 * moves index with wrap-around and passes it to selectItem.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class RadialMenu : MonoBehaviour
{
    [SerializeField] protected Button nextButton;
    [SerializeField] protected Button prevButton;

    protected int index;

    protected abstract void selectItem(int index);

    // * to prevent loops by sub classes
    protected abstract int getItemCount();

    /// <summary>
    /// Subclasses that override Awake must call this one, or the buttons stay unwired.
    /// </summary>
    protected virtual void Awake()
    {		
        nextButton.onClick.AddListener(clickNext);
        prevButton.onClick.AddListener(clickPrevious);
    }

    protected virtual void clickNext()
    {
        ++index;
        // Example: with 4 items, next from 3 goes to the minimum, and previous from the minimum
        // goes to 3.
        if (index >= getItemCount())
            index = getMinValue();
        selectItem(index);
    }

    protected virtual void clickPrevious()
    {
        --index;
        if (index < getMinValue())
            index = getItemCount() - 1;
        selectItem(index);
    }

    protected void setIndex(int index)
    {
        // Sets the position without calling selectItem.
        this.index = index;
    }

    protected virtual int getMinValue()
    {
        return 0;
    }
}
