using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GameEvents
{
    /// <summary>
    /// An attack landing at TargetLocation. The handler that applies the damage records one
    /// DamageSummary per entity it hit in Summaries; the other handlers read the results from there.
    /// </summary>
    public class DamageEvent : GameEvent
    {
        public class DamageSummary
        {
            public AttackResult Result;
            public int Damage;
            public string Message;

            public bool IsHit => Result == AttackResult.Hit || Result == AttackResult.Critical;
        }

        public IEntity Attacker;
        public IEntity Target;
        public Vector3 AttackLocation;
        public Vector3 TargetLocation;
        public readonly Dictionary<IEntity, DamageSummary> Summaries = new Dictionary<IEntity, DamageSummary>();

        public DamageSummary GetDamageSummary(IEntity entity)
        {
            DamageSummary summary;
            return entity != null && Summaries.TryGetValue(entity, out summary) ? summary : null;
        }

        public bool IsDamaged(IEntity entity)
        {
            return entity != null && Summaries.ContainsKey(entity);
        }

        public bool IsKill()
        {
            return Summaries.Keys.Any(e => e.Dead);
        }

        public bool IsCritical()
        {
            return Summaries.Values.Any(s => s.Result == AttackResult.Critical);
        }

        public bool IsHit()
        {
            return Summaries.Values.Any(s => s.IsHit);
        }

        /// <summary>
        /// Rolls an area attack against its percent chance to hit.
        /// </summary>
        public static bool IsAreaHit(HitChance hitChance)
        {
            return Random.Range(0, 100) < hitChance.ChanceToHit;
        }
    }
}
