/// <summary>
/// Stat contract for characters and gear, covering base values, totals including inherited
/// modifiers, effects and specials.
/// </summary>
public interface IStats
{
    /// <summary>
    /// Checks if this object has a certain special
    /// </summary>
    bool HasSpecial(UsableSpecial special);

    /// <summary>
    /// Gets stat value
    /// </summary>
    int GetStatValue(PlayerStat.Type stat);

    /// <summary>
    /// Gets all stat values
    /// </summary>
    int GetTotalStatValue(PlayerStat.Type stat);

    /// <summary>
    /// Gets the stat value read-outs that should be shown in the views
    /// </summary>
    string GetStatDisplayValue(PlayerStat.Type stat);

    /// <summary>
    /// Returns the final display value of the stat. Used for inherited
    /// modifiers
    /// </summary>
    string GetTotalStatDisplayValue(PlayerStat.Type stat);

    /// <summary>
    /// Sets a stat value
    /// </summary>
    void SetStatValue(PlayerStat.Type stat, int value);

    /// <summary>
    /// Gets all Effects
    /// </summary>
    StatusEffectStat[] GetAllEffects();

    /// <summary>
    /// Gets all Effects
    /// </summary>
    StatusEffectStat[] GetAttackEffects();

    /// <summary>
    /// Gets the Specials (from both covers and weapons)
    /// </summary>
    UsableSpecial[] GetAllSpecials();

    /// <summary>
    /// Gets the effect defense based on a particular 'Effect'
    /// </summary>
    int GetEffectDefense(CharacterStatus.Effect effect);
}
