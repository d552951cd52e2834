/*
 * Places a popup RectTransform (the box) next to a target RectTransform inside a common parent, or
 * at the mouse when the target is null or stretched. The two-rect New sorts the target into a 3x3
 * grid of the parent to choose corner or edge placement. The six-argument New builds a short-lived
 * instance and calls SetPosition. SetPosition reads the target's spot in parent space (cached in
 * _position) and derives three things from it: the point on the target to attach to
 * (relativeAnchor), the point of the box that goes there (placementAnchor) and the resulting
 * anchoredPosition (boxOffset). It then moves the box back under the parent, keeping its world
 * placement.
 */
using UnityEngine;

public class BoxAutoPosition
{
    public enum BoxPosition { Y, X }
    public enum BoxPivot { Corner, Edge }

    /// <summary>
    /// Centres the box's pivot and sets settings.AnchorPosition as its anchoredPosition. The box is
    /// then reparented with its world position kept, so its anchoredPosition under parent can
    /// differ from the one set.
    /// </summary>
    public static void New(RectTransform box, RectTransform parent, Settings settings)
    {
        Canvas.ForceUpdateCanvases();

        box.pivot = new Vector2(0.5f, 0.5f);
        box.anchoredPosition = settings.AnchorPosition;

        box.transform.SetParent(parent, true);
    }

    /// <summary>
    /// Picks Edge when the target sits in the middle row of the left or right third, or anywhere in
    /// the middle column. The thirds are measured as ±1/6 of the parent's size from the parent's
    /// pivot, and the four corner cells keep Corner. Example: in a 600x300 parent the bounds are
    /// ±100 and ±50, so a target at (-200, 20) gets Edge and one at (-200, 120) gets Corner.
    /// </summary>
    public static void New(RectTransform relativeTo, RectTransform box, RectTransform parent) 
    {
        BoxPosition position = BoxPosition.Y;
        BoxPivot pivot = BoxPivot.Corner;

        if (!UIUtils.IsStretched(relativeTo)) {
        Vector3 p = parent.InverseTransformPoint(relativeTo.position);

            if (p.x < parent.rect.size.x * -1 / 6) { // left
                if ((p.y > parent.rect.size.y * -1 / 6) && (p.y < parent.rect.size.y / 6)) // middle
                    pivot = BoxPivot.Edge;
            } else if (p.x > parent.rect.size.x / 6) { // right
                if (p.y > parent.rect.size.y * -1 / 6 && p.y < parent.rect.size.y / 6) // middle
                    pivot = BoxPivot.Edge;
            } else { // top or bottom middle
                pivot = BoxPivot.Edge;
            }
        }

        New(relativeTo, box, parent, position, pivot, DefaultOffset);
    }

    /// <summary>
    /// Gap in parent units between box and target, applied away from the target along the placement
    /// axis.
    /// </summary>
    public float offset = DefaultOffset;
    public BoxPosition boxPosition;
    public BoxPivot boxPivot;
    
    public RectTransform relativeTo;
    public RectTransform box;
    public RectTransform parent;

    private Vector2 relativeAnchorOriginal;
    /// <summary>
    /// Each call makes a new instance, so the position cached in _position is measured anew for
    /// every placement.
    /// </summary>
    public static void New(RectTransform relativeTo, RectTransform box, RectTransform parent, BoxPosition boxPosition, BoxPivot boxPivot, float offset)
    {
        new BoxAutoPosition() { offset = offset, boxPosition = boxPosition, boxPivot = boxPivot, relativeTo = relativeTo, box = box, parent = parent }.SetPosition();
    }

