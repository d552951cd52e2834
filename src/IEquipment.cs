/*
 * Equipment contract that combines asset-backed data, visuals and loot settings; Asset and Gender
 * are settable while the rest are read-only, and CanEquip tests a given Character.
 */
using UnityEngine;

public interface IEquipment
{
    EquipmentAsset Asset { get; set; }

    CharacterBody.GenderType Gender { get; set; }

    int Tier { get; }

    string ID { get; }

    string SpriteID { get; }

    EquipmentType Type { get; }

    int Health { get; }

    Sprite[] Avatar { get; }

    Sprite Portrait { get; }

    Sprite[] Sprites { get; }

    GameObject Prefab { get; }

    bool CanEquip(Character character);

    float DropRate { get; }

    bool DropOnly { get; }

    UsableSpecial Special { get; }
}
