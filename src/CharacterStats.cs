/*
 * Character statistics built on Stats. Moves left this turn are stored here rather than in the
 * base, and a single class with its class points is tracked. A class is adopted the first time
 * points are set while Class is None; later calls for another class are ignored and read back as
 * zero.
 */
#region using

using System.Collections.Generic;
using System;
using FullSerializer;
using UnityEngine;
using System.Linq; using System.Collections;

#endregion

[Serializable]
public class CharacterStats : Stats {
    /// <summary>
    /// Write-only: assigning an asset adds its stats to these and does not keep the asset.
    /// </summary>
    public CharacterAsset Asset {
        set {
            AddStats(value.Stats);
        }
    }

    public CharacterStats() {
        Moves = GameSettings.BaseActionsPerTurn;
    }

    /// <summary>
    /// Read and written here for the MovesLeft stat, and never passed to the base Stats.
    /// </summary>
    public int MovesLeft = 0;
    public List<CharacterClass> GetClasses() {
        return AssetFinder.AllCharacterClasses.Where(c => c.Class == Class).ToList();
    }
    public override string GetStatDisplayValue(PlayerStat.Type stat) {
        if(stat == PlayerStat.Type.MovesLeft) {
            return MovesLeft.ToString();
        }
        return base.GetStatDisplayValue(stat);
    }
    public override int GetStatValue(PlayerStat.Type stat) {
        if(stat == PlayerStat.Type.MovesLeft) {
            return MovesLeft;
        }
        return base.GetStatValue(stat);
    }

    public Character.ClassType Class;
    public int ClassPoints;

    public int GetStatValue(CharacterClass klass) {
        return GetStatValue(klass.Class);
    }

    /// <summary>
    /// For example, with Class Saboteur and 4 points, asking for Saboteur gives 4 and any other
    /// class gives 0.
    /// </summary>
    public int GetStatValue(Character.ClassType klass) {
        if(klass == Class) {
            return ClassPoints;
        }
        return 0;
    }

    public override void SetStatValue(PlayerStat.Type stat, int value) {
        if(stat == PlayerStat.Type.MovesLeft) {
            MovesLeft = value;
            return;
        }
        base.SetStatValue(stat, value);
    }

    public void SetStatValue(Character.ClassType klass) {
        SetStatValue(klass, 0);
    }

    //stat meta changers
    public void SetStatValue(Character.ClassType klass, int value) {
        // With Class None, the given class is adopted first; a different class given later is not
        // recorded.
        if(Class == Character.ClassType.None) {
            Class = klass;
        }
        if(Class == klass) {
            ClassPoints = value;
        }
    }

    public void AddStatValue(CharacterClass klass) {
        AddStatValue(klass, 0);
    }
    public void AddStatValue(CharacterClass klass, int value) {
        AddStatValue(klass.Class, value);
    }
    /// <summary>
    /// For a class other than Class this reads 0 and the set is ignored, so adding points to
    /// another class does nothing.
    /// </summary>
    public void AddStatValue(Character.ClassType klass, int value) {
        SetStatValue(klass, GetStatValue(klass) + value);
    }

    /// <summary>
    /// Class points merge by class: with Class None, an update for Saboteur with 2 points adopts
    /// Saboteur at 2.
    /// </summary>
    public void AddStats(CharacterStats update) {
        base.AddStats(update);
        SetStatValue(update.Class, GetStatValue(update.Class) + update.ClassPoints);
    }

    public override void OnDeserialized() {
        base.OnDeserialized();
        // A loaded move count below GameSettings.BaseActionsPerTurn is raised to that value.
        if(Moves < GameSettings.BaseActionsPerTurn) {
            Moves = GameSettings.BaseActionsPerTurn;//Fix for people that was having character with no moves.
        }
    }
}
