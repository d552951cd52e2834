/*
 * Shows a character's experience progress, level-up marker and level, and describes experience in
 * its hover help.
 */
using UnityEngine;
using TMPro;
using GameEvents;

public class CharacterExperienceDIsplay : CharacterStatUI, ICharacter {
	[SerializeField] private GameObject levelUpIcon;
	[SerializeField] private SliderUI xpSlider;
	[SerializeField] private TextMeshProUGUI levelDisplay;
	[SerializeField] private TextMeshProUGUI levelNumberDisplay;

	protected override GameObject hoverObject {
		// The hover target is the first assigned of slider, level text and level number, or else
		// this object.
		get {
			if(xpSlider) {
				return xpSlider.gameObject;
			}

			if(levelDisplay) {
				return levelDisplay.gameObject;
			}

			if(levelNumberDisplay) {
				return levelNumberDisplay.gameObject;
			}

			return gameObject;
		}
	}

	protected override void showHelpHover() {
		Events.instance.Raise(new ShowHelpEvent(){ Title = "Experience", Text = "Shows the character progress toward the next level.", GO = hoverObject });
	}

	protected override void refreshStats() {
		// An entity that isn't a character leaves the display unchanged.
		if(entity != null && entity is Character) {
			var character = (Character)entity;
			
			if(xpSlider) {
				// For a character that can't level up the slider is hidden; otherwise it shows
				// current experience against the goal, such as 40 of 100.
				if(character.CanLevelUp) {
					xpSlider.gameObject.SetActive(true);
					xpSlider.Max = character.ExperienceGoal;
					xpSlider.Current = character.Experience;
				}
				else {
					xpSlider.gameObject.SetActive(false);
				}
			}

			if(levelUpIcon) {
				levelUpIcon.SetActive(character.IsLevelUp);
			}

			if(levelDisplay) {
				levelDisplay.text = string.Format("Level {0}", character.Level);
			}

			if(levelNumberDisplay) {
				levelNumberDisplay.text = character.Level.ToString();
			}
		}
	}
}
