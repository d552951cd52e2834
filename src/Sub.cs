/*
 * Keeps a player submarine's runtime health, fuel and lock state on top of a SubAsset that
 * supplies static stats, icons and text. For serialization only assetId points to the asset, and
 * OnDeserialized resolves it again from AssetFinder.AllSubs. Most getters read the asset directly,
 * so it must be loaded before use. Health changes go through the Damage setter, which raises
 * either a stats refresh or, at zero, an alert that aborts the current objective.
 */
using FullSerializer;
using System;
using System.Linq;
using UnityEngine;

[Serializable, fsObject(Processor = typeof(SerializableProcessor))]
public class Sub : ISerializable, IDamageable, IStats, IDisplay
{
    [SerializeField]
    private bool locked;
    public bool IsRented;

    [SerializeField]
    private int currentHealth;
    public SubAsset Asset
    {
        get
        {
            return asset;
        }
        set
        {
            // loadAsset ignores a null value and keeps the current asset.
            loadAsset(value);
        }
    }
    private SubAsset asset;
    public GameObject SubPrefab { get { return asset.Prefab; } }
    public string ID
    {
        get
        {

            return asset.ID;
        }
    }
    public bool Locked
    {
        get { return locked; }
        set { locked = value; }
    }
    public int CostRent { get { return asset.CostRent; } }
    public int UnlockLevel { get { return asset.UnlockLevel; } }
    [SerializeField]
    private int currentFuel;
    /// <summary>
    /// Negative assignments store zero.
    /// </summary>
    public int Fuel { get { return currentFuel; } set { currentFuel = Mathf.Max(0, value); } }

    public enum SpecialAbility
    {
        None, Revive
    }

    [SerializeField]
    private string assetId;

    public Sprite PlayerIcon { get {
            return asset.IconSmall;
        } }
    public SpecialAbility Special { get { return asset.Special; } }

    public void Reset()
    {
        // Fuel is read through GetStatValue, which takes it from the asset. Health reads the asset
        // stats directly because GetStatValue(Health) would return the current health instead of
        // the starting value.
        currentFuel = GetStatValue(PlayerStat.Type.Fuel);
        currentHealth = asset.Stats.GetStatValue(PlayerStat.Type.Health);
    }
    #region IDisplay
    public string NameDisplay
    {
        get
        {
            if (locked)
            {
                return "Locked";
            }
            return asset.Name;
        }
    }
    public string DescriptionDisplay
    {
        get
        {
            return asset.Description;
        }
    }
    public string HelpDisplay
    {
        get
        {
            return "";
        }
    }
    public Sprite IconDisplay
    {
        get
        {
            return asset.IconSmall;
        }
    }
    public Sprite IconLargeDisplay
    {
        get
        {
            if (asset.IconLarge != null)
            {
                return asset.IconLarge;
            }
            return asset.IconSmall;
        }
    }
    public Color ColorDisplay { get { return Color.white; } }
    #endregion IDisplay
    #region IDamageable
    public int Health { get { return currentHealth; } }

    public int HealthMax
    {
        get
        {
            return asset.Stats.Health;
        }
    }
    public int Damage
    {
        set
        {
            // The value is added, so negative amounts damage and positive ones heal, clamped to 0
            // to HealthMax. For example, 30 health with Damage = -40 clamps to 0 and raises the
            // alert; 30 with Damage = +30 and a maximum of 50 stops at 50.
            currentHealth = Mathf.Clamp(currentHealth + value, 0, HealthMax);
            if (currentHealth <= 0)
            {
                GameEvents.Events.instance.Raise(new GameEvents.OpenAlertEvent()
                {
                    Message = "Your sub is too damaged to continue. You'll have to turn back.",
                    Action = () =>
                    {
                        // Runs only when the player confirms the alert, and aborts whatever
                        // objective is current at that moment.
                        GameEvents.Events.instance.Raise(
                            new GameEvents.ObjectiveCompletedEvent()
                            {
                                Objective = GameState.CurrentObjective,
                                Status = Objective.Status.Aborted
                            }
                        );
                    }
                });
            }
            else
            {
                GameEvents.Events.instance.Raise(new GameEvents.RefreshStatsEvent());
            }
        }
    }
    #endregion IDamageable
    #region IStats
    public bool HasSpecial(UsableSpecial special)
    {
        return false;
    }

    public int GetStatValue(PlayerStat.Type stat)
    {
        // Health is the live value, and every other stat comes from the asset, so Fuel here is the
        // asset's value, not currentFuel.
        if (stat == PlayerStat.Type.Health)
        {
            return currentHealth;
        }
        return asset.Stats.GetStatValue(stat);
    }
    public int GetTotalStatValue(PlayerStat.Type stat)
    {
        return GetStatValue(stat);
    }

    public string GetStatDisplayValue(PlayerStat.Type stat)
    {
        return GetStatValue(stat).ToString();
    }
    public string GetTotalStatDisplayValue(PlayerStat.Type stat)
    {
        return GetStatDisplayValue(stat);
    }
    /// <summary>
    /// Stats cannot be changed through this interface, and the methods below report no specials,
    /// effects or effect defense.
    /// </summary>
    public void SetStatValue(PlayerStat.Type stat, int value)
    {
        // nothing
    }
    public StatusEffectStat[] GetAllEffects()
    {
        return new StatusEffectStat[0];
    }
    public StatusEffectStat[] GetAttackEffects()
    {
        return new StatusEffectStat[0];
    }
    public UsableSpecial[] GetAllSpecials()
    {
        return new UsableSpecial[0];
    }
    public int GetEffectDefense(CharacterStatus.Effect effect)
    {
        return 0;
    }
    #endregion IStats

    public void OnSerializing()
    {
       // nothing
    }

    public void OnDeserialized()
    {
        loadAsset(AssetFinder.AllSubs.Where(s => s.ID == assetId).FirstOrDefault());
    }

    /// <summary>
    /// On null, the previous asset and assetId stay and the error names the ID already stored.
    /// </summary>
    private void loadAsset(SubAsset asset)
    {
        if (asset != null)
        {
            this.asset = asset;
            this.assetId = asset.ID;
        }
        else
        {
            Debug.LogError("Unable to find sub asset for " + assetId);
        }
    }
}
