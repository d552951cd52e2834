/*
 * Static helpers for Unity UI: getting or adding components, instantiating prefabs, walking and
 * clearing child hierarchies, controller selection outlines, counting-text animation, light baking
 * spread over frames, hover-box placement, and dropdown options for equipment tiers and types.
 * Hover-box placement picks a pivot from the cursor's quadrant so the box opens toward the
 * parent's origin, with a fixed placement when a controller is in use. AddSelectionOutline
 * switches a Selectable to tint an outline image, and DisableSelectionOutline hides it and turns
 * the tint off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIUtils:MonoBehaviour
{
    /// <summary>
    /// A null GameObject returns null instead of adding anything.
    /// </summary>
    public static T GetOrAddComponent<T>(GameObject gameObject) where T : Component
    {
        if (gameObject != null)
        {
            T result = gameObject.GetComponent<T>();

            if (result == null) result = gameObject.AddComponent<T>();

            return result;
        }

        return null;
    }

    /// <summary>
    /// Chooses the outline in this order: the element passed in, which is activated; a descendant
    /// named "selected"; or a new pooled controller prefab under the button, extended 3 units past
    /// each edge. When the "selected" search supplies it, the return value is null because element
    /// is never assigned.
    /// </summary>
    public static GameObject AddSelectionOutline(GameObject button, Selectable selectable = null, GameObject element = null)
    {
        if (selectable == null) selectable = button.GetComponent<Selectable>();

        RectTransform rt = null;
        if (element) {
            element.SetActive(true); // turn on
            rt = element.GetComponent<RectTransform>();
        }
        
        if (!rt) rt = UIUtils.FindRectTransform(button.transform, "selected");
        if (!rt)
        {
            element = PoolManager.Instantiate(PrefabEffects.instance.GetPrefab(PrefabEffects.Type.Controller), PoolManager.Object.SelectionOutline, button.transform);

            rt = element.GetComponent<RectTransform>();
            rt.offsetMin = new Vector2(-3, -3);
            rt.offsetMax = new Vector2(3, 3);
        }
        
        // The tint targets the outline image, so it is transparent at rest and shows the
        // controller-selected color only when highlighted or pressed, with no fade.
        if (selectable)
        {
            selectable.transition = Selectable.Transition.ColorTint;
            selectable.targetGraphic = rt.GetComponent<Image>();
            selectable.colors = new ColorBlock() {
                normalColor = GameColors.Transparent,
                disabledColor = GameColors.Transparent,
                highlightedColor = GameColors.ControllerSelected,
                pressedColor = GameColors.ControllerSelected,
                colorMultiplier = 1,
                fadeDuration = 0
            };
        }

        return element;
    }

    /// <summary>
    /// The hide event is raised before the element is deactivated; without an element only the tint
    /// is turned off.
    /// </summary>
    public static void DisableSelectionOutline(Selectable selectable, GameObject element = null)
    {
        if (element)
        {
            GameEvents.Events.instance.Raise(new GameEvents.HideControllerOutlineEvent { Transform = element.transform });
            element.SetActive(false);
        }

        selectable.transition = Selectable.Transition.None;
    }

    /// <summary>
    /// Counts the text from its current integer toward value in about 15 frames at most. Example:
    /// from 0 to 100, the step is round(100 / 15) = 7, so fourteen frames reach 98 and the
    /// fifteenth snaps to 100. Text that is not an integer is left unchanged.
    /// </summary>
    public static IEnumerator AnimateTextDisplay(TextMeshProUGUI display, int value, float startDelay = 0f)
    {
        yield return new WaitForSeconds(startDelay);

        int start = 0;

        if (int.TryParse(display.text, out start))
        {
            int diff = Mathf.Abs(start - value);

            float maxTotal = Mathf.Min(15, diff);
            int increment = Mathf.RoundToInt(diff / maxTotal);

            while (start != value)
            {
                if (Mathf.Abs(start - value) < increment)
                {
                    start = value;
                }
                else if (start < value)
                {
                    start += increment;
                }
                else
                {
                    start -= increment;
                }
                display.text = start.ToString();

                yield return null;
            }
        }
    }

    /// <summary>
    /// The position defaults to the prefab's own. Parenting with worldPositionStays false keeps
    /// local values, and the position is applied as anchoredPosition for UI objects, dropping z, or
    /// as localPosition otherwise.
    /// </summary>
    public static GameObject InstantiatePrefab(GameObject prefab, Transform parent = null, Vector3? position = null)
    {
        if (prefab == null) return null;

        if (!position.HasValue) position = prefab.transform.position;

        GameObject pf = GameObject.Instantiate(prefab, position.Value, Quaternion.identity);

        if (parent != null)
        {
            pf.transform.SetParent(parent, false);
        }

        RectTransform rt = pf.GetComponent<RectTransform>();

        if (rt != null)
        {
            rt.anchoredPosition = position.Value;
        }
        else if (position.HasValue) {
            pf.transform.localPosition = position.Value;
        }

        return pf;
    }

    /// <summary>
    /// Finds all children of type T.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="parent"></param>
    /// <returns></returns>
    public static IEnumerable<T> FindAll<T>(Transform parent)
    {
        // Depth-first over descendants, not parent itself; an inactive child is skipped together
        // with its whole subtree.
        List<T> result = new List<T>();

        foreach (Transform child in parent)
        {
            if (child.gameObject.activeInHierarchy)
            {
                T component = child.GetComponent<T>();
                if (component != null) result.Add(component);

                result.AddRange(FindAll<T>(child));
            }
        }

        return result;
    }

    /// <summary>
    /// Depth-first by exact name, checking parent itself first; returns the first match or null.
    /// </summary>
    public static RectTransform FindRectTransform(Transform parent, string name)
    {
        if (parent.name.Equals(name))
        {
            return parent.gameObject.GetComponent<RectTransform>();
        }

        foreach (Transform child in parent)
        {
            Transform found = FindRectTransform(child, name);
            if (found != null) return found.gameObject.GetComponent<RectTransform>();
        }

        return null;
    }

    /// <summary>
    /// Coroutine to bake lights.
    /// </summary>
    /// <returns></returns>
    public static IEnumerator BakeLights()
    {
        // Lights are collected once at the start, and only non-realtime ones are baked.
        LightSource[] lights = FindObjectsOfType<LightSource>();

        Stopwatch wait = Stopwatch.StartNew();
        foreach(LightSource light in lights)
        {
            if (!light.Realtime) light.Bake();

            // Break every 500msec so the game doesn't freeze
            if (wait.Elapsed.TotalMilliseconds > 500)
            {
                yield return new WaitForEndOfFrame();
                wait = Stopwatch.StartNew();
            }
        }
    }

    /// <summary>
    /// Maps each direct child whose name parses case-insensitively as a member of T; for duplicate
    /// members the first child is kept, and unparsable names are logged and skipped.
    /// </summary>
    public static Dictionary<T, GameObject> ParseChildrenToEnum<T>(Transform t)
    {
        Dictionary<T, GameObject> result = new Dictionary<T, GameObject>();

        foreach (Transform child in t)
        {
            try
            {
                T key = (T)Enum.Parse(typeof(T), child.gameObject.name, true);
                if (!result.ContainsKey(key)) result.Add(key, child.gameObject);
            }
            catch (ArgumentException e)
            {
                UnityEngine.Debug.LogError(e.ToString());
            }
        }

        return result;
    }

    public static void ClearChildren(Transform parent)
    {
        foreach (Transform child in parent)
        {
            if (child.gameObject != null)
            {
                GameObject.Destroy(child.gameObject);
            }
        }

        // Destroy takes effect only at the end of the frame, so detaching empties the child list
        // at once for code running later in the same frame.
        parent.DetachChildren();
    }

    public static bool IsStretched(GameObject go)
    {
        return IsStretched(go.GetComponent<RectTransform>());
    }

    public static bool IsStretched(RectTransform rt)
    {
        return rt.anchorMax != rt.anchorMin; // We are stretched
    }

    /// <summary>
    /// With a controller, the box goes just above relativeTo with a bottom-center pivot. Otherwise
    /// the cursor's quadrant in parent selects the pivot, and the box is placed beside relativeTo
    /// when its anchors are fixed, or at the cursor when it is null or stretched.
    /// </summary>
    public static void PositionHoverBox(RectTransform relativeTo, RectTransform box, RectTransform parent)
    {
        if (InputConsolidated.IsControllerInUse)
        {
            box.transform.SetParent(relativeTo, false);

            box.pivot = new Vector2(0.5f, 0);

            // Example: with relativeTo's pivot at its center this is (0, 0.5), putting the box
            // half of relativeTo's height plus 5 units up; reparenting with true keeps that world
            // position.
            Vector2 relativeAnchor = relativeTo.pivot - box.pivot;
            float magnitude = 5;

            box.anchoredPosition = new Vector2(relativeAnchor.x * relativeTo.rect.size.x, relativeAnchor.y * relativeTo.rect.size.y + magnitude);
            box.transform.SetParent(parent, true);
        }
        else
        {
            if (relativeTo != null && !IsStretched(relativeTo))
            {
                Vector2 relative = getRelativeAnchor(parent);
                // Uses the box's pivot before it is replaced; the offset is 5 up when the cursor
                // is at or below parent's origin, where relative.y is 1, and 5 down otherwise.
                Vector2 relativeAnchor = relative - box.pivot;

                float magnitude = relative.y == 1 ? 5f : -5f;
                Vector2 position = new Vector2(relativeAnchor.x * relativeTo.rect.size.x, relativeAnchor.y * relativeTo.rect.size.y + magnitude);

                box.transform.SetParent(relativeTo, false); // set parent
                box.pivot = getPlacementAnchor(relative);
                box.anchoredPosition = Vector2.zero;

                Canvas.ForceUpdateCanvases();

                box.anchoredPosition = position;

                box.transform.SetParent(parent, true);
            }
            else
            {
                box.transform.SetParent(parent, false);
                Vector2 mp = GetMousePosition(parent);
                Vector2 relative = getRelativeAnchor(mp);

                box.pivot = getPlacementAnchor(relative);
                box.anchoredPosition = mp;
            }
        }
    }

    public static Vector2 GetMousePosition(RectTransform rt)
    {
        Vector2 mousePosition;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, Input.mousePosition, null, out mousePosition);

        return mousePosition;
    }

    /// <summary>
    /// Right and above gives (1,0), right and below (1,1), left and above (0,0), left and below
    /// (0,1); a coordinate of exactly zero counts as left or below.
    /// </summary>
    private static Vector2 getRelativeAnchor(Vector2 mousePosition)
    {
        if (mousePosition.x > 0)
        {
            if (mousePosition.y > 0)
            {
                return new Vector2(1, 0);
            }
            else return new Vector2(1, 1);
        }
        else if (mousePosition.y > 0)
        {
            return new Vector2(0, 0);
        }
        else return new Vector2(0, 1);
    }

    private static Vector2 getRelativeAnchor(RectTransform parent)
    {
        return getRelativeAnchor(GetMousePosition(parent));
    }

    /// <summary>
    /// Example: cursor right and above gives corner (1,0) and pivot (1,1), so the box hangs down
    /// and to the left, toward the origin.
    /// </summary>
    private static Vector2 getPlacementAnchor(Vector2 relativeAnchor)
    {
        if (relativeAnchor.x == 1)
        {
            if (relativeAnchor.y == 1)
            {
                return new Vector2(1, 0);
            }
            else return new Vector2(1, 1);
        }
        else if (relativeAnchor.y == 1)
        {
            return new Vector2(0, 0);
        }
        else return new Vector2(0, 1);
    }

    /// <summary>
    /// Starts with 0 for the "All" option, then adds the distinct tiers of non-null items in
    /// ascending order. Example: tiers 3, 1, 3 give [0, 1, 3]; a tier of 0 is not added twice.
    /// </summary>
    public static List<int> GetItemTiers(IEnumerable<IEquipment> items)
    {
        List<int> result = new List<int>();
        result.Add(0);

        if (items != null && items.Count() > 0)
        {
            foreach (int tier in items.Where(i => i != null).Select(i => i.Tier).Distinct().OrderBy(i => i))
            {
                if (!result.Contains(tier)) result.Add(tier);
            }
        }

        return result;
    }

    public static List<TMP_Dropdown.OptionData> GetTierDropDownData(IEnumerable<int> tiers)
    {
        return tiers.Select(t => new TMP_Dropdown.OptionData() { text = t == 0 ? "All" : string.Format("Tier {0}", t) }).ToList();
    }

    /// <summary>
    /// None comes first and is shown as "All" by GetTypeDropDownData.
    /// </summary>
    public static List<EquipmentType> GetItemTypes()
    {
        return new List<EquipmentType>()
        {
            EquipmentType.None,
			    EquipmentType.Weapon,
			    EquipmentType.Armor,
			    EquipmentType.Usable,
			    EquipmentType.Item
        };
    }

    public static List<TMP_Dropdown.OptionData> GetTypeDropDownData(IEnumerable<EquipmentType> types)
    {
        return types.Select(t => new TMP_Dropdown.OptionData() { text = t == EquipmentType.None ? "All" : t.ToString() }).ToList();
    }

    public static void SetToCursor()
    {
        SetToCursor(CustomCursorAsset.CursorType.Default);
    }

    /// <summary>
    /// Uses the first cursor asset of the requested type; if none matches, no event is raised.
    /// </summary>
    public static void SetToCursor(CustomCursorAsset.CursorType type)
    {
        for (int i = 0; i < AssetFinder.AllCursors.Length; i++)
        {
            if (AssetFinder.AllCursors[i].Type == type)
            {
                GameEvents.Events.instance.Raise(new GameEvents.UpdateCursorEvent() { Asset = AssetFinder.AllCursors[i], Type = type });
                break;
            }
        }
    }
}
