using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list of characters to pick from for an objective (the roster or the mercs for hire): one entry
/// per character, which receives the character (SetCharacter) and the objective (SetObjective).
/// </summary>
public class CharacterGrid : ItemGrid
{
    private Objective objective;

    public void SetObjective(Objective objective)
    {
        this.objective = objective;
    }

    public void SetCharacters(List<Character> characters)
    {
        clearGrid(false);

        foreach (Character character in characters)
        {
            GameObject entry = addToGrid();
            entry.SendMessage("SetCharacter", character, SendMessageOptions.DontRequireReceiver);
            if (objective != null)
            {
                entry.SendMessage("SetObjective", objective, SendMessageOptions.DontRequireReceiver);
            }
        }

        if (empty)
        {
            empty.SetActive(characters.Count == 0);
        }

        setScrollSize(characters.Count);
    }
}
