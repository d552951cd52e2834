/*
 * Builds a Character from a CharacterAsset, a class, a level and the current team, for either the
 * player's side or an enemy. Both public entry points first run initialize, which picks a class,
 * clamps the level, finds the matching level-up stats and fills a missing asset. They then create
 * the character, fill each equipment slot and apply the class stats, in that order, because each
 * step reads fields the step before has set. Equipment is chosen per slot type from the asset's
 * inventories and then from default equipment in the catalogue, and a class weapon can be
 * generated from a level-based tier.
 */
#region using

using System.Collections.Generic;
using UnityEngine;
using System.Linq;

#endregion

public class CharacterAssembly {
    public CharacterAsset Asset;
    CharacterBody.GenderType gender;
    public Character.ClassType Klass = Character.ClassType.None;
    public Character.Faction Faction = Character.Faction.None;
    public int Level = 0;
    /// <summary>
    /// Gender comes from the asset unless the asset has Gender None; in that case the value set
    /// here is used.
    /// </summary>
    public CharacterBody.GenderType Gender {
        get {
            if(Asset != null && Asset.Gender != CharacterBody.GenderType.None) {
                return Asset.Gender;
            }
            return gender;
        }
        set {
            gender = value;
        }
    }

    List<Character> team;
    /// <summary>
    /// First class asset whose Class equals Klass, or null when none matches; it is looked up again
    /// on each read.
    /// </summary>
    public CharacterClass ClassAsset {
        get { return AssetFinder.AllCharacterClasses.Where((c) => c.Class == Klass).FirstOrDefault(); }
    }

    /// <summary>
    /// Created empty on first read, so the team filters in initializeClass work even when no team
    /// was set.
    /// </summary>
    public List<Character> Team {
        get {
            if(team == null) {
                team = new List<Character>();
            }
            return team;
        }
        set {
            team = value;
        }
    }

    /// <summary>
    /// The character being built, shared by the equipment and class steps of the current Get call.
    /// </summary>
    Character character;

    public Character GetPlayerCharacter() {
        initialize();
        character = Character.New(Asset, Gender, Level);
        // A class weapon is generated when Level is above zero, when there is no asset, or when
        // the asset's inventory holds no weapon; otherwise the weapon slot is filled from the
        // inventory like any other slot.
        setRandomEquipment(Level > 0 || Asset == null || !Asset.Inventory.Any(e => e.Type == EquipmentType.Weapon));
        assignClass();
        character.IsPlayer = true;
        // Initialize runs only when a weapon was assigned; without one, the error is logged and
        // the character is returned uninitialized.
        if(character.Weapon == null) {
            Debug.LogError("no weapon assigned");
        } else {
            character.Initialize();
        }
        character.GenerateNewID();
        return character;
    }

    public Character GetEnemyCharacter() {
        initialize();
        // The asset's own Level wins when it is above zero; initializeAsset runs first and
        // replaces a null Asset with the base human asset.
        character = Character.New(Asset, Gender, Asset.Level > 0 ? Asset.Level : Level);
        // Enemies never get a generated class weapon; their weapon slot is filled from inventories
        // or default equipment like the other slots.
        setRandomEquipment(false);
        assignClass();
        character.Initialize();
        return character;
    }

    /// <summary>
    /// The class must be picked before the level-up lookup, which filters by Klass; a class chosen
    /// here also lets initializeLevelUp run when it would otherwise be skipped.
    /// </summary>
    void initialize() {
        initializeClass();
        initializeLevelUp();
        initializeAsset();
    }

    void initializeClass() {
        // Only characters with a level and no set class get a random one. The pool excludes Warden
        // unless Balancing.IncludeWardenInMercs is set, in which case only None is excluded.
        if(Level > 0 && Klass == Character.ClassType.None) {
            var classes = GameState.GetAvailableClasses(null).Where((c) => c.Class != (Balancing.IncludeWardenInMercs ? Character.ClassType.None : Character.ClassType.Warden)).Select((k) => k.Class).ToList();
            var characters = Team.Select((c) => c.Class);
            var availableClasses = classes.Except(characters);
            // Prefers a class no teammate has: with classes A, B, C and teammates of A and B, the
            // pick is C. If every class is taken, it tries classes not held by teammates of the
            // same level, and finally any class.
            if(availableClasses == null || availableClasses.Count() == 0) {
                characters = Team.Where((c) => c.Level == Level).Select((c) => c.Class);
                availableClasses = classes.Except(characters);
            }
            if(availableClasses == null || availableClasses.Count() == 0) {
                availableClasses = classes;
            }
            Klass = availableClasses.GetRandom();
        }
    }

