/*
 * A ScriptableObject holding the designer-set data for one piece of equipment: name, tier, drop
 * settings, per-gender sprite IDs and sprite sets, stats, and the prefabs, clips and animation
 * timing used when it is used. The static members scan AssetFinder.AllEquipment for the droppable
 * set. HasGender decides which body types can wear the equipment from which sprite IDs are filled
 * in.
 */
using System.Linq;
using UnityEngine;

public class EquipmentAsset : ScriptableObject, IDisplay
{
    /// <summary>
    /// Tier defaults to 1; an asset with a tier below 1 is left out of both droppable queries.
    /// </summary>
    public int Tier = 1;
    public string ID;
    public string Name;
    [TextArea(3, 10)]
    public string Description;

    // drops parameters
    public bool Default;
    public bool DropOnly;
    public float DropRate;

    public EquipmentType Type;

    public Sprite Icon;

    public string SpriteIDMale;
    public Sprite[] AvatarMale;
    public Sprite[] SpritesMale;
    public Sprite PortraitMale;

    public string SpriteIDFemale;
    public Sprite[] AvatarFemale;
    public Sprite[] SpritesFemale;
    public Sprite PortraitFemale;

    public string SpriteIDAndroid;
    public Sprite[] AvatarAndroid;
    public Sprite[] SpritesAndroid;
    public Sprite PortraitAndroid;

    /// <summary>
    /// Uses the same test as AllDroppable: tier at least 1, and either not drop-only or with a
    /// positive drop rate. For example, a tier 2 asset with DropOnly true and DropRate 0 is not
    /// counted, and a tier 0 asset is never counted.
    /// </summary>
    public static int AllDroppableCount
    {
        get
        {
            int count = 0;
            for (int i = 0; i < AssetFinder.AllEquipment.Length; i++)
            {
                var e = AssetFinder.AllEquipment[i];
                if (e.Tier >= 1)
                {
                    if (!e.DropOnly || e.DropRate > 0f)
                    {
                        ++count;
                    }
                }
            }
            return count;
        }
    }

    /// <summary>
    /// This is a deferred LINQ query, so it is re-run against the current AssetFinder.AllEquipment
    /// array each time it is enumerated.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<EquipmentAsset> AllDroppable
    {
        get
        {
            return AssetFinder.AllEquipment.Where(e => e.Tier >= 1 && (!e.DropOnly || e.DropRate > 0f));
        }
    }
    /// <summary>
    /// When no sprite ID is set at all, every gender passes. Otherwise only genders whose own
    /// sprite ID is set pass, and Turret uses the android ID. For example, if only SpriteIDFemale
    /// is set, Male gets false and Female gets true.
    /// </summary>
    public bool HasGender(CharacterBody.GenderType Gender)
    {
        if (string.IsNullOrEmpty(SpriteIDMale) &&
            string.IsNullOrEmpty(SpriteIDFemale) &&
            string.IsNullOrEmpty(SpriteIDAndroid))
        {
            // no gender restrictions
            return true;
        }
        if (Gender == CharacterBody.GenderType.Male && !string.IsNullOrEmpty(SpriteIDMale))
        {
            return true;
        }
        if (Gender == CharacterBody.GenderType.Female && !string.IsNullOrEmpty(SpriteIDFemale))
        {
            return true;
        }
        if (Gender == CharacterBody.GenderType.Android || Gender == CharacterBody.GenderType.Turret)
        {
            if (!string.IsNullOrEmpty(SpriteIDAndroid))
            {
                return true;
            }
        }
        return false;
    }

    #region IDisplay
    public string NameDisplay { get { return Name; } }
    public string DescriptionDisplay { get { return Description; } }
    public string HelpDisplay
    {
        get
        {
            return "";
        }
    }
    public Sprite IconDisplay { get { return Icon; } }
    public Sprite IconLargeDisplay { get { return Icon; } }
    public Color ColorDisplay { get { return Color.white; } }
    #endregion

    public bool HideHair;
    public bool Self;
    public bool RequireLocation;
    public UsableSpecial Special;
    public AI.AIDecision AIDecision;

    public GameObject Prefab;
    public Stats Stats;

    public AudioClip Clip;

    public AudioClip WarmClip;
    public AudioClip CoolClip;

    public Character.ClassType CharacterClass;
    public WeaponType WeaponType;
    public WeaponRangedType RangedType;
    public Weapon.ClassType Class;
    public AmmoType AmmoType;

    // animation parameters
    public float AnimSpeed;
    public float MuzzleDuration;
    public float EmissionDuration;
    public float DelayDuration;
    public float ShakeStrength;
    public bool ScalingDamage;

    // animation audio
    public AudioClip EmissionClip;
    public AudioClip ReloadClip;
    public AudioClip ExplosionClip;

    public GameObject ChargePrefab;
    public GameObject AmmoPrefab;
    public GameObject MaskPrefab;
    public GameObject ColliderPrefab;
    public GameObject SpawnPointPrefab;
    public GameObject ShellPrefab;

    // animations
    public AnimationClip WarmupAnimation;
    public AnimationClip FireAnimation;
    public AnimationClip WrapupAnimation;

    // weapon effects
    public GameObject MuzzlePrefab;
    public AudioClip SoundEffect;
}