    public void SetPosition()
    {
        // Parent to the target first so that anchoredPosition is measured in its space; the mouse
        // position is in the parent's space, so without a usable target the box goes there.
        box.transform.SetParent(relativeTo != null && !UIUtils.IsStretched(relativeTo) ? relativeTo : parent, false);

        // Read before the pivot changes; it depends only on the box's anchors, the target's size
        // and the cached position.
        Vector2 offset = boxOffset;
        // With the pivot at placementAnchor, anchoredPosition places that point of the box, so the
        // offset lands the chosen box corner or edge on the chosen point of the target.
        box.pivot = placementAnchor;
        box.anchoredPosition = Vector2.zero;
        Canvas.ForceUpdateCanvases();
        box.anchoredPosition = offset;
        
        // worldPositionStays true keeps the box where it was just placed while making it a child
        // of parent again.
        box.transform.SetParent(parent, true);
    }

    private Vector2 boxOffset {
        get {
            if (relativeTo != null && !UIUtils.IsStretched(relativeTo)) {
                Vector2 adjust = Vector2.zero;
                // Measured from the box's anchors, which anchoredPosition is relative to: e.g.
                // anchor (1,0), box anchors (0.5,0.5) and a 100x40 target give (50,-20) before the
                // gap.
                Vector2 anchorAdjustment = relativeAnchor - box.anchorMin;
                float xAdjust = 0f;
                float yAdjust = 0f;

                // Corner: a target in the parent's upper half puts the box below it (negative gap)
                // and one in the lower half puts it above. For X, a target in the right half puts
                // the box to its left.
                if (boxPivot == BoxPivot.Corner) {
                    if (boxPosition == BoxPosition.Y) {
                        if (position.y > 0) {
                            yAdjust = -1 * offset;
                        } else {
                            yAdjust = offset;
                        }
                    } else {
                        if (position.x > 0) {
                            xAdjust = -1 * offset;
                        } else  {
                            xAdjust = offset;
                        }
                    }
                } else {
                    // Edge uses the same thirds as the two-rect New: a left-third target gets the
                    // box on its right (+x), a right-third target on its left, and otherwise the
                    // box goes above or below by the sign of y.
                    if (position.x < parent.rect.size.x * -1 / 6) { //left
                        xAdjust = offset; 
                    } else if (position.x > parent.rect.size.x / 6) { //right
                        xAdjust = -1 * offset ;
                    } else if (position.y > 0) { // top
                        yAdjust = offset * -1;
                    } else { // bottom
                        yAdjust = offset;
                    }
                }

                // Example: anchorAdjustment (0.5,-0.5) on a 100x40 target, Y Corner in the upper
                // half with the default gap of 5, gives (50, -20 - 5) = (50, -25).
                adjust = new Vector2(
                    anchorAdjustment.x * relativeTo.rect.size.x + (xAdjust),
                    anchorAdjustment.y * relativeTo.rect.size.y + (yAdjust)
                );
                Debug.LogFormat("boxOffset {0} size {1} anchorAdjustment {2} offset {3} adjustment {4}", relativeTo.name, relativeTo.rect.size, anchorAdjustment, offset, adjust);
                return adjust;
            }
            // Mouse case: the position in the parent's space.
            return position;
        }
    }

    /// <summary>
    /// Point on the target, in normalized rect coordinates, that the box attaches to. Y Corner uses
    /// the target's bottom corner in the upper half and its top corner otherwise, on the side
    /// nearer the parent's edge. X Corner uses the target's side nearer the centre, at the top in
    /// the upper half and at the bottom otherwise.
    /// </summary>
    private Vector2 relativeAnchor
    {
        get
        {
            if (boxPivot == BoxPivot.Corner) {
                if (boxPosition == BoxPosition.Y) {
                    if (position.x > 0) {
                        if (position.y > 0)
                            return new Vector2(1, 0);
                        else
                            return new Vector2(1, 1);
                    }
                    if (position.y > 0)
                        return new Vector2(0, 0);
                    else
                        return new Vector2(0, 1);
                }
                if (position.x > 0) {
                    if (position.y > 0) 
                        return new Vector2(0, 1);
                    else
                        return new Vector2(0, 0);
                } else {
                    if (position.y > 0)
                        return new Vector2(1, 1);
                    else
                        return new Vector2(1, 0);
                } 
            } else {
                Debug.LogFormat("relativeAnchor x {0} 1st {1} last {2}", position.x, parent.rect.size.x * -1 / 6, parent.rect.size.x / 6);
                // Edge takes the target side facing the centre: the right edge for a left-third
                // target, the left edge for a right-third one, and otherwise the bottom edge
                // (upper half) or the top edge.
                if (position.x < parent.rect.size.x * -1 / 6) return new Vector2(1, 0.5f); //left
                if (position.x > parent.rect.size.x / 6) return new Vector2(0, 0.5f); //right
                if (position.y > 0) return new Vector2(0.5f, 0); // top
                return new Vector2(0.5f, 1); // bottom
            }           
        }
    }

