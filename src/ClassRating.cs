/*
 * Shows a character's class points as one grid item per point. The count comes from the stats of
 * the character stored by SetCharacter, not from the class passed in.
 */
using UnityEngine;
using UnityEngine.UI;
using GameEvents;

public class ClassRating : ItemGrid
{
    Character character;

    public void SetCharacter(Character character)
    {
        this.character = character;
    }

    public void SetClass(CharacterClass klass)
    {
        SetClassType(klass.Class);
    }

    public void SetClassType(Character.ClassType type)
    {
        clearGrid(false);

        if (character != null && character.Stats.Class != Character.ClassType.None)
        {
            for (int i = 0; i < character.Stats.ClassPoints; i++)
            {
                addToGrid();
            }
        }
    }
}
