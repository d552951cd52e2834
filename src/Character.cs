/*
 * Represents one game character and turns its base stats, equipped body parts, learned skills,
 * active usable items and status effects into the values used in battle. Most stat reads go
 * through GetTotalStatValue, which starts from the stored base value in Stats and adds what parts,
 * items in use and qualifying skills contribute. Several derived stats are delegated to
 * StatCalculator, and often-read totals are memoized in statCache until clearCache runs after
 * equipment, item or turn changes. Turns flow through IncrementTurn, applyItem when skills, items
 * or statuses are used, and EndTurn, which ticks durations and drops expired entries. Asset data
 * is loaded through the Asset setter, or after deserialization by matching the stored id, and
 * state changes are announced through Events.instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Dialog;
using GameEvents;
using UnityEngine;

/// <summary>
/// Fields marked NonSerialized or fsIgnore below are not stored with the character; OnDeserialized
/// at the end of the class reloads asset-derived data and recreates the collections that need it.
/// </summary>
[FullSerializer.fsObjectAttribute(
    Processor = typeof(SerializableProcessor)
)]
[Serializable]
public class Character : IEntity, IDamageable, IStats, IEntityStats, IPurchaseable, IDisplay, ISerializable
{
    /// <summary>
    /// Set from the character asset in New and in loadAssetData; in New an asset value of None
    /// leaves whatever FactionAssoc already holds.
    /// </summary>
    public enum Faction
    {
        None,
        Raiders,
        AIAndroids,
        FeralAndroids,
        Cultists,
        Pirates,
        Turrets
    }

    /// <summary>
    /// Matched against CharacterAsset.ID in OnDeserialized to find the asset again; overwritten by
    /// loadAssetData and by GenerateNewID.
    /// </summary>
    [SerializeField] private string id;

    /// <summary>
    /// loadAssetData copies the asset name only while this is still null, so a name set before the
    /// asset is loaded is kept.
    /// </summary>
    [SerializeField] private string name;

    [SerializeField] private string subTitle;

    [SerializeField] private string avatarId;

    /// <summary>
    /// Level and experience record; the constructor creates one at the requested level, and the
    /// level-up members at the end of the class read it.
    /// </summary>
    [SerializeField] public GameStats GameStats;

    [SerializeField] public Faction FactionAssoc;

    /// <summary>
    /// Holds the equipped parts, gender and voice; Gender and Voice simply forward to it, and every
    /// equipment query in this class walks its Parts.
    /// </summary>
    [SerializeField] private CharacterBody body;

    /// <summary>
    /// Because this is a set, one Skill instance is held at most once; assignSkills also skips an
    /// asset that is already represented, so two instances of the same asset are not added.
    /// </summary>
    [SerializeField] private HashSet<Skill> skills;

    [SerializeField] public bool IsMerc = false;

    [SerializeField] public bool IsLocked = false;

    /// <summary>
    /// Lazily filled by SquaresPerAction and reset to null by clearCache, so it is recomputed after
    /// any change that clears the cache.
    /// </summary>
    private int? _squaresPerAction;

    /// <summary>
    /// Keyed by the integer value of PlayerStat.Type; holds totals until clearCache empties it.
    /// </summary>
    private Dictionary<int, int> statCache;

    /// <summary>
    /// Scratch list reused by GetTotalStatValue(stat, type) and cleared at the start of each call,
    /// so its contents mean something only during that call.
    /// </summary>
    private List<IStats> stats;

    /// <summary>
    /// Reused by PassiveEffects on every read, so a list returned earlier is emptied and refilled
    /// the next time the property is read.
    /// </summary>
    private List<IStats> passives;

    /// <summary>
    /// Reused by Usables in the same way as passives: each read clears and refills this one list.
    /// </summary>
    private List<IUsable> usableItems;

    private bool isSelectingArea;

    /// <summary>
    /// None means no explicit choice; WeaponType then reports the type of the first Weapon among
    /// the body parts.
    /// </summary>
    private EquipmentType weaponType;

    /// <summary>
    /// Resolved weapon cached by the Weapon getter; clearCache nulls it so the next read searches
    /// the parts again.
    /// </summary>
    private IWeapon _weapon;

    /// <summary>
    /// Bosses give twice the asset's XP, e.g. an asset XP of 50 yields 100; without an asset
    /// nothing is earned.
    /// </summary>
    public int XpEarned => asset != null ? (IsBoss ? asset.XP*2 : asset.XP) : 0;

    /// <summary>
    /// The boost applies whenever any passive source or item in use carries the XPBoost special;
    /// otherwise the multiplier is 1.
    /// </summary>
    public float XpMultiplier =>  !HasSpecial(UsableSpecial.XPBoost) ? 1f : GameSettings.XPBoostMultiplier;

    /// <summary>
    /// Stats.GetStatValue(ClassType) reads a per-class level; assignSkills and the Wildcat range
    /// bonus compare that level against thresholds.
    /// </summary>
    public enum ClassType
    {
        None = 0,
        Deadeye = 1,
        Assault = 2,
        Wildcat = 3,
        Saboteur = 4,
        Warden = 5,
        Wrecker = 6,
        Soldier = 7,
        Scourge = 8,
        ScourgeSniper = 9,
        Sanguin = 10,
        Hazard = 11,
        Annihilator = 12,
        AnnihilatorHealer = 13,
        Butcher = 14,
        ButcherSniper = 15,
        ButcherJunkie = 16,
        Swashbuckler = 17,
        AnnihilatorMech = 18,
        AnnihilatorStealth = 19,
        HazardBomber = 20,
        HazardSniper = 21,
        AnnihilatorCyborg = 22
    }

    /// <summary>
    /// Order matters here: the Asset setter needs the body created by the constructor, and the
    /// voice fallback reads Gender, so gender must be settled first. Gender precedence is asset,
    /// then the gender argument, then a random choice; name and voice fall back to a random name
    /// and a gender-based voice when the asset leaves them empty.
    /// </summary>
    public static Character New(CharacterAsset asset, CharacterBody.GenderType gender = CharacterBody.GenderType.None,
        int level = 0)
    {
        // The object initializer runs after the constructor, so body already exists when the Asset
        // setter calls loadAssetData.
        var c = new Character(level) {Asset = asset};

        // loadAssetData may already have copied the asset name; this branch replaces it with a
        // generated name only when the asset has none.
        if (string.IsNullOrEmpty(asset.Name))
        {
            c.Name = RandomGenerator.GetCharacterName();
        }
        else
        {
            c.Name = asset.Name;
        }

        if (asset.Gender != CharacterBody.GenderType.None)
        {
            c.Gender = asset.Gender;
        }
        else if (gender != CharacterBody.GenderType.None)
        {
            c.Gender = gender;
        }
        else
        {
            c.Gender = CharacterUtils.GetRandomGender();
        }

        if (asset.Faction != Faction.None)
        {
            c.FactionAssoc = asset.Faction;
        }

        if (asset.Voice != null)
        {
            c.Voice = asset.Voice;
        }
        else
        {
            c.Voice = CharacterUtils.GetCharacterVoice(c.Gender);
        }

        return c;
    }

    /// <summary>
    /// Temporary label that State returns ahead of every computed state; written through the State
    /// setter and cleared in EndTurn.
    /// </summary>
    string tempState = "";

    /// <summary>
    /// Builds empty skill, item and status collections plus a fresh progression record and body, so
    /// a new character can be queried before any asset is loaded.
    /// </summary>
    public Character(int level = 0)
    {
        itemsInUse = new List<IUsable>();
        currenStatusEffects = new List<IUsable>();
        skills = new HashSet<Skill>();

        if (GameStats == null)
            GameStats = new GameStats
            {
                Level = level
            };

        if (body == null)
        {
            body = new CharacterBody();
        }
    }

    /// <summary>
    /// Copies identity, appearance and faction from the asset. Stats are created from the asset
    /// only when none exist yet and the asset defines some, so stats already present (for example
    /// after deserialization) are kept; faction, by contrast, is always overwritten.
    /// </summary>
    private void loadAssetData(CharacterAsset characterAsset)
    {
        asset = characterAsset;
        id = asset.ID;
        body.LoadAssetData(asset);
        if (name == null)
        {
            name = asset.Name;
        }
            

        if (Stats == null && asset.Stats != null)
            Stats = new CharacterStats {Asset = asset};

        if (itemsInUse == null)
            itemsInUse = new List<IUsable>();

        if (currenStatusEffects == null)
            currenStatusEffects = new List<IUsable>();

        FactionAssoc = asset.Faction;
    }

    /// <summary>
    /// Resets per-battle state. Caches are cleared before Moves is read so the move budget reflects
    /// current equipment; ammo capacity is taken from the Ammo total and then Reload fills the
    /// magazine; health is restored to HealthMax; newly unlocked skills are added before every
    /// usable skill and usable body part is reset, so new skills get the same reset.
    /// </summary>
    public void Initialize()
    {
        if (itemsInUse == null)
            itemsInUse = new List<IUsable>();

        if (currenStatusEffects == null)
            currenStatusEffects = new List<IUsable>();

        // Statuses and active items are dropped before any total is read, so the values below
        // depend only on base stats, equipment and skills.
        currenStatusEffects.Clear();
        itemsInUse.Clear();
        clearCache();

        // SetStatValue clamps MovesLeft to the Moves total, so this fills the full action budget.
        SetStatValue(PlayerStat.Type.MovesLeft, Moves);

        if (Weapon != null)
        {
            // The total Ammo stat becomes the magazine size; Reload then copies it into AmmoLeft.
            Weapon.AmmoCount = GetTotalStatValue(PlayerStat.Type.Ammo);
            Reload();
        }
        else
        {
            Debug.LogErrorFormat("{0} has no weapon", Name);
        }

        ResetHealth();
        // Adds any skills unlocked by the current stat or class levels and refreshes cooldown
        // reduction for all skills.
        assignSkills();
        ReallyDead = false;
        hasRevived = false;
        IsHealthAlerted = false;
        IsAmmoAlerted = false;

        // Usables only yields usable skills; usable body parts are handled by the next loop.
        foreach (IUsable usable in Usables)
        {
            initializeUsableItem(usable);
        }

        foreach (IUsable body in Body.Where(p => p is IUsable).Cast<IUsable>())
        {
            initializeUsableItem(body);
        }
    }

    public void GenerateNewID()
    {
        id = Guid.NewGuid().ToString();
    }

    /// <summary>
    /// Reset runs first, then the character's total Uses stat is added to MaxUses. For a weapon
    /// with both Attack and Area above zero, its Attack is replaced by the sum of Attack from
    /// skills carrying AreaDamageBonus, e.g. two such skills with 2 and 3 give Attack 5.
    /// </summary>
    private void initializeUsableItem(IUsable item)
    {
        item.Reset();
        item.MaxUses += GetTotalStatValue(PlayerStat.Type.Uses);

        if (item is IWeapon && item.GetStatValue(PlayerStat.Type.Attack) > 0 &&
            item.GetStatValue(PlayerStat.Type.Area) > 0)
        {
            ((IWeapon) item).Attack = skills.Where(s => s.HasSpecial(UsableSpecial.AreaDamageBonus))
                .Sum(s => s.GetStatValue(PlayerStat.Type.Attack));
        }
    }

    [SerializeField]
    public CharacterStats Stats { get; private set; }

    /// <summary>
    /// Computed once by StatCalculator and reused until clearCache resets the backing field.
    /// </summary>
    public int SquaresPerAction
    {
        get
        {
            if (!_squaresPerAction.HasValue)
                _squaresPerAction = StatCalculator.GetSquaresPerAction(this);

            return _squaresPerAction.Value;
        }
    }

    /// <summary>
    /// Any change that can alter totals or the active weapon needs this call afterwards; otherwise
    /// memoized values and the cached weapon stay stale.
    /// </summary>
    public void clearCache()
    {
        if (statCache != null)
            statCache.Clear();

        _squaresPerAction = null;
        _weapon = null;
    }

    /// <summary>
    /// The first read of a stat computes its full total and stores it; later reads return the
    /// stored number until clearCache, e.g. Armor is computed once per cache lifetime even if read
    /// every frame. Health and MovesLeft are not read through here because they change within a
    /// turn.
    /// </summary>
    private int getCachedStatValue(PlayerStat.Type stat)
    {
        if (statCache == null)
            statCache = new Dictionary<int, int>();

        var key = (int) stat;
        if (!statCache.ContainsKey(key))
            statCache.Add(key, GetTotalStatValue(stat));

        return statCache[key];
    }

    /// <summary>
    /// Only CharacterStatus entries are compared; other usables in the list never match.
    /// </summary>
    public bool HasStatusEffect(CharacterStatus.Effect effect)
    {
        if (currenStatusEffects == null)
            currenStatusEffects = new List<IUsable>();

        for (var i = 0; i < currenStatusEffects.Count; i++)
        {
            if (currenStatusEffects[i] is CharacterStatus &&
                ((CharacterStatus) currenStatusEffects[i]).StatusEffect == effect)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Checks passive sources (non-usable parts, non-usable skills and items in use through their
    /// HasSpecial) and then each item in use by its Special field; the first match returns true.
    /// </summary>
    public bool HasSpecial(UsableSpecial special)
    {
        foreach (var stat in PassiveEffects)
        {
            if (stat.HasSpecial(special))
                return true;
        }

        if (itemsInUse == null)
            itemsInUse = new List<IUsable>();

        foreach (var i in itemsInUse)
        {
            if (i.Special == special)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Passive effects are searched before items in use, so when both carry the special the passive
    /// source is returned; null when neither does.
    /// </summary>
    public IStats GetSpecial(UsableSpecial special)
    {
        if (PassiveEffects.Any(s => s.HasSpecial(special)))
        {
            return PassiveEffects.FirstOrDefault(s => s.HasSpecial(special));
        }

        if (itemsInUse.Any(i => i.Special == special))
        {
            return itemsInUse.Where(i => i.Special == special).Cast<IStats>().FirstOrDefault();
        }

        return null;
    }

    /// <summary>
    /// The base-stat accessors here create an empty CharacterStats on demand, so base reads never
    /// run against a null Stats.
    /// </summary>
    public string GetStatDisplayValue(PlayerStat.Type stat)
    {
        if (Stats == null)
            Stats = new CharacterStats();

        return Stats.GetStatDisplayValue(stat);
    }

    public int GetStatValue(PlayerStat.Type stat)
    {
        if (Stats == null)
            Stats = new CharacterStats();

        return Stats.GetStatValue(stat);
    }

    public int GetStatValue(ClassType klass)
    {
        if (Stats == null)
            Stats = new CharacterStats();

        return Stats.GetStatValue(klass);
    }

    /// <summary>
    /// Collects specials from skills, items in use and non-usable body parts, skipping None; the
    /// same special from several sources appears several times.
    /// </summary>
    public UsableSpecial[] GetAllSpecials()
    {
        return skills.Where(i => i.Special != UsableSpecial.None).Select(i => i.Special)
            .Concat(itemsInUse.Where(i => i.Special != UsableSpecial.None).Select(i => i.Special))
            .Concat(body.Parts.Where(i => i.Special != UsableSpecial.None && !(i is IUsable)).Select(i => i.Special))
            .ToArray();
    }

    /// <summary>
    /// Only the listed stats are written; any other stat passed here is ignored. Health is capped
    /// at HealthMax, MovesLeft at the Moves total, and the five attributes at 0 to 5, e.g. Health
    /// 120 with a maximum of 100 stores 100 and Grit 7 stores 5.
    /// </summary>
    public void SetStatValue(PlayerStat.Type stat, int value)
    {
        if (Stats == null)
            Stats = new CharacterStats();

        switch (stat)
        {
            case PlayerStat.Type.Health:
                Stats.SetStatValue(stat, Mathf.Clamp(value, 0, HealthMax));
                break;
            case PlayerStat.Type.MovesLeft:
                Stats.SetStatValue(stat, Mathf.Clamp(value, 0, GetTotalStatValue(PlayerStat.Type.Moves)));
                break;
            case PlayerStat.Type.Constitution:
                Stats.SetStatValue(stat, Mathf.Clamp(value, 0, 5));
                break;
            case PlayerStat.Type.Awareness:
                Stats.SetStatValue(stat, Mathf.Clamp(value, 0, 5));
                break;
            case PlayerStat.Type.Reaction:
                Stats.SetStatValue(stat, Mathf.Clamp(value, 0, 5));
                break;
            case PlayerStat.Type.Speed:
                Stats.SetStatValue(stat, Mathf.Clamp(value, 0, 5));
                break;
            case PlayerStat.Type.Grit:
                Stats.SetStatValue(stat, Mathf.Clamp(value, 0, 5));
                break;
        }
    }

    /// <summary>
    /// Writes straight to Stats, so any stat can change, but the new base value is computed from
    /// the total rather than the base. Example: base Attack 3 plus 2 from a weapon, adding 1 stores
    /// 6 as the base. Only Health is clamped, to 0 through HealthMax.
    /// </summary>
    public void AddStatValue(PlayerStat.Type stat, int value)
    {
        if (stat == PlayerStat.Type.Health)
        {
            Stats.SetStatValue(stat, Mathf.Clamp(GetTotalStatValue(stat) + value, 0, HealthMax));
        }
        else
        {
            Stats.SetStatValue(stat, GetTotalStatValue(stat) + value);
        }
    }

    public string GetTotalStatDisplayValue(PlayerStat.Type stat)
    {
        return GetTotalStatValue(stat).ToString();
    }

    /// <summary>
    /// Delegates using the equipment's category, which decides which opposite category is left out
    /// of the sum.
    /// </summary>
    public int GetTotalStatValue(PlayerStat.Type stat, IEquipment weapon)
    {
        return GetTotalStatValue(stat, weapon.Type);
    }

    /// <summary>
    /// Sums the base value with body parts, items in use and qualifying skills. When asking on
    /// behalf of a Usable, Weapon-type parts are skipped, and for a Weapon, Usable-type parts are
    /// skipped, so one category's stats do not feed the other's totals.
    /// </summary>
    public int GetTotalStatValue(PlayerStat.Type stat, EquipmentType type)
    {
        var otherType = EquipmentType.None;
        if (type == EquipmentType.Usable)
        {
            otherType = EquipmentType.Weapon;
        }
        else if (type == EquipmentType.Weapon)
        {
            otherType = EquipmentType.Usable;
        }

        if (itemsInUse == null)
            itemsInUse = new List<IUsable>();

        var value = GetStatValue(stat);

        if (stats == null)
        {
            stats = new List<IStats>();
        }
        else
        {
            stats.Clear();
        }

        for (int i = 0; i < body.Parts.Count; i++)
        {
            if (body.Parts[i] is IStats && body.Parts[i].Type != otherType)
            {
                stats.Add(body.Parts[i] as IStats);
            }
        }

        for (int i = 0; i < itemsInUse.Count; i++)
        {
            if (itemsInUse[i] is IStats)
            {
                stats.Add(itemsInUse[i] as IStats);
            }
        }

        // Sentry and ItchyTrigger skills count only during this character's own turn while their
        // flag is set; AreaDamageBonus skills count when the current weapon is Usable-type;
        // passive skills with no special always count.
        foreach (Skill skill in skills)
        {
            if (isSentry && BattleManager.IsTurn(this) && skill.HasSpecial(UsableSpecial.Sentry))
            {
                stats.Add(skill);
            }

            if (isItchyTrigger && BattleManager.IsTurn(this) && skill.HasSpecial(UsableSpecial.ItchyTrigger))
            {
                stats.Add(skill);
            }

            if (Weapon.EquipmentType == EquipmentType.Usable && skill.HasSpecial(UsableSpecial.AreaDamageBonus))
            {
                stats.Add(skill);
            }

            if (skill.Asset != null && !skill.Asset.Active && skill.Asset.Special == UsableSpecial.None)
            {
                stats.Add(skill);
            }
        }

        // With an SMG, positive Attack and Critical from skills and from non-weapon equipment are
        // spread across the weapon's shots: a +5 Attack skill with 3 shots adds RoundToInt(5 / 3)
        // = 2. All other sources and stats are added whole.
        foreach (var statSource in stats)
        {
            if (Weapon.Class == global::Weapon.ClassType.SMG)
            {
                if (statSource is Skill || (statSource is Equipment && !(statSource is Weapon)))
                {
                    if (stat == PlayerStat.Type.Attack || stat == PlayerStat.Type.Critical)
                    {
                        if (statSource.GetStatValue(stat) > 0)
                        {
                            value += Mathf.RoundToInt(statSource.GetStatValue(stat) / (Weapon.Shots * 1f));
                            continue;
                        }
                    }
                }
            }
            
            value += statSource.GetStatValue(stat);
        }

        return value;
    }
    
    /// <summary>
    /// Scales sight range down to 70 percent unless the character is player-controlled or the alert
    /// level is High, e.g. a range of 10 becomes 7.
    /// </summary>
    public float visibilityModifier {
        get
        {
            if (IsPlayerCharacter || AlertLevelManager.currentLevel == AlertLevel.High)
                return 1f;
            return 0.7f;
        }
    }

    /// <summary>
    /// Main stat query. Without a weapon only the base value is returned; otherwise several stats
    /// get special handling, and the rest fall through to the summed total using the weapon's
    /// equipment category.
    /// </summary>
    public int GetTotalStatValue(PlayerStat.Type stat)
    {
        if (Weapon == null)
        {
            return GetStatValue(stat);
        }

        // Initiative is a fixed rank rather than a sum: the follow leader gets 3, other player
        // characters 2, turrets 0 and everyone else 1.
        if (stat == PlayerStat.Type.Initiative)
        {
            if (this == GameState.FollowLeader)
            {
                return 3;
            }
            else if (IsPlayer)
            {
                return 2;
            }
            else if (IsTurret)
            {
                return 0;
            }

            return 1;
        }

        if (stat == PlayerStat.Type.CoverEffectiveness)
        {
            return StatCalculator.GetCoverEffectiveness(this);
        }

        if (stat == PlayerStat.Type.VisibleRange)
        {
            return Mathf.RoundToInt(visibilityModifier * StatCalculator.GetVisibleRange(this));
        }

        if (stat == PlayerStat.Type.Dodge)
        {
            return StatCalculator.GetDodgeChance(this);
        }

        if (stat == PlayerStat.Type.OverwatchPenalty)
        {
            return StatCalculator.GetOverwatchPenalty(this);
        }

        if (stat == PlayerStat.Type.HealthMax)
        {
            return StatCalculator.GetHealthMax(this);
        }

        // Weapon damage estimate: total Attack for the weapon's category times the per-shot
        // multiplier StatCalculator gives for the equipped Weapon.
        if (stat == PlayerStat.Type.MaxDamage)
        {
            return GetTotalStatValue(PlayerStat.Type.Attack, Weapon.EquipmentType) *
                   StatCalculator.GetShotDamageMultiplier(GetEquipment(EquipmentType.Weapon) as Weapon, this);
        }

        // Automatic weapons fire a single shot outside the character's own turn, except in the
        // demo scene; after moving they lose one shot but keep at least one, e.g. 4 shots become 3
        // and 1 stays 1.
        if (stat == PlayerStat.Type.Shots && Weapon.Special == UsableSpecial.Automatic)
        {
            if (!GameManager.IsDemoScene && !BattleManager.IsTurn(this))
            {
                return 1;
            }

            if (movementsOnTurn > 0)
            {
                return Mathf.Max(GetTotalStatValue(stat, Weapon.EquipmentType) - 1, 1);
            }

            return GetTotalStatValue(stat, Weapon.EquipmentType);
        }

        // Only the stored remaining count is returned, so equipment Moves bonuses do not inflate
        // it.
        if (stat == PlayerStat.Type.MovesLeft)
        {
            return GetStatValue(stat);
        }

        if (stat == PlayerStat.Type.Moves)
        {
            // The total is clamped between the base and maximum actions per turn from
            // GameSettings.
            return Mathf.Clamp(GetTotalStatValue(stat, Weapon.EquipmentType), GameSettings.BaseActionsPerTurn, GameSettings.MaxActionsPerTurn);
        }

        if (stat == PlayerStat.Type.Movement)
        {
            return SquaresPerAction;
        }

        // Wildcats using a weapon class their class supports gain range by class level: level 4 or
        // more adds 2, levels 2 and 3 add 1, e.g. range 8 at level 3 becomes 9.
        if (stat == PlayerStat.Type.Range && Stats.Class == ClassType.Wildcat &&
            ClassAsset.Weapons.Contains(Weapon.Class))
        {
            var bonus = 0;
            if (Stats.GetStatValue(Stats.Class) >= 4)
            {
                bonus = 2;
            }
            else if (Stats.GetStatValue(Stats.Class) >= 2)
            {
                bonus = 1;
            }

            return GetTotalStatValue(stat, Weapon.EquipmentType) + bonus;
        }

        // DamageBonus is raised by the Enrage special when damage is taken and reset to 0 in
        // EndTurn.
        if (stat == PlayerStat.Type.Attack)
        {
            return GetTotalStatValue(stat, Weapon.EquipmentType) + DamageBonus;
        }

        return GetTotalStatValue(stat, Weapon.EquipmentType);
    }

    /// <summary>
    /// Preview of a stat if newItem were equipped: base value plus each non-usable part, with
    /// newItem's value used in place of every part of the same type. Items in use and skills are
    /// left out, and if no part of that type exists the new item adds nothing. Example: base 1,
    /// armor giving 2, new armor giving 5 yields 6.
    /// </summary>
    public int GetEstimatedStatValue(PlayerStat.Type stat, IEquipment newItem)
    {
        var value = 0;
        value += GetStatValue(stat);

        foreach (IEquipment equipment in Parts)
        {
            if (equipment.Type == newItem.Type)
            {
                value += ((IStats) newItem).GetStatValue(stat);
            }
            else
            {
                value += ((IStats) equipment).GetStatValue(stat);
            }
        }

        return value;
    }

    /// <summary>
    /// Adds the item's value to each base stat, but SetStatValue only keeps the stats it handles,
    /// clamped; e.g. +20 Health on a base of 50 with a maximum of 100 gives 70.
    /// </summary>
    public void AddStats(IUsable item)
    {
        if (Stats == null)
            Stats = new CharacterStats();

        foreach (PlayerStat.Type i in (PlayerStat.Type[]) Enum.GetValues(typeof(PlayerStat.Type)))
        {
            var value = item.GetStatValue(i) + GetStatValue(i);
            SetStatValue(i, value);
        }
    }

    public void CopyStats(Stats origin)
    {
        if (Stats == null)
            Stats = new CharacterStats();

        Stats.CopyStats(origin);
    }

    /// <summary>
    /// Inventory returns a new list, so RemoveItem can change the body's parts while this loop
    /// runs.
    /// </summary>
    public void ClearInventory()
    {
        foreach (var item in Inventory)
        {
            RemoveItem(item);
       }
    }

    public void ClearDefaultEquiment(EquipmentType type)
    {
        body.ClearDefaultEquiment(type);
        clearCache();
    }

    public void AddDefaultEquipment(IEquipment equipment)
    {
        body.AddDefaultEquipment(equipment);
        clearCache();
    }

    /// <summary>
    /// After a weapon swap, an Item-type part whose ammo type is neither the default nor the new
    /// weapon's type is reported through RemoveEquipmentEvent; the listener does the removal. The
    /// cache is cleared so the Weapon property resolves the new part.
    /// </summary>
    public void ReplaceItem(IEquipment newItem, IEquipment oldItem = null)
    {
        body.ReplaceItem(newItem, oldItem);
        
        if (newItem is Weapon)
        {
            Weapon weapon = (Weapon) newItem;
            
            Equipment ammo = Parts.FirstOrDefault(e => e.Type == EquipmentType.Item) as Equipment;
            if (ammo != null && ammo.AmmoType != AmmoManager.Default && ammo.AmmoType != weapon.AmmoType)
            {
                Events.instance.Raise(new RemoveEquipmentEvent() {Character = this, ToRemove = ammo});
            }
        }

        clearCache();
    }

    public bool CanRemoveItem(IEquipment item)
    {
        return body.CanRemoveItem(item);
    }

    public void RemoveItem(IEquipment item)
    {
        body.RemoveItem(item);
        clearCache();
    }

    public List<IEquipment> DefaultInventory
    {
        get { return body.DefaultParts; }
    }

    /// <summary>
    /// Returns a copy, so callers can change the list without changing the body.
    /// </summary>
    public List<IEquipment> Body
    {
        get { return body.Parts.ToList(); }
    }

    public IEquipment GetEquipment(EquipmentType type)
    {
        return Body.FirstOrDefault(p => p.Type == type);
    }

    public bool HasEquipment(IEquipment item)
    {
        return Body.Any(p => p == item);
    }

    /// <summary>
    /// Only armor, weapon, item and usable parts count as inventory; other body part types are left
    /// out.
    /// </summary>
    public List<IEquipment> Inventory
    {
        get
        {
            if(body != null && body.Parts != null)
                return Body.Where(p => (p.Type == EquipmentType.Armor || p.Type == EquipmentType.Weapon ||p.Type == EquipmentType.Item || p.Type == EquipmentType.Usable)).ToList();
            return new List<IEquipment>();
        }
    }
    
    /// <summary>
    /// Every part except Usable-type ones.
    /// </summary>
    public List<IEquipment> Parts
    {
        get
        {
            if(body != null && body.Parts != null)
                return Body.Where(p =>  !(p.Type == EquipmentType.Usable)).ToList();
            return new List<IEquipment>();
        }
    }

    public List<Skill> PassiveSkills
    {
        get { return skills.Where(p => p != null && !(p is IUsable)).ToList(); }
    }

    /// <summary>
    /// Order is non-usable body parts, then non-usable skills, then items in use; HasSpecial and
    /// GetSpecial take the first match in this order.
    /// </summary>
    public List<IStats> PassiveEffects
    {
        get
        {
            if (passives == null)
            {
                passives = new List<IStats>(20);
            }
            else
            {
                passives.Clear();
            }

            if (body != null && body.Parts != null)
            {
                for (int i = 0; i < body.Parts.Count; i++)
                {
                    if (body.Parts[i] is IStats && !(body.Parts[i] is IUsable))
                    {
                        passives.Add(body.Parts[i] as IStats);
                    }
                }
            }

            if (skills != null)
            {
                foreach (Skill skill in skills)
                {
                    if (skill != null && !(skill is IUsable))
                    {
                        passives.Add(skill);
                    }
                }
            }

            if (itemsInUse != null)
            {
                for (int i = 0; i < itemsInUse.Count; i++)
                {
                    if (itemsInUse[i] is IStats)
                    {
                        passives.Add(itemsInUse[i] as IStats);
                    }
                }
            }

            return passives;
        }
    }

    /// <summary>
    /// Holds only skills that are usable; usable body parts are not included.
    /// </summary>
    public List<IUsable> Usables
    {
        get
        {
            if (usableItems == null)
            {
                usableItems = new List<IUsable>();
            }
            else
            {
                usableItems.Clear();
            }

            usableItems.AddRange(skills.Where(p => p is IUsable).Cast<IUsable>());

            return usableItems;
        }
    }

    public IEquipment Outfit
    {
        get
        {
            return Body.Where(i => i.Type == EquipmentType.Armor).FirstOrDefault();
        }
    }

    /// <summary>
    /// Reports true only while the weapon has an area effect, whatever value was stored.
    /// </summary>
    public bool IsSelectingArea
    {
        get { return Weapon != null && Weapon.AreaEffect && isSelectingArea; }
        set { isSelectingArea = value; }
    }

    /// <summary>
    /// When no type was chosen, the first Weapon part decides. Setting a type clears the cache so
    /// Weapon looks up a part of that type on its next read.
    /// </summary>
    public EquipmentType WeaponType
    {
        get
        {
            if (weaponType == EquipmentType.None)
            {
                for (int i = 0; i < body.Parts.Count; i++)
                {
                    if (body.Parts[i] is Weapon)
                    {
                        return body.Parts[i].Type;
                    }
                }

                return EquipmentType.None;
            }

            return weaponType;
        }
        set
        {
            weaponType = value;
            clearCache();
        }
    }

    /// <summary>
    /// First part that is an IWeapon and whose Type equals WeaponType, cached until clearCache;
    /// null when no part qualifies, in which case GetTotalStatValue returns base values.
    /// </summary>
    public IWeapon Weapon
    {
        get
        {
            if (_weapon == null && body != null && body.Parts != null)
            {
                for (int i = 0; i < body.Parts.Count; i++)
                {
                    if (body.Parts[i] is IWeapon && body.Parts[i].Type == WeaponType)
                    {
                        _weapon = body.Parts[i] as IWeapon;
                        break;
                    }
                }
            }

            return _weapon;
        }
    }

    public IEquipment[] GetDefenseItems()
    {
        return body.Parts.Where(o => o.Type == EquipmentType.Armor).ToArray();
    }

    /// <summary>
    /// Every item is accepted.
    /// </summary>
    public bool CanAddItem(IItem item)
    {
        return true;
    }

    public ClassType Class
    {
        get { return Stats.Class; }
    }

    /// <summary>
    /// Looked up by class in AssetFinder on each read; null when there are no stats or no class
    /// asset matches.
    /// </summary>
    public CharacterClass ClassAsset
    {
        get
        {
            if (Stats != null)
                return AssetFinder.AllCharacterClasses.FirstOrDefault(c => c.Class == Stats.Class);
            return null;
        }
    }

    /// <summary>
    /// Empty when there is no class asset, which makes every non-bow weapon class a penalty in
    /// IsWeaponPenalty.
    /// </summary>
    public Weapon.ClassType[] WeaponClasses
    {
        get
        {
            if (ClassAsset == null)
                return new Weapon.ClassType[]{};
            return ClassAsset.Weapons;
        }
    }

    public WeaponClass[] WeaponClassAssets
    {
        get
        {
            return AssetFinder.AllWeaponClasses.Where(w => WeaponClasses.Contains(w.Class)).ToArray();
        }
    }

    /// <summary>
    /// Non-serialized runtime data; loadAssetData and Initialize recreate the two lists when they
    /// are missing.
    /// </summary>
    [NonSerialized] private CharacterAsset asset;

    [NonSerialized] private List<IUsable> itemsInUse;

    [NonSerialized] private List<IUsable> currenStatusEffects;

    [NonSerialized] public bool IsMovementInterrupted;

    [FullSerializer.fsIgnoreAttribute] public int InterruptRefund;

    /// <summary>
    /// Flags cleared in Initialize and UpdateAlertState, and IsAmmoAlerted also in Reload.
    /// </summary>
    [FullSerializer.fsIgnoreAttribute] public bool IsHealthAlerted;

    [FullSerializer.fsIgnoreAttribute] public bool IsAmmoAlerted;

    [FullSerializer.fsIgnoreAttribute] public bool IsFiredOnAlerted;

    [FullSerializer.fsIgnoreAttribute] public bool IsDamageAlerted;

    /// <summary>
    /// Assigning runs loadAssetData, which copies id, appearance, name, stats and faction from the
    /// asset.
    /// </summary>
    public CharacterAsset Asset
    {
        get { return asset; }
        set { loadAssetData(value); }
    }

    /// <summary>
    /// The shared effect from PrefabEffects is used only when the character has no asset at all.
    /// </summary>
    public GameObject HitEffectPrefab
    {
        get
        {
            if (asset != null)
            {
                return this.asset.HitEffectPrefab;
            }
            else
            {
                return PrefabEffects.instance.HitEffect;
            }
        }
    }

    public GameObject DeathEffectPrefab
    {
        get
        {
            if (asset != null)
            {
                return this.asset.DeathEffectPrefab;
            }
            else
            {
                return PrefabEffects.instance.DeathEffect;
            }
        }
    }
    #region IEntity

    public string ID
    {
        get { return id; }
    }

    public override string ToString()
    {
        return Name;
    }

    /// <summary>
    /// Drops the last word of a name: "A B C" gives "A B", "A B" gives "A", a name without spaces
    /// is returned whole. Names with four or more words keep only the first two.
    /// </summary>
    public string FirstName
    {
        get
        {
            if (name != null && name.Contains(" "))
            {
                var names = name.Split(' ');
                return names.Length > 2 ? $"{names[0]} {names[1]}" : names[0];
            }

            return name;
        }
    }

    public string Name
    {
        get { return name; }
        set { name = value; }
    }

    public string SubTitle
    {
        get { return subTitle; }
        set { subTitle = value; }
    }

    public CharacterBody.GenderType Gender
    {
        get { return body.Gender; }
        set { body.Gender = value; }
    }

    public VoicePack Voice
    {
        get { return body.Voice; }
        set { body.Voice = value; }
    }

    public List<IUsable> ItemsInUse
    {
        get { return itemsInUse; }
    }

    public List<IUsable> CurrenStatusEffects
    {
        get { return currenStatusEffects; }
    }

    public bool InDoor { get; set; }

    /// <summary>
    /// Served from the stat cache, so it includes the alert-level modifier in force when it was
    /// last computed.
    /// </summary>
    public float VisibleRange
    {
        get { return getCachedStatValue(PlayerStat.Type.VisibleRange); }
    }

    public float AudibleRange
    {
        get { return StatCalculator.GetAudibleRange(this); }
    }

    private bool hasBeenVisible;

    private bool isVisible;

    /// <summary>
    /// Characters tagged Player always report visible. The setter acts only on transitions: in
    /// battle, a living Enemy raises EnemyVisibleEvent only the first time it is seen and
    /// EnemyHiddenEvent each time it disappears, and a Companion raises LootVisibleEvent each time
    /// it appears; the events are queued to fire when the game unpauses.
    /// </summary>
    public bool IsVisible
    {
        get
        {
            if (CompareTag("Player"))
            {
                return true;
            }

            return isVisible;
        }
        set
        {
            var becameVisible = !isVisible && value;
            var becameHidden = isVisible && !value;

            isVisible = value;

            if (!Dead && becameVisible && BattleManager.InBattle && Object.CompareTag("Enemy"))
            {
                if (!hasBeenVisible)
                {
                    GameManager.RegisterUnPauseEvent(() =>
                    {
                        Events.instance.Raise(new EnemyVisibleEvent()
                        {
                            Character = this
                        });
                    });
                }
            }
            else if (!Dead && becameHidden && BattleManager.InBattle && Object.CompareTag("Enemy"))
            {
                GameManager.RegisterUnPauseEvent(() =>
                {
                    Events.instance.Raise(new EnemyHiddenEvent()
                    {
                        Character = this
                    });
                });
            }
            else if (!Dead && becameVisible && BattleManager.InBattle && Object.CompareTag("Companion"))
            {
                GameManager.RegisterUnPauseEvent(() => { Events.instance.Raise(new LootVisibleEvent() {Entity = this}); });
            }

            // Set after the checks above so the first sighting still raises its event.
            if (BattleManager.InBattle && becameVisible && !hasBeenVisible)
            {
                hasBeenVisible = true;
            }
        }
    }

    /// <summary>
    /// Write-only: the value is subtracted from Health, clamped at 0 and HealthMax, so a negative
    /// value heals. Only positive damage triggers Enrage, adding 1 to DamageBonus per hit. Example:
    /// 15 damage at 10 health leaves 0, Dead becomes true and the asset's death clip plays.
    /// </summary>
    public int Damage
    {
        set
        {
            AddStatValue(PlayerStat.Type.Health, -1 * value);

            if (value > 0 && HasSpecial(UsableSpecial.Enrage))
            {
                DamageBonus++;
                Events.instance.Raise(new ShowMessageEvent()
                    {Message = "Enraged", MessageType = ShowMessageEvent.Type.Damage});
            }

            Events.instance.Raise(new RefreshStatsEvent() {Entity = this});
            if (Dead && this.asset != null && this.asset.DeathClip != null)
            {
                SoundManager.PlayClip(this.asset.DeathClip);
            }
        }
    }

    /// <summary>
    /// Falls back to the origin when no game object is attached.
    /// </summary>
    public Vector3 Position
    {
        get
        {
            if (Object)
            {
                return this.Object.transform.position;
            }
            else
            {
                return Vector3.zero;
            }
        }
    }

    public bool CompareTag(Character character)
    {
        return this.CompareTag(character.Object);
    }

    public bool CompareTag(GameObject go)
    {
        return this.CompareTag(go.tag);
    }

    public bool CompareTag(string tag)
    {
        return this.Tag == tag;
    }

    /// <summary>
    /// The tag is read from the game object once and kept while non-empty; changing the object's
    /// tag directly afterwards is not seen, while the Tag setter updates both.
    /// </summary>
    private string tagCache;

    public string Tag
    {
        get
        {
            if (Object != null && string.IsNullOrEmpty(tagCache))
            {
                tagCache = Object.tag;
            }

            return tagCache;
        }
        set
        {
            tagCache = value;
            if (Object != null)
            {
                this.Object.tag = value;
            }
        }
    }

    /// <summary>
    /// Every character not tagged Player, including turrets and companions, treats Player as the
    /// opposing side.
    /// </summary>
    public string EnemyTeamTag
    {
        get
        {
            if (!CompareTag("Player"))
            {
                return "Player";
            }
            else
            {
                return "Enemy";
            }
        }
    }

    /// <summary>
    /// Compares this character's cached tag with the other's game object tag.
    /// </summary>
    public bool IsSameTeam(Character other)
    {
        return CompareTag(other);
    }

    public bool IsFollowing
    {
        get
        {
            return CompareTag("Player") && AlertLevelManager.currentLevel == AlertLevel.Low &&
                   this != GameState.FollowLeader && FollowManager.CurrentState == FollowManager.State.On;
        }
    }

    [FullSerializer.fsIgnoreAttribute] public bool Activated = false;

    private Sprite avatar;

    public Sprite Avatar
    {
        get { return avatar; }
        set { avatar = value; }
    }

    private GameObject obj;

    private int originalLayer;

    /// <summary>
    /// Reads the layer of the new object, so assigning null throws.
    /// </summary>
    public GameObject Object
    {
        get { return obj; }
        set
        {
            obj = value;
            originalLayer = value.layer;
        }
    }

    /// <summary>
    /// Returns an empty Bounds when the object has no 2D collider.
    /// </summary>
    public Bounds Bounds
    {
        get
        {
            var collider = Object.GetComponent<Collider2D>();

            if (collider != null)
            {
                return collider.bounds;
            }

            return new Bounds();
        }
    }

    private DialogTree dialog;

    public DialogTree Dialog
    {
        get { return dialog; }
        set { dialog = value; }
    }
    #endregion

    #region IStats - Refactor

    /// <summary>
    /// Total rather than base health; Dead, by contrast, reads only the base value.
    /// </summary>
    public int Health
    {
        get { return GetTotalStatValue(PlayerStat.Type.Health); }
    }

    public int HealthMax
    {
        get { return StatCalculator.GetHealthMax(this); }
    }

    public int Moves
    {
        get { return getCachedStatValue(PlayerStat.Type.Moves); }
    }

    public int MovesLeft
    {
        get { return GetTotalStatValue(PlayerStat.Type.MovesLeft); }
    }

    /// <summary>
    /// PowerSurge or EnergyBypass doubles Attack and Critical below, e.g. a cached Attack of 7
    /// reports 14.
    /// </summary>
    private bool isDoubleDamage
    {
        get { return HasSpecial(UsableSpecial.PowerSurge) || HasSpecial(UsableSpecial.EnergyBypass); }
    }

    public int Attack
    {
        get
        {
            if (isDoubleDamage)
            {
                return (2 * getCachedStatValue(PlayerStat.Type.Attack));
            }

            return getCachedStatValue(PlayerStat.Type.Attack);
        }
    }

    public int Critical
    {
        get
        {
            if (isDoubleDamage)
            {
                return (2 * getCachedStatValue(PlayerStat.Type.Critical));
            }

            return getCachedStatValue(PlayerStat.Type.Critical);
        }
    }

    public int Armor
    {
        get { return getCachedStatValue(PlayerStat.Type.Armor); }
    }

    public int Movement
    {
        get { return getCachedStatValue(PlayerStat.Type.Movement); }
    }

    /// <summary>
    /// Cached Range total, or 0 when there is no weapon.
    /// </summary>
    public float Range
    {
        get
        {
            if (Weapon != null)
            {
                return Mathf.Round(getCachedStatValue(PlayerStat.Type.Range) * 1f);
            }

            return 0;
        }
    }

    /// <summary>
    /// Enemies and turrets are selectable whenever they are in battle, even when dead; other
    /// characters only while alive.
    /// </summary>
    public bool IsSelectable
    {
        get
        {
            if (CompareTag("Enemy") || CompareTag("Turret"))
            {
                return IsInBattle;
            }

            return !Dead;
        }
    }

    #endregion

    #region IStats - End Refactor

    public StatusEffectStat[] GetAllEffects()
    {
        return getCombinedEffects();
    }

    public StatusEffectStat[] GetAttackEffects()
    {
        return getCombinedEffects().Where(e => e.AttackChance > 0).ToArray();
    }

    /// <summary>
    /// Returns the combined defend chance against one effect, or 0 when no source defends against
    /// it.
    /// </summary>
    public int GetEffectDefense(CharacterStatus.Effect effect)
    {
        var status = getCombinedEffects().Where(e => e.DefendChance > 0 && e.Effect == effect).FirstOrDefault();

        if (status != null)
        {
            return status.DefendChance;
        }

        return 0;
    }

    /// <summary>
    /// Removes only the first status of that effect type, and the refresh event carries no Entity.
    /// </summary>
    public void ClearStatusEffect(CharacterStatus.Effect effect)
    {
        var currentStatusEffect = currenStatusEffects.Cast<CharacterStatus>().Where(s => s.StatusEffect == effect)
            .FirstOrDefault();
        Debug.Log($"clear status {effect} found {currentStatusEffect != null} contains {currenStatusEffects.Contains(currentStatusEffect)}");
        if (currentStatusEffect != null)
            currenStatusEffects.Remove(currentStatusEffect);
        Events.instance.Raise(new RefreshStatsEvent());
    }

    /// <summary>
    /// Everything is cleared except a Regenerating status, which is put back.
    /// </summary>
    public void ClearAllStatusEffects()
    {
        if (HasStatusEffect(CharacterStatus.Effect.Regenerating))
        {
            Debug.LogFormat("clear all status on {0} except regen", Name);
            var regen =
                currenStatusEffects.Where(u => u is CharacterStatus).Cast<CharacterStatus>().FirstOrDefault(s =>
                    s.StatusEffect == CharacterStatus.Effect.Regenerating);
            currenStatusEffects.Clear();
            if (regen != null)
                currenStatusEffects.Add(regen);
        }
        else
        {
            currenStatusEffects.Clear();
        }

        Events.instance.Raise(new RefreshStatsEvent());
    }


    /// <summary>
    /// One entry per Effect value, created once and reused; values are zeroed and summed again on
    /// each call.
    /// </summary>
    private Dictionary<CharacterStatus.Effect, StatusEffectStat> combinedEffects;

    /// <summary>
    /// Sums attack and defend chances from non-usable Equipment in the inventory, the Body-type
    /// part and every item in use. The returned array holds the shared entries, so its values
    /// change on the next call. Example: armor defending 20 against an effect and the body part 15
    /// give a DefendChance of 35.
    /// </summary>
    private StatusEffectStat[] getCombinedEffects()
    {
        if (combinedEffects == null)
        {
            combinedEffects = new Dictionary<CharacterStatus.Effect, StatusEffectStat>();
            foreach (CharacterStatus.Effect effect in (CharacterStatus.Effect[]) Enum.GetValues(
                typeof(CharacterStatus.Effect)))
            {
                var effectStat = new StatusEffectStat()
                {
                    Effect = effect
                };

                combinedEffects.Add(effect, effectStat);
            }
        }

        foreach (var effectStat in combinedEffects.Values)
        {
            effectStat.DefendChance = 0;
            effectStat.AttackChance = 0;
        }

        foreach (IEquipment equip in Inventory.Where(i => !(i is IUsable) && i is Equipment))
        {
            updateCombinedEffects((IStats) equip);
        }

        updateCombinedEffects((IStats) GetEquipment(EquipmentType.Body));

        foreach (var usable in itemsInUse)
        {
            updateCombinedEffects((IStats) usable);
        }

        return combinedEffects.Values.ToArray();
    }

    /// <summary>
    /// Null sources are skipped; attack effects are added only for effects that already have an
    /// entry.
    /// </summary>
    private void updateCombinedEffects(IStats item)
    {
        if (item != null)
        {
            foreach (var effectStat in combinedEffects.Values)
            {
                effectStat.DefendChance += item.GetEffectDefense(effectStat.Effect);
            }

            foreach (var attackingEffect in item.GetAttackEffects())
            {
                if (combinedEffects.ContainsKey(attackingEffect.Effect))
                {
                    combinedEffects[attackingEffect.Effect].AttackChance += attackingEffect.AttackChance;
                }
            }
        }
    }

    /// <summary>
    /// Per-turn flags; called by both EndTurn and IncrementTurn. isSentry and isItchyTrigger are
    /// cleared here and set again from specials in IncrementTurn.
    /// </summary>
    private void resetSkillProperties()
    {
        HasMoved = false;
        HasDodged = false;
        hasFired = false;
        canFireOnly = false;
        canMoveOnly = false;

        DidGetKillShot = false;
        didGetKill = false;
        MovementsOnTurn = 0;
        isSentry = false;
        isItchyTrigger = false;
        OverwatchAttacks = 0;
    }

    [FullSerializer.fsIgnoreAttribute]
    public int DamageBonus { get; private set; }

    [NonSerialized] public int OverwatchAttacks;
    [NonSerialized] public int CloseCombatAttacks;
    /// <summary>
    /// Active when set and the character is not stunned, and either no overwatch attack has been
    /// made yet or, outside the title scene with OverwatchExtraShot, fewer than two: one attack
    /// with the special still allows another, two do not.
    /// </summary>
    public bool Overwatch
    {
        get
        {
           return  overwatch && !HasStatusEffect(CharacterStatus.Effect.Stunned) &&
                    (OverwatchAttacks == 0 ||
                     (!GameManager.IsTitleScene && OverwatchAttacks < 2 &&
                      HasSpecial(UsableSpecial.OverwatchExtraShot)));
        }
        set { overwatch = value; }
    }

    private bool overwatch = false;

    [NonSerialized] public bool AsyncAttacking = false;

    private bool hasRevived = false;

    private bool isItchyTrigger = false;

    private bool _isLowProfile = false;

    private bool isSentry = false;

    private bool _hasMoved = false;

    [FullSerializer.fsIgnoreAttribute] public bool HasDodged;

    private bool hasFired = false;

    private int movementsOnTurn = 0;

    private bool didGetKill = false;

    [FullSerializer.fsIgnoreAttribute] public bool DidGetKillShot;

    private bool canMoveOnly = false;

    private bool canFireOnly = false;

    private bool _isDefending = false;

    [FullSerializer.fsIgnoreAttribute] public bool IsAI;

    [FullSerializer.fsIgnoreAttribute] private bool _reallyDead = false;

    [FullSerializer.fsIgnoreAttribute] public Vector3 Facing;

    [FullSerializer.fsIgnoreAttribute] public bool InCover;

    [FullSerializer.fsIgnoreAttribute] public bool IsNextToCover;

    [FullSerializer.fsIgnoreAttribute] public bool Aiming;

    public bool IsLowProfile
    {
        get { return _isLowProfile; }
        set { _isLowProfile = value; }
    }

    /// <summary>
    /// In battle, moving ends Sentry and ItchyTrigger for the turn, which removes their skill
    /// bonuses from GetTotalStatValue.
    /// </summary>
    public bool HasMoved
    {
        get { return _hasMoved; }
        set
        {
            _hasMoved = value;
            if (BattleManager.InBattle && HasSpecial(UsableSpecial.Sentry))
            {
                this.isSentry = false;
            }

            if (BattleManager.InBattle && HasSpecial(UsableSpecial.ItchyTrigger))
            {
                this.isItchyTrigger = false;
            }
        }
    }

    public int MovementsOnTurn
    {
        get { return movementsOnTurn; }
        set { movementsOnTurn = value; }
    }

    public bool DidGetKill
    {
        get { return didGetKill; }
        set { didGetKill = value; }
    }

    public bool IsDefending
    {
        get { return _isDefending; }
        set { _isDefending = value; }
    }

    /// <summary>
    /// Adds up only negative skill cooldowns, e.g. -1 and -2 give -3; positive cooldowns are
    /// ignored. Every skill must have an Asset here.
    /// </summary>
    private int getCooldownReduction()
    {
        return skills.Where(s => s.Asset.Cooldown < 0).Sum(s => s.Asset.Cooldown);
    }

    /// <summary>
    /// Each UsableSkill receives the same total reduction; other skills are untouched.
    /// </summary>
    private void applyCooldownReduction()
    {
        var cooldownReduction = getCooldownReduction();
        foreach (Skill skill in skills)
        {
            applyCooldownReduction(skill, cooldownReduction);
        }
    }

    private void applyCooldownReduction(Skill skill)
    {
        var cooldownReduction = getCooldownReduction();
        applyCooldownReduction(skill, cooldownReduction);
    }

    private void applyCooldownReduction(Skill skill, int reduction)
    {
        if (skill is UsableSkill)
            ((UsableSkill) skill).CooldownReduction = reduction;
    }

    [FullSerializer.fsIgnoreAttribute]
    public bool IsMoving { get; set; }

    [FullSerializer.fsIgnoreAttribute]
    public bool IsFiring { get; set; }

    [FullSerializer.fsIgnoreAttribute]
    public bool IsInBattle { get; set; }

    [FullSerializer.fsIgnoreAttribute]
    public bool IsTurret { get; set; }

    [FullSerializer.fsIgnoreAttribute]
    public bool IsCompanion { get; set; }

    public bool IsBoss;

    public bool GetsBossHealthBoost;

    public bool IsPlayer;

    public bool CanUseCover
    {
        get { return Asset == null || !Asset.NoCover; }
    }

    public bool IsEnemyCharacter
    {
        get
        {
            return CompareTag("Enemy") || CompareTag("Turret");
        }
    }

    /// <summary>
    /// No death animation while a revive is still available, for the named drone asset, for mechs,
    /// or without an asset.
    /// </summary>
    public bool CanUseDeathAnimation
    {
        get
        {
            if (CanRevive())
                return false;
            
            return Asset != null && Asset.name != "ai_drone_scorpion" && !IsMech;
        }
    }

    /// <summary>
    /// Case-sensitive match on the asset's object name.
    /// </summary>
    public bool IsMech
    {
        get
        {
            return Asset != null && Asset.name.Contains("mech");
        }
    }

    public bool IsPlayerCharacter
    {
        get { return CompareTag("Player"); }
    }

    public bool CanUseItem(IUsable item)
    {
        return item.CanUse() && !canMoveOnly && !canFireOnly;
    }

    /// <summary>
    /// Based on the stored base Health, so equipment health bonuses do not keep a character alive.
    /// </summary>
    public bool Dead
    {
        get { return GetStatValue(PlayerStat.Type.Health) < 1;}
    }

    public bool ReallyDead
    {
        get { return _reallyDead; }
        set { _reallyDead = value; }
    }

    /// <summary>
    /// A revive special allows one revive until Initialize clears hasRevived.
    /// </summary>
    public bool CanRevive()
    {
        return !hasRevived && (HasSpecial(UsableSpecial.Revive) || HasSpecial(UsableSpecial.Revive1) || HasSpecial(UsableSpecial.Revive33));
    }

    /// <summary>
    /// The item's own specials decide; this version applies even after an earlier revive. Revive33
    /// restores CeilToInt(HealthMax * 0.33), e.g. 50 gives 17; other revive specials restore 1.
    /// </summary>
    public bool Revive(IUsable item)
    {
        var reviveHealth = 1;
        var stats = item as IStats;
        if (Dead && stats != null)
        {
            if (stats.HasSpecial(UsableSpecial.Revive) || stats.HasSpecial(UsableSpecial.Revive1) || stats.HasSpecial(UsableSpecial.Revive33))
            {
                if (stats.HasSpecial(UsableSpecial.Revive33))
                {
                    reviveHealth = Mathf.CeilToInt(HealthMax * 0.33f);
                }

                SetStatValue(PlayerStat.Type.Health, reviveHealth);
                hasRevived = true;
                ReallyDead = false;
                SoundManager.PlayClip(SoundGameEffects.Type.Revive);
                Events.instance.Raise(
                    new ShowMessageEvent()
                    {
                        Message = "Revive", MessageType = ShowMessageEvent.Type.Heal, Receiver = this, Time = 2f
                    });
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Uses the character's own specials and works only once; health is chosen as in the item
    /// version.
    /// </summary>
    public bool Revive()
    {
        var reviveHealth = 1;
        if (Dead && !hasRevived)
        {
            if (HasSpecial(UsableSpecial.Revive) || HasSpecial(UsableSpecial.Revive1) || HasSpecial(UsableSpecial.Revive33))
            {
                if (HasSpecial(UsableSpecial.Revive33))
                {
                    reviveHealth = Mathf.CeilToInt(HealthMax * 0.33f);
                }

                SetStatValue(PlayerStat.Type.Health, reviveHealth);
                hasRevived = true;
                ReallyDead = false;
                SoundManager.PlayClip(SoundGameEffects.Type.Revive);
                Events.instance.Raise(
                    new ShowMessageEvent()
                    {
                        Message = "Revive", MessageType = ShowMessageEvent.Type.Heal, Receiver = this,
                         Time = 2f
                    });
                return true;
            }
        }

        return false;
    }

    public bool IsDeferring;

    public bool IsRestricted
    {
        get { return CanAttackOnly || CanMoveOnly; }
    }

    public bool CanMoveOnly
    {
        get { return canMoveOnly; }
        set { canMoveOnly = value; }
    }

    public bool CanMove
    {
        get
        {
            return !Dead && IsInBattle && !canFireOnly && !HasStatusEffect(CharacterStatus.Effect.Stunned);
        }
    }

    public bool CanInteract
    {
        get
        {
            return (IsCompanion || Object.CompareTag("Player")) && Dialog != null;
        }
    }

    public bool CanReceiveDamage
    {
        get { return !Dead && BattleManager.InBattle && IsInBattle; }
    }

    /// <summary>
    /// Needs a weapon, a living character with no move-only or fire-only restriction, and a
    /// magazine that is not full.
    /// </summary>
    public bool CanReload
    {
        get
        {
            return Weapon != null && !Dead && !canMoveOnly && !canFireOnly &&
                   this.Weapon.AmmoLeft < this.Weapon.AmmoCount;
        }
    }

    public bool CanAttack
    {
        get
        {
            // A sniper that carries a weapon penalty cannot attack after moving.
            if (!Dead && IsInBattle && !canMoveOnly && Weapon != null && Weapon.Class == global::Weapon.ClassType.Sniper &&
                this.IsWeaponPenalty() &&
                HasMoved)
            {
                return false;
            }

            return !Dead && IsInBattle && !canMoveOnly;
        }
    }

    /// <summary>
    /// The getter also requires CanAttack; the setter writes the fire-only flag directly.
    /// </summary>
    public bool CanAttackOnly
    {
        get { return CanAttack && canFireOnly; }
        set { canFireOnly = value; }
    }

    public bool IsWeaponPenalty()
    {
        if (Weapon is Weapon)
        {
            return this.IsWeaponPenalty((Weapon) Weapon);
        }

        return false;
    }

    public bool IsWeaponPenalty(Weapon weapon)
    {
        return IsWeaponPenalty(weapon.Class);
    }

    /// <summary>
    /// Bows never carry a penalty and classless characters always do; otherwise the penalty applies
    /// when the class's weapon list lacks the weapon class.
    /// </summary>
    public bool IsWeaponPenalty(Weapon.ClassType weaponClass)
    {
        if (weaponClass == global::Weapon.ClassType.Bow)
        {
            return false;
        }

        if (Class == ClassType.None)
        {
            return true;
        }

        return !WeaponClasses.Where(wc => wc == weaponClass).Any();
    }

    /// <summary>
    /// Uses the asset's scale on X and Y when positive, otherwise unit scale.
    /// </summary>
    public Vector3 SpriteScale
    {
        get
        {
            if (Asset != null && Asset.Scale > 0)
            {
                return new Vector3(Asset.Scale, Asset.Scale, 1f);
            }

            return new Vector3(1f, 1f, 1f);
        }
    }

    /// <summary>
    /// Empty during cutscenes; otherwise the temporary label wins, then the first active state in
    /// this fixed order.
    /// </summary>
    public string State
    {
        get
        {
            if (!GameManager.IsCutscene)
            {
                if (!string.IsNullOrEmpty(tempState))
                {
                    return tempState;
                }

                if (CanMoveOnly)
                {
                    return "Only Move";
                }

                if (canFireOnly)
                {
                    return "Only Fire";
                }

                if (Overwatch)
                {
                    return "Overwatch";
                }

                if (IsDefending)
                {
                    return "Defending";
                }

                if (isSentry)
                {
                    return "Sentry";
                }

                if (isItchyTrigger)
                {
                    return "Itchy Trigger";
                }

                if (IsLowProfile)
                {
                    return "Low Profile";
                }
            }

            return "";
        }
        set { tempState = value; }
    }

    /// <summary>
    /// When several are active the first in this order is reported: Blinded, then Crippled, then
    /// Bleeding.
    /// </summary>
    public CharacterStatus.Effect Status
    {
        get
        {
            if (!GameManager.IsCutscene)
            {
                if (HasStatusEffect(CharacterStatus.Effect.Blinded))
                {
                    return CharacterStatus.Effect.Blinded;
                }

                if (HasStatusEffect(CharacterStatus.Effect.Crippled))
                {
                    return CharacterStatus.Effect.Crippled;
                }

                if (HasStatusEffect(CharacterStatus.Effect.Bleeding))
                {
                    return CharacterStatus.Effect.Bleeding;
                }
            }

            return CharacterStatus.Effect.None;
        }
    }

    public List<Skill> Skills
    {
        get { return skills.ToList(); }
    }
    #endregion

    public void AddExperience(Mission.Experience experience)
    {
        this.GameStats.AddExperience(experience.XP);
    }

    public void AddExperience(int xp)
    {
        this.GameStats.AddExperience(xp);
    }

    /// <summary>
    /// Bosses show Immune and take nothing; Regenerating is kept only for player characters;
    /// turrets ignore all statuses.
    /// </summary>
    public void ApplyStatusEffect(CharacterStatus effect)
    {
        if (IsBoss)
        {
            Events.instance.Raise(new ShowMessageEvent()
            {
                Receiver = this, Message = "Immune", MessageType = ShowMessageEvent.Type.Skill
            });
            return;
        }
        if (effect.StatusEffect == CharacterStatus.Effect.Regenerating && !IsPlayerCharacter)
        {
            Debug.LogFormat("no NOT add {0} status to {1} ", effect.StatusEffect, Name);
            return;
        }
        if (effect != null && !(this.IsTurret))
        {
            Debug.LogFormat("add {0} status to {1} ", effect.StatusEffect, Name);
            applyItem(effect);
        }
    }

    public void UseItem(IUsable usableItem)
    {
        applyItem(usableItem);
    }

    /// <summary>
    /// Living characters first raise health-change events for their statuses, tick them and reset
    /// per-turn flags. Then usable skills not currently in use tick, expired statuses are dropped,
    /// items in use tick (except skills this character does not own, such as ones applied by a
    /// teammate) and expired items are dropped.
    /// </summary>
    public void EndTurn()
    {
        if (!Dead)
        {
            statusEffectHealthAdjustment();
            incrementItems(currenStatusEffects.Cast<IUsable>().ToList());

            DamageBonus = 0;
            CloseCombatAttacks = 0;
            resetSkillProperties();
        }

        tempState = "";

        foreach (Skill skill in skills.Where(s => s is IUsable)
            .Except(itemsInUse.Where(i => i is Skill).Cast<Skill>()))
        {
            ((IUsable) skill).Increment();
        }

        removeExpiredItems(currenStatusEffects);

        // Skill entries that are not among this character's own skills are excluded from ticking.
        incrementItems(itemsInUse.Except(itemsInUse.Where(s => s is Skill && !skills.Contains((Skill)s)))
            .Cast<IUsable>().ToList());

        removeExpiredItems(itemsInUse);

        clearCache();
        Events.instance.Raise(new RefreshStatsEvent() {Entity = this});
    }

    /// <summary>
    /// Low profile needs both cover and the LowProfile special.
    /// </summary>
    public void SetLowProfile()
    {
        IsLowProfile = InCover && HasSpecial(UsableSpecial.LowProfile);
    }

    /// <summary>
    /// Start-of-turn reset: clears per-turn flags and defensive states, then turns Sentry and
    /// ItchyTrigger on when their specials are present.
    /// </summary>
    public void IncrementTurn()
    {
        IsDeferring = false;
        resetSkillProperties();

        isSentry = HasSpecial(UsableSpecial.Sentry);
        isItchyTrigger = HasSpecial(UsableSpecial.ItchyTrigger);
        IsLowProfile = false;
        IsDefending = false;

        clearCache();
    }

    /// <summary>
    /// Dropping to Low alert requests a reload, clears statuses except Regenerating, resets usable
    /// skills not in use and clears alert flags. IsHealthAlerted becomes true when any team member
    /// has a usable with uses left and positive Health.
    /// </summary>
    public void UpdateAlertState(AlertLevel level)
    {
        clearCache();
        if (level == AlertLevel.Low)
        {
            if (CanReload)
            {
                Events.instance.Raise(new ReloadEvent() {Character = this});
            }

            ClearAllStatusEffects();

            foreach (Skill skill in skills.Where(s => s is IUsable)
                .Except(itemsInUse.Where(i => i is Skill).Cast<Skill>()))
            {
                ((IUsable) skill).Reset();
            }

            IsFiredOnAlerted = false;
            IsDamageAlerted = false;
            IsHealthAlerted = GameState.Team.Any(c => c.Usables.Any(u => u.UsesLeft > 0 && u.GetStatValue(PlayerStat.Type.Health) > 0));
        }
    }

    /// <summary>
    /// Raises one event per status that changes health; with BioFreak a Poisoned status's change is
    /// inverted, e.g. -5 becomes +5. Every entry is treated as a CharacterStatus for that check.
    /// </summary>
    public void statusEffectHealthAdjustment()
    {
        foreach (IUsable item in currenStatusEffects)
        {
            var healthAdj = item.GetStatValue(PlayerStat.Type.Health);
            if (healthAdj != 0)
            {
                if (HasSpecial(UsableSpecial.BioFreak) &&
                    ((CharacterStatus) item).StatusEffect == CharacterStatus.Effect.Poisoned)
                {
                    healthAdj *= -1;
                }
                Events.instance.Raise(new StatusHealthChangeEvent()
                {
                    Character = this, HealthChange = healthAdj
                });
            }
        }
    }

    private void incrementItems(List<IUsable> toInc)
    {
        foreach (IUsable item in toInc)
        {
            item.Increment();
        }
    }

    private List<IUsable> toRemove;

    /// <summary>
    /// Collects entries with exactly zero turns left first and removes them afterwards, so the list
    /// is not modified while it is enumerated.
    /// </summary>
    private void removeExpiredItems(List<IUsable> toRemoveFrom)
    {
        if (toRemove == null)
        {
            toRemove = new List<IUsable>();
        }
        else
        {
            toRemove.Clear();
        }

        foreach (IUsable item in toRemoveFrom)
        {
            if (item.TurnsLeft == 0)
            {
                toRemove.Add(item);
            }
        }

        foreach (IUsable item in toRemove)
        {
            toRemoveFrom.Remove(item);
        }
    }

    #region ILevel

    public int Level
    {
        get { return GameStats.Level; }
    }

    public int Experience
    {
        get { return GameStats.Experience; }
    }

    public int ExperienceGoal
    {
        get { return GameStats.ExperienceGoal; }
    }

    /// <summary>
    /// Blocked once the level reaches the maximum in GameSettings.
    /// </summary>
    public bool CanLevelUp
    {
        get { return GameStats.Level < GameSettings.MaxCharacterLevel; }
    }

    public bool IsLevelUp
    {
        get { return CanLevelUp && GameStats.IsLevelUp(); }
    }

    public bool WouldBeLevelUp(int xp)
    {
        return CanLevelUp && GameStats.WouldBeLevelUp(xp);
    }
    #endregion
    #region Skills, Items and Equipment

    private List<SkillAsset> newSkillAssets;

    private List<PlayerStat.Type> skillStats;

    private List<ClassType> skillClasses;

    /// <summary>
    /// For every distinct stat and class used by skill assets, collects assets whose Level is at or
    /// below the character's level in that stat or class and whose ID is not already owned, e.g.
    /// Grit 3 unlocks Grit skills of level 3 or below. An asset found through both lists is created
    /// once, because the second pass sees it already in skills.
    /// </summary>
    private void assignSkills()
    {
        if (newSkillAssets == null)
            newSkillAssets = new List<SkillAsset>();
        else
            newSkillAssets.Clear();

        if (skillStats == null)
            skillStats = new List<PlayerStat.Type>();
        else
            skillStats.Clear();

        if (skillClasses == null)
            skillClasses = new List<ClassType>();
        else
            skillClasses.Clear();

        skillStats.AddRange(AssetFinder.AllSkills.Select(s => s.Stat).Distinct());

        foreach (var stat in skillStats)
        {
            var level = Stats.GetStatValue(stat);
            newSkillAssets.AddRange(AssetFinder.AllSkills.Where(s => s.Stat == stat && s.Level <= level && !skills.Where(cs => cs.Asset.ID == s.ID).Any()));
        }

        skillClasses.AddRange(AssetFinder.AllSkills.Select(s => s.Class).Distinct());

        foreach (var klass in skillClasses)
        {
            var level = Stats.GetStatValue(klass);
            newSkillAssets.AddRange(AssetFinder.AllSkills.Where(s => s.Class == klass && s.Level <= level && !skills.Where(cs => cs.Asset.ID == s.ID).Any()));
        }


        foreach (var skillAsset in newSkillAssets)
        {
            if (!skills.Any(s=> s.Asset == skillAsset))
            {
                Skill skill = Utils.CreateSkillInstance(skillAsset);
                skills.Add(skill);
            }
        }

        applyCooldownReduction();
    }

    /// <summary>
    /// Adds each default item of the class asset to the body; nothing happens without a class
    /// asset.
    /// </summary>
    private void setClassEquipment()
    {
        if (ClassAsset != null)
        {
            foreach (EquipmentAsset equipmentAsset in ClassAsset.DefaultEquipment)
            {
                AddDefaultEquipment(Utils.CreateEquipmentInstance(equipmentAsset, CharacterBody.GenderType.None));
            }
        }
    }

    /// <summary>
    /// Requires Stats to exist; adds the starting stats, unlocks skills, then equips class
    /// defaults.
    /// </summary>
    public void InitStats(CharacterStats initialStats)
    {
        Stats.AddStats(initialStats);
        assignSkills();
        setClassEquipment();
    }

    /// <summary>
    /// Does nothing unless GameStats reports a pending level-up. The class change is detected
    /// before the stats are added; the voice clip and class equipment follow only when the
    /// character gains its first class, and GameStats advances last.
    /// </summary>
    public void LevelUp(CharacterStats updatedStats)
    {
        if (this.GameStats.IsLevelUp())
        {
            bool classChange = Class == ClassType.None && updatedStats.Class != ClassType.None;
            
            Stats.AddStats(updatedStats);
            assignSkills();
            if (classChange)
            {
                Events.instance.Raise(new PlayVoiceClipEvent() { Character = this, Class = updatedStats.Class });
                setClassEquipment();
            }

            GameStats.LevelUp();
        }
    }

    public void SetInitialStats(CharacterStats stats)
    {
        CopyStats(stats);
    }

    /// <summary>
    /// Only a concrete Weapon is refilled; the sound plays only when visible and outside the title
    /// and base scenes.
    /// </summary>
    public void Reload()
    {
        if (Weapon != null && Weapon is Weapon)
        {
            Weapon.AmmoLeft = Weapon.AmmoCount;
            if (IsVisible && !GameManager.IsTitleScene && !GameManager.IsBaseScene)
            {
                SoundManager.PlayClip(((Weapon)Weapon).ReloadClip);
            }
            IsAmmoAlerted = false;
        }
    }

    /// <summary>
    /// Restores health to HealthMax and copies the character's gender onto every body part.
    /// </summary>
    public void ResetHealth()
    {
        SetStatValue(PlayerStat.Type.Health, HealthMax);
        foreach (IEquipment equip in body.Parts)
        {
            equip.Gender = this.Gender;
        }
    }

    /// <summary>
    /// EnergyBypass empties the whole magazine on a shot; otherwise one round is used. An active
    /// SnapShot item is consumed and the fire-only restriction lifted.
    /// </summary>
    public void Fire()
    {
        Debug.LogFormat("fire {0}", ((Equipment) Weapon).NameDisplay);
        if (Weapon.AmmoLeft > 0 && HasSpecial(UsableSpecial.EnergyBypass))
        {
            Weapon.AmmoLeft = 0;
        }
        else if (Weapon.AmmoLeft > 0)
        {
            Weapon.AmmoLeft--;
        }

        if (HasSpecial(UsableSpecial.SnapShot))
        {
            itemsInUse.Remove(itemsInUse.Where(s => s.Special == UsableSpecial.SnapShot).First());
            CanAttackOnly = false;
        }
    }

    /// <summary>
    /// A sniper rifle outside the class's weapon list cannot fire after moving once moves have been
    /// spent; otherwise firing needs ammo and no move-only restriction.
    /// </summary>
    public bool CanFire()
    {
        if (Weapon != null && this.Weapon.Class == global::Weapon.ClassType.Sniper && !WeaponClasses.Contains(Weapon.Class) && HasMoved && MovesLeft < this.Moves)
        {
            return false;
        }

        return Weapon != null && this.Weapon.AmmoLeft > 0 && !canMoveOnly;
    }

    private bool isItemWeapon(IUsable item)
    {
        return item is IWeapon && (IWeapon) item == this.Weapon;
    }

    /// <summary>
    /// Applies a skill, item or status to this character. Area usable skills are first passed to
    /// others, then the item is used. Self-rolled attack effects raise status events; items with
    /// turns left are merged into active statuses by effect or into items in use by ID; instant
    /// items add their stats permanently.
    /// </summary>
    private void applyItem(IUsable item)
    {
        if (item == null)
        {
            return;
        }

        if (item is Skill)
        {
            ShowSkillMessage((Skill) item);
        }

        // Items with AreaOfAffect above zero reach teammates within that distance; otherwise they
        // reach every enemy. The same item instance is applied to each target.
        if (item.All && Usables.Contains(item))
        {
            var areaEffect = item.GetStatValue(PlayerStat.Type.Area);
            var areaAffected = item.GetStatValue(PlayerStat.Type.AreaOfAffect);
            foreach (var fighter in areaAffected > 0 ? ArenaManager.GetTeam(Tag) : ArenaManager.GetEnemies(Tag))
            {
                if (fighter != this)
                {
                    if (areaAffected == 0 ||
                        Vector3.Distance(fighter.Position, Position) <= areaAffected)
                    {
                        fighter.UseItem(item);
                    }
                }
            }
        }

        item.Use();
        Debug.Log(string.Format("apply item {4}. cooldown: {0}, turns left: {1}, max uses: {2}, uses left: {3}", item.Cooldown, item.TurnsLeft, item.MaxUses, item.UsesLeft, item.ID));
        if (item.Special == UsableSpecial.ClearAllStatus || item.Special == UsableSpecial.Revive)
        {
            ClearAllStatusEffects();
        }
        
        // The active weapon is left out, so its attack effects are not rolled against the
        // character firing it.
        if (item is IStats && !isItemWeapon(item))
        {
            IStats stats = (IStats) item;
            if (stats.GetAttackEffects().Length > 0)
            {
                foreach (var entry in stats.GetAttackEffects())
                {
                    if (Utils.PercentChance(entry.AttackChance))
                    {
                        Events.instance.Raise(new AddStatusEffectEvent()
                        {
                            Character = this, Effect = entry.Effect
                        });
                    }
                }
            }
        }

        if (item.TurnsLeft > 0)
        {
            if (item is CharacterStatus)
            {
                CharacterStatus statusEffect = (CharacterStatus) item;
                var existingEffect = currenStatusEffects.Cast<CharacterStatus>()
                    .Where(i => i.StatusEffect == statusEffect.StatusEffect).FirstOrDefault();
                // The status name appears after half a second, ignoring time scale, and is skipped
                // if the character died meanwhile.
                DOVirtual.DelayedCall(0.5f, delegate
                    {
                        if (!Dead)
                        {
                            Events.instance.Raise(new ShowMessageEvent()
                            {
                                Receiver = this, Message = statusEffect.NameDisplay, Color = statusEffect.ColorDisplay,
                                Time = 2f, AnimationType = ShowMessageEvent.Animation.Rise
                            });
                        }
                    },
                    true);
                if (existingEffect != null)
                {
                    existingEffect.Extend(item);
                }
                else
                {
                    currenStatusEffects.Add(statusEffect);
                }
            }
            else
            {
                var existing =
                    itemsInUse.Where(i => i.ID == item.ID).FirstOrDefault();
                if (existing != null)
                {
                    existing.Extend(item);
                }
                else
                {
                    itemsInUse.Add(item);
                }

                if (item.Special == UsableSpecial.RunAndGun)
                {
                    CanMoveOnly = true;
                }
                else if (item.Special == UsableSpecial.SnapShot)
                {
                    CanAttackOnly = true;
                }
            }
        }
        else
        {
            // UsableItems with Attack are attacks, so they grant no stats; everything else adds
            // its stats and extra moves.
            if (!(item is UsableItem && item.GetStatValue(PlayerStat.Type.Attack) > 0))
            {
                AddStats(item);
                AddStatValue(PlayerStat.Type.MovesLeft, item.GetStatValue(PlayerStat.Type.Moves));
            }
        }
        clearCache();
    }

    /// <summary>
    /// First matching skill asset supplies the name; First throws when no asset has the special.
    /// </summary>
    public void ShowSkillMessage(UsableSpecial special)
    {
        ShowSkillMessage(AssetFinder.AllSkills.Where(s => s.Special == special).First().NameDisplay);
    }

    public void ShowSkillMessage(Skill skill)
    {
        ShowSkillMessage(skill.NameDisplay, true);
    }

    /// <summary>
    /// Immediate messages show at once; otherwise the message is wrapped in a cinematic and, when
    /// it completes, becomes the temporary State label that EndTurn clears.
    /// </summary>
    public void ShowSkillMessage(string name, bool immediate = false)
    {
        if (immediate)
        {
            Events.instance.Raise(new ShowMessageEvent()
            {
                Receiver = this, Message = name, MessageType = ShowMessageEvent.Type.Skill
            });
        }
        else 
        {
            Events.instance.Raise(new CinematicEvent()
            {
                Cinematic = new Cinematic()
                {
                    OnFocus = delegate
                    {
                        Events.instance.Raise(new ShowMessageEvent()
                        {
                            Receiver = this, Message = name, MessageType = ShowMessageEvent.Type.Skill, OnComplete = () =>
                        {
                            State = name;
                        },
                           
                        });
                    }, YieldUntil = () => true
                }
            });
        }
    }
    #endregion

    #region IItem

    public string NameDisplay
    {
        get { return FirstName; }
    }

    public string DescriptionDisplay
    {
        get { return SubTitle; }
    }

    public string HelpDisplay
    {
        get { return ""; }
    }

    public Sprite IconDisplay
    {
        get { return null; }
    }

    public Sprite IconLargeDisplay
    {
        get { return IconDisplay; }
    }

    public Color ColorDisplay
    {
        get { return Color.white; }
    }

    public int Cost
    {
        get { return StatCalculator.GetCost(this); }
    }
    
    public int Quantity
    {
        get {return 1; }
    }

    /// <summary>
    /// Buying fails when credits are short or the team is full, e.g. 100 credits against a cost of
    /// 120, or a team of 4 with a maximum of 4.
    /// </summary>
    public bool CanBuy(int credits, int teamSize, int maxTeamSize)
    {
        return !(credits < this.Cost || teamSize + 1 > maxTeamSize);
    }
    #endregion

    public void OnSerializing()
    {
    }

    /// <summary>
    /// Finds the asset by stored id and reloads its data, recreates skills when missing or
    /// refreshes cooldown reduction, and marks every deserialized character as a player.
    /// </summary>
    public virtual void OnDeserialized()
    {
        CharacterAsset asset = Array.Find(AssetFinder.AllCharacters, delegate(CharacterAsset x) { return x.ID == id; });

        if (asset != null)
        {
            this.loadAssetData(asset);
        }

        if (skills == null)
        {
            skills = new HashSet<Skill>();
        }
        else
        {
            applyCooldownReduction();
        }

        IsPlayer = true;
    }
}
