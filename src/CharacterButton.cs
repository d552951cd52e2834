/*
 * Selects, previews and chooses a character from a list through global events. A first click on a
 * character that isn't shown raises a show event, and this button's own handler then marks it as
 * showing, so the next click raises a choose event instead. With a controller, selecting the
 * button raises a preview event, which also marks it as showing. A button with no character
 * ignores clicks.
 */
using GameEvents;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CharacterButton : ButtonUI, ICharacter {
	Character character;
	bool isShowing;

	protected override void OnEnable() {
		base.OnEnable();
		Events.instance.AddListener<ShowCharacterEvent>(onShowCharacter);
		Events.instance.AddListener<PreviewCharacterEvent>(onPreviewCharacter);
		Events.instance.AddListener<ScrollToEvent>(onScrollTo);
	}

	protected override void OnDisable() {
		base.OnDisable();
		Events.instance.RemoveListener<ShowCharacterEvent>(onShowCharacter);
		Events.instance.RemoveListener<PreviewCharacterEvent>(onPreviewCharacter);
		Events.instance.RemoveListener<ScrollToEvent>(onScrollTo);
	}

	void onScrollTo(ScrollToEvent e) {
		if(e.Character == character) {
			Events.instance.Raise(new SelectedElementUpdatedEvent(){ SelectedElement = this.gameObject });
		}
	}

	void onShowCharacter(ShowCharacterEvent e) {
		// The highlight changes only while a character is set and the button is active, but the
		// showing flag is updated in every case.
		if(character != null && gameObject.activeInHierarchy) {
			Selected = e.Character == character;
		}

		isShowing = e.Character == character;
	}

	void onPreviewCharacter(PreviewCharacterEvent e) {
		isShowing = e.Character == character;
	}

	protected override void onClick () {
		if(character != null && isShowing) {
			Events.instance.Raise(new ChooseCharacterEvent(){ Character = character });
		}
		else if(character != null && !isShowing) {
			Events.instance.Raise(new ShowCharacterEvent(){ Character = character });
		}
	}

	public override void OnSelect(BaseEventData eventData) {
		base.OnSelect(eventData);
		if(InputConsolidated.IsControllerInUse && character != null && !isShowing) {
			Events.instance.Raise(new PreviewCharacterEvent(){ Character = character });
		}
	}

	public void SetCharacter(Character details) {
		character = details;
	}
}