    void initializeLevelUp() {
        if(Level > 0 && Klass != Character.ClassType.None) {
            // Level is clamped to 0 through the highest level defined for the class; for example,
            // level-ups defined up to 5 and Level 8 gives 5. With no level-ups for the class,
            // Level becomes 0.
            var availableLevels = AssetFinder.AllCharacterLevelUps.Where(l => l.Class == Klass).Select(l => l.Level);
            var min = 0;
            var max = availableLevels.Count() > 0 ? availableLevels.Max() : 0;
            Level = Mathf.Clamp(Level, min, max);
            // An exact class and level match may be absent, which leaves levelUpStats null so that
            // assignClass applies nothing.
            levelUpStats = AssetFinder.AllCharacterLevelUps.Where(l => l.Class == Klass && l.Level == Level).FirstOrDefault();
        }
    }

    void initializeAsset() {
        // A null asset falls back to the asset named by GameSettings.BaseCharacterHuman.
        if(Asset == null) {
            Asset = AssetFinder.AllCharacters.FirstOrDefault((c) => c.name == GameSettings.BaseCharacterHuman);
        }
    }

    /// <summary>
    /// For each slot type, this either generates the class weapon or picks one random piece from
    /// the first non-empty source, always filtered to pieces that match the character's gender.
    /// </summary>
    void setRandomEquipment(bool findWeapon = true) {
        var types = getEquipmentTypes();
        foreach(var type in types) {
            if(findWeapon && type == EquipmentType.Weapon) {
                character.AddDefaultEquipment(getDefaultWeapon());
            } else {
                // Sources are tried in this order: the asset's Inventory, its InventoryRand,
                // default equipment whose Tier equals Level, and then default equipment of any
                // tier.
                var equipment = character.Asset.Inventory.Where(e => e.Type == type && e.HasGender(character.Gender));
                if(equipment.Count() == 0 && character.Asset.InventoryRand != null) {
                    equipment = character.Asset.InventoryRand.Where(e => e.Type == type && e.HasGender(character.Gender));
                }
                if(equipment.Count() == 0) {
                    equipment = AssetFinder.AllEquipment.Where(e => e.Type == type && e.Default && e.Tier == Level && e.HasGender(character.Gender));
                }
                if(equipment.Count() == 0) {
                    equipment = AssetFinder.AllEquipment.Where(e => e.Type == type && e.Default && e.HasGender(character.Gender));
                }
                setRandomEquipment(type, equipment);
            }
        }
    }

    /// <summary>
    /// Skips the asset of the piece already held for that slot, so a reroll gives a different item;
    /// if that piece was the only candidate, nothing is added.
    /// </summary>
    void setRandomEquipment(EquipmentType type, IEnumerable<EquipmentAsset> equipment) {
        if(equipment.Count() > 0) {
            var existing = character.Inventory.Where(i => i.Type == type).Cast<Equipment>().FirstOrDefault();
            if(existing != null) {
                equipment = equipment.Except(new List<EquipmentAsset>() { existing.Asset });
            }
            equipment = equipment.Where(e => e.HasGender(character.Gender));
            if(equipment.Count() > 0) {
                character.AddDefaultEquipment(Utils.CreateEquipmentInstance(equipment.GetRandom(), character.Gender));
            }
        }
    }

