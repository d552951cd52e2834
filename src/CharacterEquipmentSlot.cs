/*
 * Shows a character's first inventory item of the set type in a slot and hands the item to each
 * child. The slot is hidden when there is no such item or it can't be displayed. Help events for
 * the slot's hover object raise help for that item.
 */
using GameEvents;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public class CharacterEquipmentSlot : MonoBehaviour {
	[SerializeField] private EquipmentType type;
	[SerializeField] private bool showHelp;
	[SerializeField] private RectTransform parent;
	[SerializeField] private GameObject[] children;

	Character character;
	IEquipment equipment;
	IDisplay displayItem;

	void Awake() {
		// Without an assigned parent the slot uses its own RectTransform, which then also receives
		// the hover helper.
		if(parent == null) {
			parent = GetComponent<RectTransform>();
		}

		parent.gameObject.AddComponent<HoverHelp>();
	}

	void OnEnable() {
		Events.instance.AddListener<TriggerHelpEvent>(onTriggerHelp);
	}

	void OnDisable() {
		Events.instance.RemoveListener<TriggerHelpEvent>(onTriggerHelp);
	}

	public void SetCharacter(Character character) {
		// A hidden parent is shown again when a later character has this equipment.
		if(!gameObject.activeInHierarchy) {
			return;
		}

		this.character = character;
		equipment = character.Inventory.Where(i => i.Type == type).FirstOrDefault();
		
		if(equipment != null && equipment is IDisplay) {
			displayItem = (IDisplay)equipment;
			parent.gameObject.SetActive(true);
			parent.gameObject.SendMessage("SetDisplayItem", displayItem);
		}
		else {
			parent.gameObject.SetActive(false);
		}

		// When the item is missing the children get nothing, so they keep the last item they were
		// given.
		if(equipment != null) {
			foreach (var item in children) {
				item.SendMessage("SetEquipment", equipment);
			}
		}
	}

	void onTriggerHelp(TriggerHelpEvent e) {
		if(showHelp && e.HoverObject == parent.gameObject) {
			Events.instance.Raise(new ShowHelpEvent(){ DisplayItem = displayItem, Equipment = equipment, GO = e.HoverObject });
		}
	}
}
