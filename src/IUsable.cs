/*
 * A usable action or item with stats, a special, an AI decision and counters for turns, cooldown
 * and uses. It runs through a use cycle of CanUse, Use, Increment and Reset, and Extend takes in
 * another usable. MaxUses is the only settable member.
 */
using UnityEngine;

public interface IUsable
{
    int GetStatValue(PlayerStat.Type stat);

    string GetStatDisplayValue(PlayerStat.Type stat);

    UsableSpecial Special { get; }

    AI.AIDecision AIDecision { get; }

    void Extend(IUsable usable);

    string ID { get; }

    int TurnsLeft { get; }

    int CooldownLeft { get; }

    int Cooldown { get; }

    int UsesLeft { get; }

    int MaxUses { get; set; }

    bool Self { get; }

    bool All { get; }

    bool RequireLocation { get; }

    bool IsWeaponType { get; }

    bool CanUse();

    void Use();

    void Increment();

    void Reset();

    AudioClip SoundEffect { get; }
}
