/*
 * Wraps a CharacterStatusAsset as a timed status effect, usable through the IUsable and IDisplay
 * interfaces. Display values come straight from the asset. The remaining turns live in a
 * UsableManager that is created when the asset is assigned and seeded from the asset's Turns stat.
 * Use, reset and increment calls go to that manager, while cooldown, use counts and targeting
 * flags are fixed values.
 */
#region using

using UnityEngine;
using System.Collections.Generic;
using System.Linq;

#endregion

public class CharacterStatus : IUsable, IDisplay {
    public enum Effect {
        None,

        Stunned,
        Bleeding,
        Crippled,
        Regenerating,
        Poisoned,
        Burning,
        OnFire,
        Blinded,
    }
    private static Dictionary<Effect, Sprite> statusSpriteIcons;
    /// <summary>
    /// Static cache of icons per effect; an effect with no status asset caches null, so the search
    /// runs at most once per effect.
    /// </summary>
    public static Sprite GetStatusIcon(Effect effect) {
        if(statusSpriteIcons == null) {
            statusSpriteIcons = new Dictionary<Effect, Sprite>();
        }
        if(statusSpriteIcons.ContainsKey(effect)) {
            return statusSpriteIcons[effect];
        }
        var asset = AssetFinder.AllStatusEffects.Where((f) => f.Status == effect).FirstOrDefault();
        var icon = asset != null ? asset.Icon : null;
        statusSpriteIcons.Add(effect, icon);
        return icon;
    }

    public bool HasSpecial(UsableSpecial special) {
        return false;
    }
    public AI.AIDecision AIDecision {
        get { return AI.AIDecision.None; }
    }
    /// <summary>
    /// A status takes its stats from its asset; this setter changes nothing.
    /// </summary>
    public void SetStatValue(PlayerStat.Type stat, int value) {
    }

    /// <summary>
    /// Created in loadAsset, so members that use it need Asset to be set first.
    /// </summary>
    UsableManager mgr;
    CharacterStatusAsset asset;

    #region IItem
    public Sprite IconSmall {
        get { return asset.IconSmall; }
    }

    public string NameDisplay {
        get { return asset.Name; }
    }

    public string DescriptionDisplay {
        get { return asset.Description; }
    }
    public string HelpDisplay {
        get { return ""; }
    }
    public Sprite IconDisplay {
        get { return asset.Icon; }
    }
    public Sprite IconLargeDisplay {
        get { return asset.Icon; }
    }

    public Color ColorDisplay {
        get { return asset.Color; }
    }

    public string ID {
        get { return asset.name; }
    }

    /// <summary>
    /// Replaces the remaining turns with the other item's count rather than adding to it;
    /// IncreaseEffect is the one that adds.
    /// </summary>
    public void Extend(IUsable item) {
        mgr.TurnsLeft = item.TurnsLeft;
    }

    //Special
    public UsableSpecial Special {
        get { return UsableSpecial.None; }
    }

    public Effect StatusEffect {
        get {
            return asset.Status;
        }
    }

    public AudioClip SoundEffect {
        get {
            return Asset.SoundEffect;
        }
    }

    public int GetStatValue(PlayerStat.Type stat) {
        return asset.Stats.GetStatValue(stat);
    }
    public string GetStatDisplayValue(PlayerStat.Type stat) {
        return asset.Stats.GetStatDisplayValue(stat);
    }

    #endregion

    #region IUsable
    public bool CanUse() {
        return mgr.CanUse();
    }

    public void Use() {
        mgr.Use();
    }

    //Reset
    public void Increment() {
        mgr.Increment();
    }

    public void Reset() {
        mgr.Reset();
    }

    //Turns Left
    public int TurnsLeft {
        get { return mgr.TurnsLeft; }
    }
    public int CooldownLeft {
        get { return 0; }
    }
    //Values
    public int Cooldown {
        get { return 0; }
    }
    public int UsesLeft {
        get { return 1; }
    }
    public int MaxUses {
        get { return 1; }
        // Assignments are discarded; MaxUses always reads 1.
        set {

        }
    }
    public bool All {
        get { return false; }
    }
    public bool Self {
        get { return false; }
    }
    public bool RequireLocation {
        get { return false; }
    }
    public bool IsWeaponType {
        get { return false; }
    }

    /// <summary>
    /// Adds the other status's Turns stat to the remaining turns: 2 turns left plus a status with
    /// Turns 3 gives 5. A different effect type only logs an error.
    /// </summary>
    public void IncreaseEffect(CharacterStatus effect) {
        if(effect.StatusEffect == StatusEffect) {
            mgr.TurnsLeft += effect.GetStatValue(PlayerStat.Type.Turns);
        } else {
            Debug.LogError("tried to increase effect of " + StatusEffect);
        }
    }
    #endregion

    public CharacterStatusAsset Asset {
        get { return asset; }
        set {
            loadAsset(value);
        }
    }
    /// <summary>
    /// The asset must be stored before the turns are read, because GetStatValue goes through
    /// asset.Stats. Each assignment starts a new manager, so any previous turn count is lost.
    /// </summary>
    void loadAsset(CharacterStatusAsset asset) {
        this.asset = asset;
        mgr = new UsableManager();
        mgr.TurnsLeft = GetStatValue(PlayerStat.Type.Turns);
    }
}
