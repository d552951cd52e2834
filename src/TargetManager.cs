using System.Collections.Generic;

/// <summary>
/// The targets the current attacker can shoot at, each with its hit chance.
/// </summary>
public static class TargetManager
{
    private static readonly Dictionary<Character, HitChance> targets = new Dictionary<Character, HitChance>();

    public static Dictionary<Character, HitChance> Targets
    {
        get { return targets; }
    }
}
