/*
 * Reward categories for an encounter, with None as the zero default.
 */
using UnityEngine;

public enum EncounterRewardType
{
    None,
    Money,
    Fuel,
    Armor,
    Weapon,
    Hostage,
    Companion,
    Equipment,
    Medical
}
