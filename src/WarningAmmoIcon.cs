/*
 * Shows an Ammo Low help popup anchored to this object while the pointer is over it, and hides the
 * help when the pointer leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class WarningAmmoIcon : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public void OnPointerEnter(PointerEventData eventData)
    {
        GameEvents.Events.instance.Raise(new GameEvents.ShowHelpEvent
        {
            Title = "Ammo Low",
            Text = "Your weapon must be reloaded soon",
            GO = gameObject
        });
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        GameEvents.Events.instance.Raise(new GameEvents.HideHelpEvent());
    }
}
