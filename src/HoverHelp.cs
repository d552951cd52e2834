using GameEvents;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Makes its object a help target: pointer hover or controller selection raises TriggerHelpEvent
/// naming the object, and leaving it hides the help.
/// </summary>
public class HoverHelp : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
{
    public void OnPointerEnter(PointerEventData eventData)
    {
        triggerHelp();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        hideHelp();
    }

    public void OnSelect(BaseEventData eventData)
    {
        triggerHelp();
    }

    public void OnDeselect(BaseEventData eventData)
    {
        hideHelp();
    }

    private void triggerHelp()
    {
        Events.instance.Raise(new TriggerHelpEvent { HoverObject = gameObject });
    }

    private void hideHelp()
    {
        Events.instance.Raise(new HideHelpEvent());
    }
}
