/*
 * Shows a Health Low help popup anchored to this object while the pointer hovers over it, and
 * raises a hide event when the pointer leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class WarningHealthIcon : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public void OnPointerEnter(PointerEventData eventData)
    {
        GameEvents.Events.instance.Raise(new GameEvents.ShowHelpEvent
        {
            Title = "Health Low",
            Text = "You should heal soon or stay out of danger",
            GO = gameObject
        });
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        GameEvents.Events.instance.Raise(new GameEvents.HideHelpEvent());
    }
}
