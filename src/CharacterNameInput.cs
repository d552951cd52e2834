using GameEvents;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The name field of the customize screen: shows the character's name, and on submit offers the
/// text typed into it as the new name (PreviewNameEvent), which CharacterCustomize keeps until
/// saved.
/// </summary>
public class CharacterNameInput : MonoBehaviour, ICharacter, ISubmitHandler
{
    [SerializeField] private TextMeshProUGUI text;

    private Character character;

    public void SetCharacter(Character details)
    {
        character = details;
        if (text)
        {
            text.text = character.Name;
        }
    }

    public void OnSubmit(BaseEventData eventData)
    {
        if (character != null && text)
        {
            Events.instance.Raise(new PreviewNameEvent { Character = character, Name = text.text });
        }
    }
}
