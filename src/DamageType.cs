/*
 * Damage kinds such as Fire or Corrosive, with None as zero.
 */
using UnityEngine;

public enum DamageType
{
    None,
    Electric,
    Piercing,
    Fire,
    Explosive,
    Corrosive
}
