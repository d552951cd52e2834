/*
 * Shows a marker while its character is in the objective's team. The marker is refreshed on
 * enable, when the character or objective is set, and shortly after any choose event. The
 * component also tracks the character last shown, so controller focus previews only a different
 * character.
 */
using DG.Tweening;
using GameEvents;
using UnityEngine;
using UnityEngine.EventSystems;

public class CharacterLoadoutSelected : MonoBehaviour, ISelectHandler
{
    [SerializeField] GameObject selected;

    Character character;
    Character characterShowing;
    Objective objective;

    void OnEnable()
    {
        Events.instance.AddListener<ShowCharacterEvent>(onShowCharacter);
        Events.instance.AddListener<ChooseCharacterEvent>(onChooseCharacter);
        updateSelected();
    }

    void OnDisable()
    {
        Events.instance.RemoveListener<ShowCharacterEvent>(onShowCharacter);
        Events.instance.RemoveListener<ChooseCharacterEvent>(onChooseCharacter);
    }

    void onShowCharacter(ShowCharacterEvent e)
    {
        characterShowing = e.Character;
    }

    void onChooseCharacter(ChooseCharacterEvent e)
    {
        // The refresh is scheduled through DOTween 0.1 seconds later, so the team is read after
        // that delay rather than at the moment the event is raised.
        DOVirtual.DelayedCall(0.1f, () =>
        {
            updateSelected();
        });
    }

    void updateSelected()
    {
        // Until both character and objective are set, the marker keeps its current state, so
        // SetCharacter and SetObjective may be called in either order.
        if (character != null && objective != null)
        {
            selected.SetActive(objective.Inventory.Team.Contains(character));
        }
    }

    public void SetCharacter(Character details)
    {
        character = details;

        updateSelected();
    }

    public void SetObjective(Objective objective)
    {
        this.objective = objective;

        updateSelected();
    }

    public void OnSelect(BaseEventData eventData)
    {
        // Focusing the character already shown raises no preview. characterShowing stays null
        // until a show event arrives.
        if (InputConsolidated.IsControllerInUse && character != characterShowing)
        {
            Events.instance.Raise(new PreviewCharacterEvent
            {
                Character = character
            });
        }
    }
}
