/*
 * Base for UI grids filled from a prefab under a GridLayoutGroup on parent, with items optionally
 * taken from and returned to PoolManager. Subclasses add items with addToGrid and then call
 * setScrollSize. setScrollSize enables the layout, sizes the content rect (rt) to fit along the
 * grid's growing axis, and can switch the layout off one frame later. parentRT, the parent of the
 * content, bounds scrolling in scrollTo, and the cell-size helpers divide rt's area among the
 * items.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public abstract class ItemGrid : MonoBehaviour
{
    /// <summary>
    /// Applied in Awake to the first ScrollRect found on this object or its children.
    /// </summary>
    private const int ScrollSensitivity = 20;

    [SerializeField] protected GameObject gridItemPrefab;
    [SerializeField] private bool isScrollable = true;
    [SerializeField] private PoolManager.Object PoolType;
    [SerializeField] private bool fillParent = true;
    /// <summary>
    /// When set, the GridLayoutGroup is disabled one frame after each setScrollSize, and the items
    /// keep their laid-out places.
    /// </summary>
    [SerializeField] private bool disableGridAfterLoad = true;

    /// <summary>
    /// Container for the items; Awake defaults it to this object's transform.
    /// </summary>
    [SerializeField] public Transform parent;
    [SerializeField] protected GameObject empty;

    private RectTransform _parentRT = null;
    /// <summary>
    /// Parent of the container, used as the visible scroll area in scrollTo; cached on first use.
    /// </summary>
    protected RectTransform parentRT {
        get {
            if (_parentRT == null)
                _parentRT = parent.parent.GetComponent<RectTransform>();
            return _parentRT;
        }
    }

    private RectTransform _rt = null;
    protected RectTransform rt
    {
        get {
            if (_rt == null)
                _rt = parent.GetComponent<RectTransform>();
            return _rt;
        }
    }

    private GridLayoutGroup _grid = null;
    protected GridLayoutGroup grid
    {
        get {
            if (_grid == null)
                _grid = parent.GetComponent<GridLayoutGroup>();
            return _grid;
        }
    }

    /// <summary>
    /// Set by addToGrid, so an Awake that runs after items were added does not clear them.
    /// </summary>
    protected bool initialized = false;

    protected virtual void Awake()
    {
        if (parent == null) {
            parent = this.transform;
        }

        if (!initialized) { //  * in case awake of grid is called after addToGrid
            // Because remove is true, children go through UIUtils.ClearChildren even for pooled
            // grids.
            clearGrid(true);
        }

        if (empty)
            empty.SetActive(false);

        ScrollRect sr = GetComponentInChildren<ScrollRect>();
        if (sr != null) {
            sr.scrollSensitivity = ScrollSensitivity;
        }
    }

    void OnDestroy ()
    {
        // Pooled grids hand their items back to the pool on destroy rather than losing them along
        // with this object.
        if (PoolType != PoolManager.Object.None)
            clearGrid(false);
    }

    protected GameObject addToGrid(GameObject prefab, PoolManager.Object poolType = PoolManager.Object.None)
    {
        initialized = true;
        // Any request for the grid's own prefab uses the serialized pool type, overriding the
        // argument.
        if (prefab == gridItemPrefab)
            poolType = PoolType;
        GameObject box = PoolManager.Instantiate(prefab, poolType, parent);
        // Sets the new item's world position to the origin.
        box.transform.position = Vector3.zero;
        return box;
    }

    protected GameObject addToGrid()
    {
        return addToGrid(gridItemPrefab, PoolType);
    }

    protected virtual void clearGrid(bool remove = false)
    {
        // remove forces the non-pool path. The pooled path always hands back child 0, so the loop
        // ends only as GiveBack detaches children from parent; the counter stops it after 501
        // hand-backs.
        if (PoolType == PoolManager.Object.None || remove) {
            UIUtils.ClearChildren(parent);
        } else {
            int count = 0;
            while(parent.childCount > 0)
            {
                PoolManager.GiveBack(parent.GetChild(0).gameObject, PoolType);
                count ++;
                if (count > 500) break;
            }
        }
    }

    protected void setScrollParentWidth(int count) 
    {
        if (isScrollable) 
        {
            // Example: 7 items, constraintCount 2, cell width 100, spacing 10 and padding 5 and 5
            // give 4 columns and 4*100 + 3*10 + 10 = 440.
            int columns = Mathf.CeilToInt((float) count / grid.constraintCount);
            float width = columns * grid.cellSize.x + (columns - 1) * grid.spacing.x + grid.padding.left + grid.padding.right;
            resizeParentHorizontal(rt, width);
        }
    }

    protected void setScrollSize() 
    {
        setScrollSize(parent.childCount);
    }

    protected void setScrollSize(int count) 
    {
        // Re-enabled first so the layout arranges the items even if an earlier turnOffGrid
        // switched it off.
        if (grid) grid.enabled = true;

        if (isScrollable)
        {
            // A grid with fixed columns grows downward, so its height is fitted; one with fixed
            // rows grows sideways, so its width is; Flexible leaves the size alone.
            if (grid != null && grid.constraint == GridLayoutGroup.Constraint.FixedColumnCount)
            {
                setScrollHeight(count);
            }
            else if (grid != null && grid.constraint == GridLayoutGroup.Constraint.FixedRowCount)
            {
                setScrollWidth(count);
            }
        }

        if (disableGridAfterLoad)
            turnOffGrid();
    }

    protected void turnOffGrid()
    {
        if (grid && !grid.enabled)
            grid.enabled = true;
        // Stopping by name before starting by name leaves only one pending disable, so repeated
        // calls in a frame switch the grid off once, a frame after the last call.
        StopCoroutine("disableGrid");
        StartCoroutine("disableGrid");
    }

    IEnumerator disableGrid()
    {
        // The one-frame wait lets the layout place the children before it is switched off.
        yield return null;  // wait for everything to be set
        if (grid)
            grid.enabled = false;
    }

    private void setScrollWidth(int count)
    {
        if (grid.constraint != GridLayoutGroup.Constraint.Flexible)
        {
            int columns = Mathf.CeilToInt((float) count / grid.constraintCount);
            float width = columns * grid.cellSize.x + (columns - 1) * grid.spacing.x + grid.padding.left + grid.padding.right;
            resizeParentHorizontal(rt, width);
        }
    }

    private void setScrollHeight(int count)
    {
        if (grid.constraint != GridLayoutGroup.Constraint.Flexible)
        {
            // Example: 10 items in 3 columns, cell height 50, spacing 5 and no padding give 4 rows
            // and 4*50 + 3*5 = 215.
            int rows = Mathf.CeilToInt((float) count / grid.constraintCount);
            float height = rows * grid.cellSize.y + (rows - 1) * grid.spacing.y + grid.padding.top + grid.padding.bottom;
            resizeParentVertical(rt, height);
        }
    }

    // set parent width/height to fit the grid items
    private void resizeParentHorizontal(RectTransform element, float size)
    {
        Canvas.ForceUpdateCanvases();
       
        // With fillParent the content is never smaller than its own parent on this axis; for
        // example, 440 of content in a 600-wide parent becomes 600.
        if (fillParent) 
        {
            float width = element.parent.GetComponent<RectTransform>().rect.width;
            element.sizeDelta = new Vector2 (Mathf.Max(size, width), element.sizeDelta.y);
        } 
        else 
        {
            element.sizeDelta = new Vector2 (size, element.sizeDelta.y);
        }
    }

    private void resizeParentVertical(RectTransform element, float size)
    {
        Canvas.ForceUpdateCanvases();
        
        if (fillParent)
        {
            float height = element.parent.GetComponent<RectTransform>().rect.height;
            element.sizeDelta = new Vector2 (element.sizeDelta.x, Mathf.Max(size, height));
        } 
        else 
        {
            element.sizeDelta = new Vector2 (element.sizeDelta.x, size);
        }
        // Resets rt's anchored y to 0 after the height change.
        setScrollTop(element);
    }

    protected void setScrollHorz(Transform parent) {
        rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, 0);
    }
    
    protected void setScrollTop(Transform parent) {
        rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, 0);
    }

    protected void scrollTo(GameObject child)
    {
        RectTransform rect = child.GetComponent<RectTransform>();

        if (rt.rect.height > rt.rect.width)  // vertical
        {
            // The furthest the content can move is its excess height over parentRT. Example:
            // content 1000 and viewport 400 give 600, so a child at y -750 scrolls to 750, clamped
            // to 600. The position is set at once and also tweened over 0.25 s.
            float MaxScroll = Mathf.Max(0, rt.rect.height - parentRT.rect.height);
            float y = Mathf.Clamp(-1 * rect.anchoredPosition.y, 0, MaxScroll);
            rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, y);
            rt.DOAnchorPosY(y, 0.25f);
        }
        else //horzontal
        {
            // MaxScroll is the negated excess width, and x ends up as the child's x clamped to
            // 0..excess. Example: with an excess of 600, a child at x 250 tweens the content to
            // -250 and a child at 900 tweens it to -600.
            float MaxScroll = -1 * Mathf.Max(0, rt.rect.width - parentRT.rect.width);
            float x = -1 * Mathf.Clamp(-1 * rect.anchoredPosition.x, MaxScroll, 0);
            
            rt.DOAnchorPosX(-x, 0.25f);
        }
    }   
        
    protected void resizeCellVertical(float minHeight, float maxHeight, bool scroll = false)
    {
        Canvas.ForceUpdateCanvases();
        // Starts from an equal share of rt's height. A positive min or max bounds it, and a value
        // of zero or less leaves that side open.
        float height = getCellHeight();
        if (minHeight > 0 && maxHeight > 0)
            height = Mathf.Clamp(height, minHeight, maxHeight);
        else if (minHeight > 0)
            height = Mathf.Max(height, minHeight);
        else if (maxHeight > 0)
            height = Mathf.Min(height, maxHeight);

        grid.cellSize = new Vector2 (getCellWidth(), height);
    }

    protected void resizeCellHorizontal()
    {
        Canvas.ForceUpdateCanvases();
        grid.cellSize = new Vector2 (getCellWidth(), grid.cellSize.y);
    }

    protected float getCellHeight(int childCount = 0)
    {
        if (childCount == 0)
            childCount = parent.childCount;

        Canvas.ForceUpdateCanvases();
        // Example: height 300, padding 10 and 10, spacing 5 and 4 children give (300 - 20 - 15) /
        // 4 = 66.25. A childCount of 0 means the container's current child count is used.
        return (rt.rect.height - grid.padding.top - grid.padding.bottom - (childCount - 1) * grid.spacing.y) / childCount;
    }

    protected float getCellWidth(int childCount = 0)
    {
        if (childCount == 0)
            childCount = parent.childCount;
        
        Canvas.ForceUpdateCanvases();
        // With either fixed constraint above 1, the width is split into constraintCount cells;
        // otherwise it is split into one cell per child. Example: width 500, padding 10 and 10,
        // spacing 20 and 3 columns give (500 - 20 - 40) / 3 ≈ 146.7.
        if (grid.constraint == GridLayoutGroup.Constraint.FixedColumnCount && grid.constraintCount > 1)
            return (rt.rect.width - grid.padding.left - grid.padding.right - (grid.constraintCount - 1) * grid.spacing.x) / grid.constraintCount;
        if (grid.constraint == GridLayoutGroup.Constraint.FixedRowCount && grid.constraintCount > 1)
            return (rt.rect.width - grid.padding.left - grid.padding.right - (grid.constraintCount - 1) * grid.spacing.x) / grid.constraintCount;
        return (rt.rect.width - grid.padding.left - grid.padding.right - (childCount - 1) * grid.spacing.x) / childCount;
    }

}
