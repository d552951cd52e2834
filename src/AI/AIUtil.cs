using System;
using System.Collections.Generic;
using System.Linq;
using AI;
using Pathfinding;
using UnityEngine;

/// <summary>
/// Scoring helpers for the computer opponent and turrets. Hit chances from a tile are cached until
/// BustHitChanceCaches.
/// </summary>
public static class AIUtil
{
    private const string battleIssue = "The battle: turns, the player's actions, the enemy AI and turrets, alert levels";

    private static readonly Dictionary<HitChanceKey, HitChance> hitChanceCache = new Dictionary<HitChanceKey, HitChance>();

    private struct HitChanceKey : IEquatable<HitChanceKey>
    {
        public Character Attacker;
        public Vector3 AttackLocation;
        public IEntity Defender;
        public Vector3 DefendLocation;

        public bool Equals(HitChanceKey other)
        {
            return Attacker == other.Attacker && AttackLocation == other.AttackLocation && Defender == other.Defender && DefendLocation == other.DefendLocation;
        }

        public override bool Equals(object obj)
        {
            return obj is HitChanceKey && Equals((HitChanceKey)obj);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Attacker, AttackLocation, Defender, DefendLocation);
        }
    }

    /// <summary>
    /// True when a living battle participant stands on the tile, the asking character included.
    /// </summary>
    public static bool IsOccupied(Vector3 tilePos)
    {
        return BattleManager.Participants.Any(c => !c.Dead && c.Position == tilePos);
    }

    /// <summary>
    /// The attacker's hit chance from tilePos against the defender at defendPos, computed once per
    /// combination until the caches are cleared.
    /// </summary>
    public static HitChance GetCachedHitChance(Character attacker, Vector3 tilePos, IEntity defender, Vector3 defendPos)
    {
        HitChanceKey key = new HitChanceKey
        {
            Attacker = attacker,
            AttackLocation = tilePos,
            Defender = defender,
            DefendLocation = defendPos
        };
        HitChance hit;
        if (!hitChanceCache.TryGetValue(key, out hit))
        {
            hit = getHitChance(attacker, tilePos, defender, defendPos);
            hitChanceCache.Add(key, hit);
        }
        return hit;
    }

    public static void BustHitChanceCaches()
    {
        hitChanceCache.Clear();
    }

    private static HitChance getHitChance(Character attacker, Vector3 tilePos, IEntity defender, Vector3 defendPos)
    {
        throw new NotImplementedException(battleIssue);
    }

    /// <summary>
    /// The best target the character could attack from the tile; null when there is none.
    /// </summary>
    public static HitChance FindBestTarget(Character character, Vector3 tilePos)
    {
        throw new NotImplementedException(battleIssue);
    }

    /// <summary>
    /// Hit chances against every target the character could attack from the position.
    /// </summary>
    public static List<HitChance> FindTargets(Character character, Vector3 position)
    {
        throw new NotImplementedException(battleIssue);
    }

    /// <summary>
    /// Percent chance the character is safe on the tile, against the opponents' replies in
    /// lookahead when given.
    /// </summary>
    public static int GetSafetyChance(Vector3 tilePos, Character character, Dictionary<IEntity, WalkOption> lookahead)
    {
        throw new NotImplementedException(battleIssue);
    }

    /// <summary>
    /// The score of a walk option; higher is better.
    /// </summary>
    public static float GetUtility(WalkOption option)
    {
        throw new NotImplementedException(battleIssue);
    }

    /// <summary>
    /// Requests a path and reports its length in steps (path points minus one). A failed path
    /// reports nothing, so callers waiting on the callback ask again.
    /// </summary>
    public static void GetPathDistance(Vector3 from, Vector3 to, Action<int> onDistance)
    {
        AstarPath.StartPath(ABPath.Construct(from, to, p =>
        {
            if (!p.error)
            {
                onDistance(p.vectorPath.Count - 1);
            }
        }));
    }
}
