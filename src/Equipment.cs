/*
 * Wraps one EquipmentAsset and answers display, purchase, stat, equip and visual questions by
 * reading through to that asset. Only id and filename are written to the save; the asset is not.
 * After loading, OnDeserialized looks up an asset in AssetFinder.AllEquipment whose Unity object
 * name equals filename and attaches it. Every assignment to Asset goes through loadAsset, which
 * copies the asset's ID and name back into id and filename so the saved fields stay in step with
 * it. The Gender value is set separately and picks which sprite, avatar and portrait variants the
 * getters return.
 */
using FullSerializer;
using System.Linq;
using UnityEngine;

[System.Serializable]
[fsObject(Processor = typeof(SerializableProcessor))]
public class Equipment:IEquipment, IStats, IDisplay, IPurchaseable, ISerializable
{
    /// <summary>
    /// This is null until Asset is assigned or OnDeserialized finds a match, so members that read
    /// it fail before then.
    /// </summary>
    [System.NonSerialized]
    protected EquipmentAsset asset;
    [SerializeField]
    protected string id;

    [SerializeField]
    protected string filename;

    protected CharacterBody.GenderType gender;

    #region IPurchaseable
    public Color Color
    {
        get
        {
            return Color.white;
        }
    }
    public int Cost
    {
        get
        {
            // Cost is computed by StatCalculator on every read rather than stored.
            return StatCalculator.GetCost(this);
        }
    }
    public int Quantity
    {
        get
        {
            return 1;
        }
    }
    /// <summary>
    /// Only credits are compared with Cost; the team size arguments play no part for equipment.
    /// </summary>
    public bool CanBuy(int credits, int teamSize, int maxTeamSize)
    {
        return credits >= Cost;
    }

    public override string ToString()
    {
        return NameDisplay;
    }
    #endregion

    #region IDisplay
    public string NameDisplay { get { return Asset.Name; } }
    public string DescriptionDisplay { get { return Asset.Description; } }
    public string HelpDisplay
    {
        get
        {
            return "";
        }
    }
    public Sprite IconDisplay { get { return Asset.Icon; } }
    public Sprite IconLargeDisplay { get { return Asset.Icon; } }
    public Color ColorDisplay { get { return Color.white; } }
    #endregion

    public bool HasSpecial(UsableSpecial special)
    {
        return asset.Special == special;
    }

    #region IStats
    /// <summary>
    /// Writes are ignored because values come from the asset's Stats, which is also why the total
    /// and base getters below return the same result.
    /// </summary>
    public void SetStatValue(PlayerStat.Type stat, int value)
    {
    }

    public int GetTotalStatValue(PlayerStat.Type stat)
    {
        return GetStatValue(stat);
    }

    public int GetStatValue(PlayerStat.Type stat)
    {
        return asset.Stats.GetStatValue(stat);
    }

    public string GetStatDisplayValue(PlayerStat.Type stat)
    {
        return asset.Stats.GetStatDisplayValue(stat);
    }
    public string GetTotalStatDisplayValue(PlayerStat.Type stat)
    {
        return GetStatDisplayValue(stat);
    }
    #endregion

    #region ICharacterStats
    public StatusEffectStat[] GetAllEffects()
    {
        return Asset.Stats.StatusEffects;
    }
    public StatusEffectStat[] GetAttackEffects()
    {
        return asset.Stats.GetAttackEffects();
    }
    /// <summary>
    /// Returns a one-element array holding the asset's special, or an empty array when the special
    /// is None, so callers never get null.
    /// </summary>
    public UsableSpecial[] GetAllSpecials()
    {
        if (Special != UsableSpecial.None)
            return new UsableSpecial[] { Special };
        return new UsableSpecial[] { };
    }
    public int GetEffectDefense(CharacterStatus.Effect effect)
    {
        return asset.Stats.GetEffectDefense(effect);
    }
    #endregion

    #region IEquipment
    /// <summary>
    /// The first check that applies decides: a null character or an item already in the inventory
    /// fails; weapons are judged only by class; items with an ammo type only by matching the
    /// character's weapon ammo; everything else by the asset's gender rule. For example, a Heavy
    /// weapon passes only if character.WeaponClasses contains Heavy, while any non-Heavy weapon
    /// passes for anyone.
    /// </summary>
    public bool CanEquip(Character character)
    {
        if (character == null)
        {
            return false;
        }
        if (character.Inventory.Contains(this))
        {
            return false;
        }
        if (this is Weapon)
        {
            return Asset.Class == Weapon.ClassType.Heavy ?
                   character.WeaponClasses.Contains(asset.Class) :
                   Asset.Class != Weapon.ClassType.Heavy;
        }

        // enforce ammo class
        if (Type == EquipmentType.Item && AmmoType != AmmoType.None)
        {
            return AmmoType == character.Weapon.AmmoType;
        }

        return Asset.HasGender(character.Gender);
    }
    #endregion

