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

    /// <summary>
    /// The hit chance of the attacker standing on tilePos against the defender standing on
    /// defendPos; it is worked out when read.
    /// </summary>
    private static HitChance getHitChance(Character attacker, Vector3 tilePos, IEntity defender, Vector3 defendPos)
    {
        return new HitChance
        {
            Attacker = attacker,
            Defender = defender,
            AttackLocation = tilePos,
            DefendLocation = defendPos
        };
    }

    /// <summary>
    /// The best target the character could attack from the tile; null when there is none.
    /// </summary>
    public static HitChance FindBestTarget(Character character, Vector3 tilePos)
    {
        return FindTargets(character, tilePos).FirstOrDefault();
    }

    /// <summary>
    /// Hit chances against every target the character could attack from the position: living
    /// opponents in the battle, in line of sight and in range, with a chance above 0; best chance
    /// first.
    /// </summary>
    public static List<HitChance> FindTargets(Character character, Vector3 position)
    {
        return ArenaManager.GetEnemies(character.Tag)
            .Where(e => !e.Dead && e.IsInBattle && BoardManager.HasLineOfSight(position, e.Position))
            .Select(e => GetCachedHitChance(character, position, e, e.Position))
            .Where(h => !h.OutOfRange && h.ChanceToHit > 0)
            .OrderByDescending(h => h.ChanceToHit)
            .ToList();
    }

    /// <summary>
    /// Percent chance the character is safe on the tile, against the opponents' replies in
    /// lookahead when given: 100 less the best hit chance any living opponent in the battle has on
    /// the tile from where it stands (or from its reply's tile), counting the cover at the tile.
    /// </summary>
    public static int GetSafetyChance(Vector3 tilePos, Character character, Dictionary<IEntity, WalkOption> lookahead)
    {
        // A character already in cover has the cover at the tile counted by the hit chance itself.
        int coverModifier = 0;
        if (!character.InCover && character.CanUseCover)
        {
            coverModifier = CoverGrouping.New(character, tilePos, false).GetSingleCover().Modifier;
        }

        int worst = 0;
        foreach (Character opponent in ArenaManager.GetEnemies(character.Tag).Where(e => !e.Dead && e.IsInBattle).ToList())
        {
            Vector3 from = opponent.Position;
            WalkOption reply;
            if (lookahead != null && lookahead.TryGetValue(opponent, out reply) && reply != null)
            {
                from = reply.TilePos;
            }
            if (!BoardManager.HasLineOfSight(from, tilePos))
            {
                continue;
            }
            int chance = GetCachedHitChance(opponent, from, character, tilePos).ChanceToHit;
            if (chance > 0)
            {
                chance = Mathf.Clamp(chance + coverModifier, 0, 100);
            }
            worst = Mathf.Max(worst, chance);
        }
        return 100 - worst;
    }

    /// <summary>
    /// The score of a walk option; higher is better. Its hit chance (when in range) is weighed by
    /// the character's AIOffense, its safety (for a tile with a target) by AIDefense, and its distance to the target (or the
    /// nearest opponent) against the distance AIPositioning keeps (Aggressive closes in, Medium
    /// keeps half its range, Safe its whole range); AIPriority doubles one of the three, AIPriority2
    /// adds half again. An occupied tile scores lowest.
    /// </summary>
    public static float GetUtility(WalkOption option)
    {
        if (!option.IsValidTile)
        {
            return -10000f;
        }

        Character character = option.Character;
        CharacterAsset asset = character.Asset;
        Strategy offenseStrategy = asset != null ? asset.AIOffense : Strategy.None;
        Strategy defenseStrategy = asset != null ? asset.AIDefense : Strategy.None;
        Strategy positioningStrategy = asset != null ? asset.AIPositioning : Strategy.None;

        float offense = offenseStrategy == Strategy.Aggressive ? 1.5f : offenseStrategy == Strategy.Safe ? 0.5f : 1f;
        float defense = defenseStrategy == Strategy.Safe ? 1.5f : defenseStrategy == Strategy.Aggressive ? 0.5f : 1f;
        float positioning = 1f;
        if (asset != null)
        {
            offense *= priority(asset, StrategyType.Offense);
            defense *= priority(asset, StrategyType.Defense);
            positioning *= priority(asset, StrategyType.Positioning);
        }

        float distance;
        if (option.Target != null)
        {
            distance = option.PathDistance > 0 ? option.PathDistance : Vector3.Distance(option.TilePos, option.TargetPos);
        }
        else
        {
            List<Character> opponents = ArenaManager.GetEnemies(character.Tag).Where(e => !e.Dead && e.IsInBattle).ToList();
            distance = opponents.Count > 0 ? opponents.Min(e => Vector3.Distance(option.TilePos, e.Position)) : 0f;
        }
        float kept = positioningStrategy == Strategy.Safe ? character.Range :
            positioningStrategy == Strategy.Medium ? character.Range / 2f : 0f;

        // Safety is only worked out for a tile with a target (WalkOption), so it counts only there.
        float hit = option.IsInRange ? option.ChanceOfHit : 0f;
        float safety = option.Target != null ? option.ChanceOfSafety : 0f;
        return offense * hit + defense * safety - positioning * Mathf.Abs(distance - kept);
    }

    private static float priority(CharacterAsset asset, StrategyType type)
    {
        if (asset.AIPriority == type)
        {
            return 2f;
        }
        if (asset.AIPriority2 == type)
        {
            return 1.5f;
        }
        return 1f;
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
