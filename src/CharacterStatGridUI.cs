/*
 * Base class for stat widgets drawn as a grid of items under a parent transform, optionally using
 * an object pool. addToGrid spawns itemPrefab under Parent through the pool. clearGrid either
 * hands every child back to the pool or, when there is no pool type or remove is set, clears the
 * children outright. The grid is cleared once in Awake before the base class adds hover help, and
 * pooled children are returned when the component is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class CharacterStatGridUI : CharacterStatUI
{
    [SerializeField]
    private GameObject itemPrefab;
    [SerializeField]
    private Transform parent;
    [SerializeField]
    private PoolManager.Object PoolType;

    protected bool initialized;

    /// <summary>
    /// When a parent is set, the help hover is tied to it, so that hover events on the parent match
    /// onTriggerHelp.
    /// </summary>
    protected override GameObject hoverObject => parent == null ? base.hoverObject : parent.gameObject;

    private RectTransform _parentRT;
    private RectTransform _rt;
    private GridLayoutGroup _grid;

    /// <summary>
    /// Falls back to this object's own transform when no parent is assigned.
    /// </summary>
    protected Transform Parent => parent == null ? transform : parent;
    protected RectTransform parentRT
    {
        get
        {
            if (_parentRT == null)
            {
                _parentRT = parent.parent.GetComponent<RectTransform>();
            }
            return _parentRT;
        }
    }

    protected RectTransform rt
    {
        get
        {
            if (_rt == null)
            {
                _rt = parent.GetComponent<RectTransform>();
            }
            return _rt;
        }
    }

    protected GridLayoutGroup grid
    {
        get
        {
            if (_grid == null)
            {
                _grid = parent.GetComponentInChildren<GridLayoutGroup>();
            }
            return _grid;
        }
    }

    #region Lifecycle
    
    protected override void Awake()
    {
        if (!initialized)
        {
            clearGrid();
            initialized = true;
        }

        base.Awake();
    }

    private void OnDestroy()
    {
        if (PoolType != PoolManager.Object.None)
        {
            clearGrid();
        }
    }

    #endregion

    protected void clearGrid(bool remove = false)
    {
        if (PoolType == PoolManager.Object.None || remove)
        {
            UIUtils.ClearChildren(Parent); return;
        }

        var childCount = Parent.childCount;
        // Counts down from the last index, so the indices still to be visited stay valid if a
        // returned child leaves Parent.
        while (childCount > 0)
        {
            childCount--;
            var child = this.Parent.GetChild(childCount);
            PoolManager.GiveBack(child.gameObject, PoolType);
        }
    }

    protected GameObject addToGrid()
    {
        var item = PoolManager.Instantiate(itemPrefab, PoolType, Parent);
        item.transform.position = Vector3.zero;
        return item;
    }
}
