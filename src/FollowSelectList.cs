using System.Collections.Generic;
using GameEvents;
using UnityEngine;

/// <summary>
/// The menu's Team screen: when it opens it lists the team as follow rows (FollowSelectCharacterButton),
/// and hands the character a row picks (SelectFollowCharacterEvent) to the screen's parts, the follow
/// settings among them.
/// </summary>
public class FollowSelectList : MonoBehaviour
{
    [SerializeField] private CharacterGrid characters;

    void OnEnable()
    {
        Events.instance.AddListener<SelectFollowCharacterEvent>(onSelectFollowCharacter);
    }

    void OnDisable()
    {
        Events.instance.RemoveListener<SelectFollowCharacterEvent>(onSelectFollowCharacter);
    }

    /// <summary>
    /// Sent by MainMenu each time the screen opens.
    /// </summary>
    public void Startup()
    {
        characters.SetCharacters(GameState.Team ?? new List<Character>());
    }

    void onSelectFollowCharacter(SelectFollowCharacterEvent e)
    {
        gameObject.SendMessage("SetCharacter", e.Character);
    }
}
