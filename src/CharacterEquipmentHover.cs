/*
 * Shows a details object while the pointer is over it, filled with the character's first inventory
 * item of the set type. The object is hidden on enable and again right after it is filled. A
 * missing or non-displayable item is passed as null.
 */
using GameEvents;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public class CharacterEquipmentHover : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
	[SerializeField] private EquipmentType type;
	[SerializeField] private GameObject hoverShowObj;

	void OnEnable() {
		if(hoverShowObj) {
			hoverShowObj.SetActive(false);
		}
	}

	public void SetCharacter(Character character) {
		if(hoverShowObj) {
			hoverShowObj.SetActive(true);
			var item = character.Inventory.Where(i => i.Type == type).FirstOrDefault();
			hoverShowObj.SendMessage("SetDisplayItem", item as IDisplay);
			hoverShowObj.SetActive(false);
		}
	}

	public void OnPointerEnter(PointerEventData eventData) {
		if(hoverShowObj) {
			hoverShowObj.SetActive(true);
		}
	}

	public void OnPointerExit(PointerEventData eventData) {
		if(hoverShowObj) {
			hoverShowObj.SetActive(false);
		}
	}
}