    #region IEquipment
    public int Tier
    {
        get
        {
            return Asset.Tier;
        }
    }
    public AmmoType AmmoType
    {
        get
        {
            return Asset.AmmoType;
        }
    }

    /// <summary>
    /// The setter goes through the virtual loadAsset, so subclasses can extend what happens when an
    /// asset is attached.
    /// </summary>
    public EquipmentAsset Asset
    {
        get
        {
            return asset;
        }
        set
        {
            loadAsset(value);
        }
    }
    public CharacterBody.GenderType Gender
    {
        get
        {
            return gender;
        }
        set
        {
            gender = value;
        }
    }

    public string ID
    {
        get
        {
            return id;
        }
    }
    public EquipmentType Type
    {
        get
        {
            return Asset.Type;
        }
    }
    public int Health
    {
        get
        {
            return GetStatValue(PlayerStat.Type.Health);
        }
    }
    public string SpriteID
    {
        get
        {
            // Female uses the female ID when it is set, Android and Turret share the android ID
            // when it is set, and every other case, including an empty variant, falls back to the
            // male ID.
            if (Gender == CharacterBody.GenderType.Female && !string.IsNullOrEmpty(Asset.SpriteIDFemale))
            {
                return Asset.SpriteIDFemale;
            }
            else if (Gender == CharacterBody.GenderType.Android || Gender == CharacterBody.GenderType.Turret)
            {
                if (!string.IsNullOrEmpty(Asset.SpriteIDAndroid))
                {
                    return Asset.SpriteIDAndroid;
                }
            }
            return Asset.SpriteIDMale;
        }
    }
    public Sprite[] Avatar
    {
        get
        {
            // Same fallback as SpriteID, except that a variant counts as present when its array
            // has at least one element.
            if (Gender == CharacterBody.GenderType.Female && Asset.AvatarFemale.Length > 0)
            {
                return Asset.AvatarFemale;
            }
            else if (Gender == CharacterBody.GenderType.Android || Gender == CharacterBody.GenderType.Turret)
            {
                if (Asset.AvatarAndroid.Length > 0)
                {
                    return Asset.AvatarAndroid;
                }
            }
            return Asset.AvatarMale;
        }
    }
    /// <summary>
    /// Unlike the other visuals there is no fallback to male here: a female or android asset
    /// without a portrait yields null, as does any gender outside the four listed.
    /// </summary>
    public Sprite Portrait
    {
        get
        {
            if (Gender == CharacterBody.GenderType.Female)
            {
                return Asset.PortraitFemale;
            }
            else if (Gender == CharacterBody.GenderType.Male)
            {
                return Asset.PortraitMale;
            }
            else if (Gender == CharacterBody.GenderType.Android || Gender == CharacterBody.GenderType.Turret)
            {
                return Asset.PortraitAndroid;
            }
            return null;
        }
    }
    public Sprite[] Sprites
    {
        get
        {
            if (Gender == CharacterBody.GenderType.Female && Asset.SpritesFemale.Length > 0)
            {
                return Asset.SpritesFemale;
            }
            else if (Gender == CharacterBody.GenderType.Android || Gender == CharacterBody.GenderType.Turret)
            {
                if (Asset.SpritesAndroid.Length > 0)
                {
                    return Asset.SpritesAndroid;
                }
            }
            return Asset.SpritesMale;
        }
    }
    public GameObject Prefab
    {
        get
        {
            return Asset.Prefab;
        }
    }
    public float DropRate
    {
        get
        {
            return Asset.DropRate;
        }
    }
    public bool DropOnly
    {
        get
        {
            return Asset.DropOnly;
        }
    }

    public UsableSpecial Special
    {
        get
        {
            return Asset.Special;
        }
    }

    /// <summary>
    /// item must not be null, since its ID and object name are read straight away to fill the saved
    /// fields.
    /// </summary>
    protected virtual void loadAsset(EquipmentAsset item)
    {
        asset = item;
        id = asset.ID;
        filename = asset.name;
    }
    #endregion

    #region ISerializable
    public virtual void OnSerializing()
    {
    }
    public virtual void OnDeserialized()
    {
        findAndLoadAsset();
    }

    /// <summary>
    /// The first asset whose object name matches wins. If none matches, Asset stays null and a
    /// warning logs the saved filename and id.
    /// </summary>
    private void findAndLoadAsset()
    {
        // look for asset based on name
        var assets = AssetFinder.AllEquipment;
        for (int i = 0; i < assets.Length; i++)
        {
            if (assets[i].name == filename)
            {
                // Assigning through Asset rather than the field runs loadAsset, which refreshes id
                // from the asset that was found.
                Asset = assets[i];
                break;
            }
        }

        if (Asset == null)
        {
            Debug.LogWarningFormat("Unable to find asset {0}: {1}", filename, id);
        }
    }
    #endregion
}
