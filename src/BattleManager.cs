using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Runs the battle: who takes part, the turn order and whose turn it is. The battle loop itself
/// sets these; the rest of the game reads them through the static members.
/// </summary>
public class BattleManager : MonoBehaviour
{
    private static readonly List<Character> participants = new List<Character>();

    private static readonly List<Character> participantsQueue = new List<Character>();

    public static Character CurrentAttacker { get; private set; }

    public static bool InBattle { get; private set; }

    public static bool CanDefer { get; private set; }

    public static bool CanAcceptInput { get; private set; }

    /// <summary>
    /// Set by the player's input while it waits for a move.
    /// </summary>
    public static bool IsGettingPlayerInput { get; set; }

    public static AlertLevel AlertLevel { get; private set; }

    /// <summary>
    /// The asset describing the current alert level, or null when none matches.
    /// </summary>
    public static AlertLevelAsset AlertAsset
    {
        get { return AssetFinder.AllAlertLevels.FirstOrDefault(a => a.AlertLevel == AlertLevel); }
    }

    /// <summary>
    /// Everyone in the battle, in the order they joined.
    /// </summary>
    public static List<Character> Participants
    {
        get { return participants; }
    }

    /// <summary>
    /// Everyone in the battle, in turn order.
    /// </summary>
    public static List<Character> ParticipantsQueue
    {
        get { return participantsQueue; }
    }

    public static bool IsTurn(Character character)
    {
        return InBattle && character != null && CurrentAttacker == character;
    }

    /// <summary>
    /// True when the character taking its turn carries the team tag.
    /// </summary>
    public static bool IsAllyTurn(string tag = "Player")
    {
        return InBattle && CurrentAttacker != null && CurrentAttacker.CompareTag(tag);
    }

    /// <summary>
    /// True when the character taking its turn carries the team tag and takes orders from the
    /// player.
    /// </summary>
    public static bool IsPlayerControlledTurn(string tag = "Player")
    {
        return IsAllyTurn(tag) && CharacterUtils.IsPlayerControlled(CurrentAttacker);
    }

    public static bool IsInBattle(Character character)
    {
        return participants.Contains(character);
    }

    public void EnterStateCallback(int stateHash, float length)
    {
        throw new NotImplementedException("The battle: turns, the player's actions, the enemy AI and turrets, alert levels");
    }
}
