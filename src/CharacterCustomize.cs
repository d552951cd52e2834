/*
 * Holds unsaved edits to a character's name and default equipment, and enables reset and save once
 * a preview event changes something. Reset, or cancelling the panel, reapplies the character and
 * discards the edits. Save raises one event for each real change, reapplies the character, then
 * raises character-updated and save-state events. Previews are matched against the stored
 * character, so SetCharacter must run first.
 */
using GameEvents;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public class CharacterCustomize : MonoBehaviour, ICharacter {	
	[SerializeField] private ButtonUI resetButton;
	[SerializeField] private ButtonUI saveButton;
	[SerializeField] private GameObject characterDisplay;
	[SerializeField] private GameObject avatarDisplay;
	Character character;
	string characterName;
	Dictionary<EquipmentType, IEquipment> defaultEquipment;
	UIPanel panel;

	void Awake() {
		defaultEquipment = new Dictionary<EquipmentType, IEquipment>();

		if(resetButton) {
			resetButton.OnClick = onClickReset;
		}

		if(saveButton) {
			saveButton.OnClick = onClickSave;
		}

		panel = UIUtils.GetOrAddComponent<UIPanel>(gameObject);
	}

	void OnEnable() {
		Events.instance.AddListener<PreviewEquipmentEvent>(onPreviewEquipment);
		Events.instance.AddListener<PreviewNameEvent>(onPreviewName);
		panel.OnCancelEvent += onCancel;
		panel.OnSelectEvent += onSelect;
	}

	void OnDisable() {
		Events.instance.RemoveListener<PreviewEquipmentEvent>(onPreviewEquipment);
		Events.instance.RemoveListener<PreviewNameEvent>(onPreviewName);
		panel.OnCancelEvent -= onCancel;
		panel.OnSelectEvent -= onSelect;
	}

	void onCancel(UIPanel p) {
		if(panel == p) {
			onClickReset();
		}
	}

	void onSelect(UIPanel p) {
	}

	void onPreviewName(PreviewNameEvent e) {
		if(e.Character == character) {
			characterName = e.Name;
			setButtonsState(true);
		}
	}

	void onPreviewEquipment(PreviewEquipmentEvent e) {
		// The pending item is stored even when it equals the current default, which undoes an
		// earlier preview, but only a real difference enables the buttons.
		if(character == e.Character && setEquipment(e.Type, e.Equipment)) {
			setButtonsState(true);
		}
	}

	void onClickReset() {
		SetCharacter(character);
	}

	void onClickSave() {
		// The rename is sent only for a non-empty name that differs from the current one, so a
		// preview back to the old name saves nothing.
		if(characterName != character.Name && !string.IsNullOrEmpty(characterName)) {
			Events.instance.Raise(new UpdateCharacterNameEvent(){ Character = character, Name = characterName });
		}
		
		foreach (var kvp in defaultEquipment) {
			updateDefaultEquipment(kvp.Key, kvp.Value);
		}

		// The pending equipment is raised before this call because SetCharacter clears the
		// dictionary.
		SetCharacter(character);

		Events.instance.Raise(new CharacterUpdatedEvent(){ Character = character });
		Events.instance.Raise(new SaveStateEvent());
	}

	bool setEquipment(EquipmentType type, IEquipment newEquipment) {
		var isEquipmentUpdated = isUpdated(type, newEquipment);
		setNewEquipment(type, newEquipment);

		return isEquipmentUpdated;
	}

	public void SetCharacter(Character details) {
		character = details;

		if(characterDisplay) {
			characterDisplay.SendMessage("SetCharacter", character);
		}

		if(avatarDisplay) {
			avatarDisplay.SendMessage("SetCharacterWithoutEquipment", character);
			// Feature and Class items are left out of the avatar's equipment.
			avatarDisplay.SendMessage("SetEquipment", character.DefaultInventory.Where(i => i.Type != EquipmentType.Feature && i.Type != EquipmentType.Class).ToList());
		}
		
		// Empty means no pending rename; the pending equipment is dropped as well.
		characterName = "";
		defaultEquipment.Clear();

		// The panel is registered with the input system again on every reset and save.
		InputConsolidated.AddPanel(panel);

		setButtonsState(false);
	}

	void setButtonsState(bool interactable) {
		if(resetButton) {
			resetButton.Interactable = interactable;
		}

		if(saveButton) {
			saveButton.Interactable = interactable;
		}
	}

	void setNewEquipment(EquipmentType type, IEquipment item) {
		if(defaultEquipment.ContainsKey(type)) {
			defaultEquipment[type] = item;
		}
		else {
			defaultEquipment.Add(type, item);
		}
	}

	bool isUpdated(EquipmentType type, IEquipment item) {
		// Interfaces compare by reference here. With no default of this type the lookup returns
		// null, so any non-null item counts as a change.
		return getDefaultEquipment(type) != item;
	}

	IEquipment getDefaultEquipment(EquipmentType type) {
		return character.DefaultInventory.Where(e => e.Type == type).FirstOrDefault();
	}

	void updateDefaultEquipment(EquipmentType type, IEquipment item) {
		if(isUpdated(type, item)) {
			Events.instance.Raise(new UpdateDefaultEquipmentEvent(){ Character = character, Equipment = item, Type = type });
		}
	}
}
