using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A group of UI elements that takes input as a unit: InputConsolidated keeps the stack of panels,
/// invokes OnCancelEvent on the current one, and the panel hands the event system's selection to
/// its default element.
/// </summary>
public class UIPanel : MonoBehaviour
{
    /// <summary>
    /// Element selected by Select(); when unset, the InitialSelect choice or the first button
    /// under the panel.
    /// </summary>
    public GameObject defaultSelect;

    public Action<UIPanel> OnCancelEvent;

    public Action<UIPanel> OnSelectEvent;

    /// <summary>
    /// Called when the panel becomes the input panel of a screen; selects its default element.
    /// </summary>
    public void Startup()
    {
        Select();
    }

    public void Select()
    {
        Select(getDefaultSelect());
    }

    /// <summary>
    /// Moves the event system's selection to the element; null clears the selection.
    /// </summary>
    public void Select(GameObject element)
    {
        if (EventSystem.current)
        {
            EventSystem.current.SetSelectedGameObject(element);
        }

        if (OnSelectEvent != null)
        {
            OnSelectEvent(this);
        }
    }

    private GameObject getDefaultSelect()
    {
        if (defaultSelect)
        {
            return defaultSelect;
        }

        InitialSelect initial = GetComponent<InitialSelect>();
        if (initial && initial.initialSelection)
        {
            return initial.initialSelection;
        }

        ButtonUI button = GetComponentInChildren<ButtonUI>();
        return button ? button.gameObject : null;
    }
}
