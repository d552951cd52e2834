/*
 * Base class for character stat widgets. Subclasses supply refreshStats and showHelpHover, and
 * this class wires both to global events. While enabled, a RefreshStatsEvent schedules a refresh
 * for the next frame. A TriggerHelpEvent shows help only when its hover object is this widget's
 * hover object. SetEntity stores the entity, also stores it as stats when it provides stats, and
 * refreshes immediately.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public abstract class CharacterStatUI : MonoBehaviour, ICharacter
{

    [SerializeField]
    protected bool showHelp = true;

    protected IEntityStats stats;
    protected IEntity entity;

    protected PlayerStat.Type statType;

    /// <summary>
    /// Searches for the first stat asset matching statType on every read, and returns null if none
    /// matches.
    /// </summary>
    protected PlayerStat statAsset => AssetFinder.AllStats.Where(s => s.StatType == statType).FirstOrDefault();

    protected abstract void showHelpHover();
    protected abstract void refreshStats();
    protected virtual GameObject hoverObject => gameObject;

    #region Lifecyle
    protected virtual void Awake()
    {
        // HoverHelp is added only when it is missing, so an already configured one is kept.
        var statHover = hoverObject.GetComponent<HoverHelp>();
        if (showHelp && statHover == null)
        {
            hoverObject.AddComponent<HoverHelp>();
        }
    }

    protected virtual void OnEnable()
    {
        GameEvents.Events.instance.AddListener<GameEvents.RefreshStatsEvent>(onRefreshStats);
        GameEvents.Events.instance.AddListener<GameEvents.TriggerHelpEvent>(onTriggerHelp);
    }

    protected virtual void OnDisable()
    {
        GameEvents.Events.instance.RemoveListener<GameEvents.RefreshStatsEvent>(onRefreshStats);
        GameEvents.Events.instance.RemoveListener<GameEvents.TriggerHelpEvent>(onTriggerHelp);
    }

    private void onTriggerHelp(GameEvents.TriggerHelpEvent e)
    {
        if(e.HoverObject == hoverObject)
        {
            showHelpHover();
        }
    }

    private void onRefreshStats(GameEvents.RefreshStatsEvent e)
    {
        if (gameObject.activeInHierarchy)
        {
                StartCoroutine(delayRefreshStats());
        }
    }

    private IEnumerator delayRefreshStats()
    {
        // Waits one frame, then checks again that the object is active, since it may have been
        // deactivated during that frame.
        yield return null;
        if (gameObject.activeInHierarchy)
        {
            this.refreshStats();
        }
    }

    #endregion

    public virtual void SetCharacter(Character details)
    {
        SetEntity(details);
    }

    public virtual void SetEntity(IEntity details)
    {
        entity = details;

        // An entity that provides no stats leaves the previous stats value in place.
        if (entity is IEntityStats)
        {
            stats = (IEntityStats)entity;
        }
        
        refreshStats();
    }
}
