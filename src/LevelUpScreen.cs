/*
 * Runs the level-up screen. It creates the character grid, character display and level-up panels
 * under the content parent when they are not already assigned. On enable, and after each level-up,
 * it lists the team and selects the first character still waiting to level up; ShowCharacterEvent
 * then drives the display and level-up panels. The close button stays locked until setup is done,
 * and closing raises a default screen event.
 */
using DG.Tweening;
using System.Linq;
using UnityEngine;
using GameEvents;

public class LevelUpScreen : MonoBehaviour
{
    [SerializeField]
    GameObject characterGridPrefab;

    [SerializeField]
    GameObject characterDisplayPrefab;

    [SerializeField]
    GameObject characterLevelUpPrefab;

    [SerializeField]
    GameObject characterGrid;

    [SerializeField]
    GameObject characterDisplay;

    [SerializeField]
    GameObject characterLevelUp;

    [SerializeField]
    ButtonUI closeButton;

    [SerializeField]
    Transform contentParent;

    void Awake()
    {
        // Locked from the start; only showLevelUpCharacters unlocks it, and only when some team
        // member is levelling up.
        closeButton.OnClick = onClose;
        closeButton.Interactable = false;

        if (contentParent && characterGrid == null && characterGridPrefab != null)
        {
            characterGrid = UIUtils.InstantiatePrefab(characterGridPrefab, contentParent);
        }

        if (contentParent && characterDisplay == null && characterDisplayPrefab != null)
        {
            characterDisplay = UIUtils.InstantiatePrefab(characterDisplayPrefab, contentParent);
        }

 		if (contentParent && characterLevelUp == null && characterLevelUpPrefab != null)
        {
            characterLevelUp = UIUtils.InstantiatePrefab(characterLevelUpPrefab, contentParent);
        }
    }

    void OnEnable()
    {
        Events.instance.AddListener<ShowCharacterEvent>(onShowCharacter);
        Events.instance.AddListener<LevelUpEvent>(onLevelUp);

        showLevelUpCharacters();
    }

    void OnDisable()
    {
        Events.instance.RemoveListener<ShowCharacterEvent>(onShowCharacter);
        Events.instance.RemoveListener<LevelUpEvent>(onLevelUp);
	}

    void onLevelUp(LevelUpEvent e)
    {
        // A class change waits longer before the refresh, 1.5 seconds instead of 0.75. A class
        // change is detected when the change's class differs from the character's current class.
        float wait = 0.75f;

        if (e.StatsChange.Class != e.Character.Stats.Class)
        {
            wait = 1.5f;
        }

        DOVirtual.DelayedCall(wait, () => {
            showLevelUpCharacters();

            characterDisplay.SetActive(true);
            characterDisplay.SendMessage("SetCharacter", e.Character);
        });
    }

    void onShowCharacter(ShowCharacterEvent e)
    {
        if (e.Character != null)
        {
            characterDisplay.SetActive(true);
            characterDisplay.SendMessage("SetCharacter", e.Character);

            characterLevelUp.SetActive(true);
            characterLevelUp.SendMessage("SetCharacter", e.Character);
        }
    }

    void showLevelUpCharacters()
    {
        if (GameState.instance != null && GameState.Team != null)
        {
			var team = GameState.Team;
		
			// When nobody is levelling up, nothing is refreshed and the close button keeps its
			// current state.
			if (team.Any(c => c.IsLevelUp))
			{
	
                closeButton.Interactable = false;
				characterGrid.SetActive(true);
                characterGrid.SendMessage("SetCharacters", team.ToList());

                var levelUpFirst = team.Where(c => c.IsLevelUp).First();
                Events.instance.Raise(new ShowCharacterEvent { Character = levelUpFirst });
                Events.instance.Raise(new ShowDisplayItemEvent());

			    // The selection and the cleared display item are raised again after 0.1 seconds,
			    // so any listener registered in between also receives them.
			    DOVirtual.DelayedCall(0.1f, () => {
					Events.instance.Raise(new ShowCharacterEvent { Character = levelUpFirst });
                    Events.instance.Raise(new ShowDisplayItemEvent());
				});

                // Close unlocks 1.5 s later so the player cannot leave before the panels are set
                // up; an earlier unlock still waiting is dropped.
                DOTween.Kill(this);
                DOVirtual.DelayedCall(1.5f, () => {
					closeButton.Interactable = true;
				}).SetId(this);
            }
		}
    }

    void onClose()
    {
        Events.instance.Raise(new ShowScreenEvent<PanelScreenManager.Screen>());
	}
}
