using System;

/// <summary>
/// Run-wide statistics kept in the base inventory.
/// </summary>
[Serializable]
public class PlayerStats
{
    /// <summary>
    /// Missions played so far; zero sends the player to the tutorial loadout.
    /// </summary>
    public int Missions;
}
