/*
 * Keeps a toggle in step with the chosen character. Switching it on raises a choose event for this
 * box's character, and each choose event heard while enabled recomputes the toggle from the last
 * non-null selection. Switching it off by hand is undone unless another character has since been
 * chosen.
 */
using GameEvents;
using UnityEngine;
using UnityEngine.UI;

public class CharacterCheckBox : MonoBehaviour
{
    [SerializeField] Toggle characterToggle;

    Character character;
    Character selected;

    void Awake()
    {
        if (characterToggle == null)
        {
            characterToggle = gameObject.GetComponentInChildren<Toggle>();
        }
        if (characterToggle)
        {
            characterToggle.onValueChanged.AddListener(onValueChanged);
            characterToggle.isOn = false;
        }
    }

    void OnEnable()
    {
        Events.instance.AddListener<ChooseCharacterEvent>(onChooseCharacter);
    }

    void OnDisable()
    {
        Events.instance.RemoveListener<ChooseCharacterEvent>(onChooseCharacter);
    }

    public void SetCharacter(Character details)
    {
        character = details;
    }

    void onValueChanged(bool value)
    {
        if (value)
        {
            Events.instance.Raise(new ChooseCharacterEvent
            {
                Character = character
            });
        }
        else
        {
            updateToggle();
        }
    }

    void onChooseCharacter(ChooseCharacterEvent e)
    {
        // An event with a null character keeps the previous selection but still refreshes the
        // toggle.
        if (e.Character != null)
        {
            selected = e.Character;
        }
        updateToggle();
    }

    void updateToggle()
    {
        bool shouldBeOn = false;
        if (selected != null && selected == character)
        {
            shouldBeOn = true;
        }
        // Setting isOn to true re-enters onValueChanged and raises a new ChooseCharacterEvent for
        // this character. Every box then stores the same selection, and this box finds its toggle
        // already on, so the chain stops.
        if (characterToggle.isOn != shouldBeOn)
        {
            characterToggle.isOn = shouldBeOn;
        }
    }
}