    /// <summary>
    /// Maps relativeAnchor to the box pivot placed on it. Y Corner flips only y, so the box hangs
    /// below or sits above with the same side aligned. X Corner flips only x, so the box sits
    /// beside the target with its top or bottom aligned. Edge picks the box edge facing the target.
    /// Example: (1,0) under Y Corner gives pivot (1,1), putting the box's top-right at the target's
    /// bottom-right.
    /// </summary>
    private Vector2 placementAnchor
    {
        get
        {
            if (boxPosition == BoxPosition.Y && boxPivot == BoxPivot.Corner) {
                if (relativeAnchor.x == 1) {
                    if (relativeAnchor.y == 1)
                        return new Vector2(1, 0);
                    else
                        return new Vector2(1, 1);
                }
                if (relativeAnchor.y == 1)
                    return new Vector2(0, 0);
                else
                    return new Vector2(0, 1);
            }
            if (boxPosition == BoxPosition.X && boxPivot == BoxPivot.Corner) {
                if (relativeAnchor.x == 1) {
                    if (relativeAnchor.y == 1)
                        return new Vector2(0, 1);
                    else
                        return new Vector2(0, 0);
                } else {
                    if (relativeAnchor.y == 1)
                        return new Vector2(1, 1);
                    else
                        return new Vector2(1, 0);
                } 
            } else {
                if (relativeAnchor.x == 0.5f) {
                    if (relativeAnchor.y == 1) {
                        return new Vector2(0.5f, 0); // top
                    } else {
                        return new Vector2(0.5f, 1); // bottom
                    }
                } else {
                    if (relativeAnchor.x == 1) {
                        return new Vector2(0, 0.5f); // left
                    } else {
                        return new Vector2(1, 0.5f); // right
                    }
                }
            }           
        }
    }

    /// <summary>
    /// World point to measure from: the target's pivot position, or the UIUtils.GetMousePosition
    /// reading. That reading is treated as parent-local, since it is passed through
    /// parent.TransformPoint.
    /// </summary>
    private Vector2 relativeToPosition
    {
        get
        {
            if (relativeTo != null && !UIUtils.IsStretched(relativeTo))
                return relativeTo.position;
            return parent.TransformPoint(UIUtils.GetMousePosition(parent));
        }
    }

    private Vector2? _position = null;

    /// <summary>
    /// Target or mouse point in the parent's local space, relative to the parent's pivot; every
    /// side test compares against it. It is computed on first read and kept for the instance, and
    /// the Vector2 cast drops z.
    /// </summary>
    private Vector2 position
    {
        get
        {
            if (_position == null)
            {
                _position = parent.InverseTransformPoint(relativeToPosition);
                Debug.LogFormat("position {0} relativeToPosition {1} position {2}", relativeTo != null ? relativeTo.gameObject.name : "mouse", relativeToPosition, _position);
            }
            
            return (Vector2) _position;
        }
    }

    /// <summary>
    /// Gap used by the two-rect New.
    /// </summary>
    private const float DefaultOffset = 5f;
    /// <summary>
    /// Input for the Settings overload of New: AnchorPosition becomes the box's anchoredPosition
    /// before reparenting.
    /// </summary>
    public class Settings
    {
        public Vector2 AnchorPosition;
    }
}
