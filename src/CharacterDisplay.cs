/*
 * Shows a character's names, level, merc cost and faction, and passes the character on to child
 * elements. Stat, level-up, equipment and character-updated events for the shown character start a
 * refresh delayed by 0.1 seconds. A flag lets only one refresh wait at a time, so a burst of
 * events causes a single redraw. When autoRefresh is set, re-enabling redraws the stored
 * character, but only after Start has run.
 */
using GameEvents;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.EventSystems;

public class CharacterDisplay : MonoBehaviour, ICharacter, IPointerEnterHandler, IPointerExitHandler {
	[SerializeField] private TextMeshProUGUI fullName;
	[SerializeField] private TextMeshProUGUI firstName;
	[SerializeField] private TextMeshProUGUI subTitle;
	[SerializeField] private TextMeshProUGUI level;
	[SerializeField] private GameObject mercIcon;
	[SerializeField] private TextMeshProUGUI mercCost;
	[SerializeField] private GameObject[] elements;
	[SerializeField] private bool showSelected;
	[SerializeField] private bool autoRefresh = true;
	[SerializeField] private bool showHelp;
	[SerializeField] private GameObject parent;
	[SerializeField] private TextMeshProUGUI factionDisplay;

	[HideInInspector]
	public Character character;
	
	bool initialized;

	void Awake() {
		// With showSelected the parent stays hidden until SetCharacter first shows it.
		if(parent && showSelected) {
			parent.SetActive(false);
		}
	}

	void OnEnable() {
		Events.instance.AddListener<ShowCharacterEvent>(onShowCharacter);
		Events.instance.AddListener<LevelUpEvent>(onLevelUp);
		Events.instance.AddListener<ReplaceEquipmentEvent>(onReplaceEquipment);
		Events.instance.AddListener<RefreshStatsEvent>(onRefreshStats);
		Events.instance.AddListener<CharacterUpdatedEvent>(onCharacterUpdated);

		if(autoRefresh && initialized && gameObject.activeInHierarchy && character != null) {
			SetCharacter(character);
		}
	}

	void OnDisable() {
		Events.instance.RemoveListener<ShowCharacterEvent>(onShowCharacter);
		Events.instance.RemoveListener<LevelUpEvent>(onLevelUp);
		Events.instance.RemoveListener<ReplaceEquipmentEvent>(onReplaceEquipment);
		Events.instance.RemoveListener<RefreshStatsEvent>(onRefreshStats);
		Events.instance.RemoveListener<CharacterUpdatedEvent>(onCharacterUpdated);
		// Disabling stops a pending refresh, so later refreshes must not wait for it.
		isResetRunning = false;
	}

	void Start() {
		initialized = true;
	}

	void onCharacterUpdated(CharacterUpdatedEvent e) {
		if(e.Character == character) {
			StartCoroutine(resetCharacter());
		}
	}

	void onRefreshStats(RefreshStatsEvent e) {
		// Stat refreshes are ignored while GameManager reports an arena scene.
		if(e.Entity is Character && character == (Character)e.Entity && !GameManager.IsArenaScene) {
			StartCoroutine(resetCharacter());
		}
	}

	void onReplaceEquipment(ReplaceEquipmentEvent e) {
		if(character == e.Character) {
			StartCoroutine(resetCharacter());
		}
	}

	void onLevelUp(LevelUpEvent e) {
		if(character == e.Character) {
			StartCoroutine(resetCharacter());
		}
	}

	bool isResetRunning;
	IEnumerator resetCharacter() {
		// A call made while another refresh waits ends at once. The waiting refresh then redraws
		// whatever character is stored at that time.
		if(!isResetRunning) {
			isResetRunning = true;
			yield return new WaitForSeconds(0.1F);
			if(gameObject.activeInHierarchy) {
				SetCharacter(character);
			}
			isResetRunning = false;
		}
	}

	void onShowCharacter(ShowCharacterEvent e) {
	}

	public void SetPurchaseable(IPurchaseable details) {
		if(details is Character) {
			SetCharacter((Character)details);
		}
	}

	public void SetCharacter(Character details) {
		character = details;
		
		// The parent is shown even when details is null, and in that case the fields keep their
		// old values.
		if(parent) {
			parent.SetActive(true);
		}

		if(character != null) {
			if(firstName) {
				firstName.text = character.FirstName;
			}

			if(fullName) {
				fullName.text = character.Name;
			}

			if(subTitle) {
				subTitle.text = character.SubTitle;
			}

			if(level) {
				// A level of zero or below shows an empty label.
				level.text = character.Level <= 0 ? "" : character.Level.ToString();
			}
			
			if(mercIcon) {
				mercIcon.SetActive(character.IsMerc);
			}

			if(mercCost) {
				mercCost.gameObject.SetActive(character.IsMerc);
				// The cost is shown without its sign, so -150 reads 150.
				mercCost.text = Mathf.Abs(character.Cost).ToString();
			}

			if(factionDisplay && character.FactionAssoc != Character.Faction.None) {
				factionDisplay.gameObject.SetActive(true);
				// The label uses the first faction asset whose faction matches.
				factionDisplay.text = AssetFinder.AllFactions.First(f => f.Faction == character.FactionAssoc).NameDisplay;
			}
			else if(factionDisplay) {
				factionDisplay.gameObject.SetActive(false);
			}

			foreach(var element in elements) {
				if(element) {
					// Hidden elements are activated first so they can take the character. An
					// element that is still inactive in the hierarchy gets no message.
					if(!element.activeSelf){
						element.SetActive(true);
					}
					
					if(element.activeInHierarchy) {
						element.SendMessage("SetCharacter", character);
					}
				}
			}
		}
	}

	#region Hover
	public void OnPointerEnter(PointerEventData eventData) {
		if(showHelp && character != null) {
			Events.instance.Raise(new ShowHelpEvent(){ Title = character.Name, GO = gameObject });
		}
	}

	public void OnPointerExit(PointerEventData eventData) {
		// Leaving always hides help, even when showHelp is off or no help was shown.
		Events.instance.Raise(new HideHelpEvent());
	}
	#endregion
}
