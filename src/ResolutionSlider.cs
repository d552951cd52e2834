/*
 * Plays a hover sound when a controller selects the resolution slider, and with a mouse asks for
 * the chosen resolution to be applied when the pointer is released. The mouse path applies only
 * once a drag ends; the controller path is raised by ResolutionSliderUI on each step.
 */
using GameEvents;
using UnityEngine;
using UnityEngine.EventSystems;


public class ResolutionSlider : MonoBehaviour, IPointerUpHandler, ISelectHandler {
	
	public void OnSelect(BaseEventData eventData) {
        if(InputConsolidated.IsControllerInUse) {
            SoundManager.PlayClip(SoundEffects.Type.ButtonHover);
        }
    }

    public void OnPointerUp(PointerEventData eventData) {
        if(!InputConsolidated.IsControllerInUse) {
            Events.instance.Raise(new ChangeScreenResolutionUIEvent());
        }
    }
}
