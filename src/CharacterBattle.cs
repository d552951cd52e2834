using System;
using UnityEngine;

/// <summary>
/// The battle side of a character's object: whether the character takes part in the battle, and
/// the animation callbacks the battle waits on.
/// </summary>
public class CharacterBattle : MonoBehaviour
{
    private Character character;

    public bool IsInBattle
    {
        get { return character != null && character.IsInBattle; }
    }

    public void SetCharacter(Character details)
    {
        character = details;
    }

    public void EnterStateCallback(int stateHash, float length)
    {
        throw new NotImplementedException("The battle: turns, the player's actions, the enemy AI and turrets, alert levels");
    }
}
