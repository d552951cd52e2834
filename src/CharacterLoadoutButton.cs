/*
 * A team-slot button that holds one character. Clicking asks for that character's loadout, and
 * gaining focus under a controller raises a preview. Show events mark the button selected when
 * they name its character. SetLocked and SetEmpty both clear the character.
 */
using GameEvents;
using UnityEngine.EventSystems;

public class CharacterLoadoutButton : ButtonUI
{
    Character character;

    protected override void OnEnable()
    {
        base.OnEnable();
        Events.instance.AddListener<ShowCharacterEvent>(onShowCharacter);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Events.instance.RemoveListener<ShowCharacterEvent>(onShowCharacter);
    }

    void onShowCharacter(ShowCharacterEvent e)
    {
        // Buttons with no character, or in an inactive hierarchy, keep their current Selected
        // state.
        if (character != null && gameObject.activeInHierarchy)
        {
            Selected = e.Character == character;
        }
    }

    protected override void onClick()
    {
        Events.instance.Raise(new ShowCharacterLoadoutEvent
        {
            Character = character
        });
    }

    public void SetLocked(bool locked)
    {
        Interactable = !locked;
        character = null;
    }

    /// <summary>
    /// The empty argument is not read; any call clears the character.
    /// </summary>
    public void SetEmpty(bool empty)
    {
        character = null;
    }

    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);

        if (InputConsolidated.IsControllerInUse && character != null)
        {
            Events.instance.Raise(new PreviewCharacterEvent
            {
                Character = character
            });
        }
    }

    public void SetCharacter(Character details)
    {
        // SetLocked also sets character to null, so it has to run before the assignment.
        SetLocked(false);
        character = details;
    }
}
