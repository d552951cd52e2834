/*
 * Static definition of a submarine type, plus the stats record that carries its sub-specific
 * values.
 */
using UnityEngine;

public class SubAsset : UnityEngine.ScriptableObject
{
    public string ID
    {
        get { return this.name; }
    }
    public string Name;
    public string Description;
    public GameObject Prefab;
    public Sprite IconLarge;
    public Sprite IconSmall;
    public int CostRent;
    public int UnlockLevel;
    /// <summary>
    /// Sub takes its health cap and starting fuel from here.
    /// </summary>
    public SubStats Stats;
    public Sub.SpecialAbility Special;
}


/// <summary>
/// Adds TeamSize, Fuel and Credits to the base stats. Get and set handle those three here and pass
/// every other stat type to the base Stats class.
/// </summary>
[System.Serializable]
public class SubStats : Stats
{
    public int TeamSize;
    public int Fuel;
    public int Credits;

    public override int GetStatValue(PlayerStat.Type stat)
    {
        switch (stat)
        {
            case PlayerStat.Type.TeamSize: return TeamSize;
            case PlayerStat.Type.Fuel: return Fuel;
            case PlayerStat.Type.Credits: return Credits;
            default: return base.GetStatValue(stat);
        }
    }
    public override void SetStatValue(PlayerStat.Type stat, int value)
    {
        switch (stat)
        {
            case PlayerStat.Type.TeamSize: TeamSize = value; break;
            case PlayerStat.Type.Fuel: Fuel = value; break;
            case PlayerStat.Type.Credits: Credits = value; break;
            default: base.SetStatValue(stat, value); break;
        }
    }
}
