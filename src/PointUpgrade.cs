using System.Collections.Generic;
using GameEvents;
using UnityEngine;

/// <summary>
/// Row of StatPoints for one stat or class at level-up, one point per level up to
/// GameSettings.SkillPointsMax. The subclass names the stat; the row marks the points the
/// character already has, and the points above them can be clicked to spend.
/// </summary>
public abstract class PointUpgrade : ItemGrid
{
    protected CharacterStats characterStats;

    private readonly List<StatPoint> points = new List<StatPoint>();

    protected virtual void OnEnable()
    {
        Events.instance.AddListener<ChangeStatPointEvent>(onChangeStatPoint);
    }

    protected virtual void OnDisable()
    {
        Events.instance.RemoveListener<ChangeStatPointEvent>(onChangeStatPoint);
    }

    /// <summary>
    /// Works before or after createGrid, since the grids send the stat and the stats in either
    /// order.
    /// </summary>
    public void SetStats(CharacterStats stats)
    {
        characterStats = stats;
        setPointValues();
    }

    protected void createGrid()
    {
        clearGrid(false);
        points.Clear();

        for (int value = 1; value <= (int)GameSettings.SkillPointsMax; value++)
        {
            StatPoint point = addToGrid().GetComponent<StatPoint>();
            // The stat or class is set before the value, so the point finds the skill at its
            // level.
            setStatDetails(point);
            point.SetValue(value);
            point.OnSelectEvent = showStatDisplay;
            point.OnClickEvent = showStatDisplay;
            points.Add(point);
        }

        setPointValues();
    }

    /// <summary>
    /// The character's value is both the floor (points up to it cannot be spent) and the filled
    /// count.
    /// </summary>
    private void setPointValues()
    {
        if (characterStats == null || points.Count == 0)
        {
            return;
        }

        int value = getStatValue();
        foreach (StatPoint point in points)
        {
            point.SetMinValue(value);
            point.SetCurrentValue(value);
        }
    }

    /// <summary>
    /// A change to this row's points shows its details.
    /// </summary>
    private void onChangeStatPoint(ChangeStatPointEvent e)
    {
        if (points.Count > 0 && isPointChanged(e))
        {
            showStatDisplay();
        }
    }

    protected abstract bool isPointChanged(ChangeStatPointEvent e);

    protected abstract int getStatValue();

    protected abstract void setStatDetails(StatPoint statPoint);

    protected abstract void showStatDisplay();
}
