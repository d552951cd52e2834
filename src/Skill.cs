/*
 * A serializable reference to a SkillAsset that saves only the asset's id and name and links the
 * asset again after loading. Setting Asset calls loadAsset, which copies the asset's id and name
 * into the saved fields; OnDeserialized looks the id up among AssetFinder.AllSkills and sets Asset
 * again. The stat, effect, special and display members read from the linked asset, so an asset
 * must be set before they are used.
 */
using System;
using UnityEngine;

[Serializable]
[FullSerializer.fsObject(Processor = typeof(SerializableProcessor))]
public class Skill : IDisplay, IStats, ISerializable
{
    [SerializeField]
    private string id;
    [SerializeField]
    private string skillName;
    /// <summary>
    /// Not serialized; it is rebuilt from id in OnDeserialized.
    /// </summary>
    [NonSerialized]
    private SkillAsset asset;

    public SkillAsset Asset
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

    public bool HasSpecial(UsableSpecial special)
    {
        return asset.Special == special;
    }

    public void SetStatValue(PlayerStat.Type stat, int value)
    {
        // Writes into the linked asset's Stats, so every Skill that points at the same asset sees
        // the change.
        asset.Stats.SetStatValue(stat, value);
    }

    public int GetTotalStatValue(PlayerStat.Type stat)
    {
        // The total equals the plain value here; a skill adds nothing on top of its asset's stats.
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
    public StatusEffectStat[] GetAllEffects()
    {
        return asset.Stats.StatusEffects;
    }
    public StatusEffectStat[] GetAttackEffects()
    {
        return asset.Stats.GetAttackEffects();
    }
    public int GetEffectDefense(CharacterStatus.Effect effect)
    {
        return asset.Stats.GetEffectDefense(effect);
    }

    #region Display
    public string NameDisplay
    {
        get
        {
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
            return asset.Icon;
        }
    }

    public Sprite IconLargeDisplay
    {
        get
        {
            return asset.Icon;
        }
    }

    public Color ColorDisplay
    {
        get
        {
            return asset.Color;
        }
    }

    #endregion

    public UsableSpecial[] GetAllSpecials()
    {
        return new UsableSpecial[0];
    }
    public UsableSpecial Special
    {
        get
        {
            return Asset.Special;
        }
    }

    protected virtual void loadAsset(SkillAsset item)
    {
        // Keeps id and skillName in step with the asset, so the next save stores the current link.
        asset = item;
        id = asset.ID;
        skillName = item.Name;
    }

    private SkillAsset findById()
    {
        // A linear search by id that returns null for an empty id or when nothing matches.
        if (string.IsNullOrEmpty(id))
        {
            return null;
        }
        return Array.Find(AssetFinder.AllSkills, x => x.ID == id);
    }

    public void OnSerializing()
    {
    }

    public void OnDeserialized()
    {
        //look the asset up by its id
        SkillAsset item = findById();
        // If the lookup fails, the error is logged and the asset stays unset.
        if (item == null)
        {
            Debug.LogError (string.Format("Unable to find asset {0}", id));
            return;
        }

        Asset = item;
    }
}
