using UnityEngine;

/// <summary>
/// A character voice, loaded from Characters/Voices/. Saved characters keep only its ID.
/// </summary>
public class VoicePack : ScriptableObject
{
    public enum Phrase
    {
        None,
        AddToTeam,
        AmmoLow,
        CriticalHit,
        Death,
        Defend,
        EnemySighted,
        FiredOn,
        FriendlyFire,
        HealthLow,
        HitTarget,
        IsHit,
        Kill,
        Move,
        Overwatch,
        Reload,
        SeenLoot,
        Select,
        Throw,
        VictoryLap
    }

    public string ID;

    /// <summary>
    /// The body the voice belongs to; CharacterUtils.GetCharacterVoice picks by it.
    /// </summary>
    public CharacterBody.GenderType Gender;
}