    /// <summary>
    /// Starts from a base slot set, and the HashSet makes removing an absent type harmless. Android
    /// adds Underneath; Turret adds Floor and drops Hair, Head, Extra and Feature; the Cultists and
    /// Raiders factions drop Hair. Certain asset names then adjust the set further, for example
    /// mech assets gain Left and Right.
    /// </summary>
    EquipmentType[] getEquipmentTypes() {
        var types = new HashSet<EquipmentType>() { EquipmentType.Body, EquipmentType.Hair, EquipmentType.Head, EquipmentType.Extra, EquipmentType.Armor, EquipmentType.Feature, EquipmentType.Weapon, EquipmentType.Usable, EquipmentType.Item };

        if(Gender == CharacterBody.GenderType.Android) {
            types.Add(EquipmentType.Underneath);
        } else if(Gender == CharacterBody.GenderType.Turret) {
            types.Add(EquipmentType.Floor);
            types.Remove(EquipmentType.Hair);
            types.Remove(EquipmentType.Head);
            types.Remove(EquipmentType.Extra);
            types.Remove(EquipmentType.Feature);
        } else if(Asset.Faction == Character.Faction.Cultists || Asset.Faction == Character.Faction.Raiders) {
            types.Remove(EquipmentType.Hair);
        }

        if(Asset != null) {
            switch(Asset.name) {

                case "ai_drone_scorpion":
                    types.Remove(EquipmentType.Hair);
                    types.Remove(EquipmentType.Head);
                    types.Remove(EquipmentType.Extra);
                    types.Remove(EquipmentType.Feature);
                    break;
                case "ai_mech_bomber":
                case "ai_mech_trooper":
                case "ai_mech_destroyer":
                    types.Remove(EquipmentType.Hair);
                    types.Remove(EquipmentType.Extra);
                    types.Remove(EquipmentType.Feature);
                    types.Remove(EquipmentType.Underneath);
                    types.Add(EquipmentType.Left);
                    types.Add(EquipmentType.Right);
                    break;
            }
        }

        return types.ToArray();
    }

    /// <summary>
    /// Applies the stats of the level-up asset found by initializeLevelUp; nothing is applied when
    /// none was found.
    /// </summary>
    void assignClass() {
        if(levelUpStats != null) {
            character.InitStats(levelUpStats.Stats);
        }
    }

    private CharacterLevelUpsAsset levelUpStats;

    #region default weapons

    /// <summary>
    /// Classless characters get a Revolver of defaultWeaponTier. Otherwise any weapon class listed
    /// in the class asset qualifies, minus Whaler for Saboteurs when
    /// Balancing.FilterWhalerFromSaboteurMercs is set. When that pick yields null, one tier lower
    /// is tried.
    /// </summary>
    IEquipment getDefaultWeapon() {
        EquipmentAsset weapon = null;
        var weapons = AssetFinder.AllEquipment.Where(e => e.Type == EquipmentType.Weapon);
        if(Klass == Character.ClassType.None) {
            weapon = weapons.Where(e => e.Class == Weapon.ClassType.Revolver && e.Tier == defaultWeaponTier).GetRandom();
        } else if(Klass == Character.ClassType.Saboteur && Balancing.FilterWhalerFromSaboteurMercs) {
            weapon = weapons.Where(e => ClassAsset.Weapons.Contains(e.Class) && e.Class != Weapon.ClassType.Whaler && e.Tier == defaultWeaponTier).GetRandom();
            if(weapon == null) {
                weapon = weapons.Where(e => ClassAsset.Weapons.Contains(e.Class) && e.Class != Weapon.ClassType.Whaler && e.Tier == defaultWeaponTier - 1).GetRandom();
            }
        } else {
            weapon = weapons.Where(e => ClassAsset.Weapons.Contains(e.Class) && e.Tier == defaultWeaponTier).GetRandom();
            if(weapon == null) {
                weapon = weapons.Where(e => ClassAsset.Weapons.Contains(e.Class) && e.Tier == defaultWeaponTier - 1).GetRandom();
            }
        }
        // The weapon is created with gender None; when both tiers yield nothing, a warning is
        // logged and null is returned.
        if(weapon != null) {
            return Utils.CreateEquipmentInstance(weapon, CharacterBody.GenderType.None);
        }
        Debug.LogWarning("couldn't find weapon for " + Klass);
        return null;
    }

    /// <summary>
    /// Level 1 gives tier 1; otherwise up to 3 gives 2, up to 5 gives 3, up to 7 gives 4, and
    /// anything higher gives 5. For example, Level 4 picks tier 3 and falls back to tier 2. With no
    /// class asset, or a class of None, the tier is 1.
    /// </summary>
    int defaultWeaponTier {
        get {
            if(ClassAsset == null || ClassAsset.Class == Character.ClassType.None) {
                return 1;
            }
            if(Level == 1) {
                return 1;
            } else if(Level <= 3) {
                return 2;
            } else if(Level <= 5) {
                return 3;
            } else if(Level <= 7) {
                return 4;
            } else {
                return 5;
            }
        }
    }

    #endregion
}
