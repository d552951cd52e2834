using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Whether a point lies over the user interface.
/// </summary>
public static class InputUtility
{
    /// <summary>
    /// True when the pointer is over an active UI graphic.
    /// </summary>
    public static bool PointIsOverUI()
    {
        return isOverUI(Input.mousePosition);
    }

    /// <summary>
    /// True when the world position shows under an active UI graphic.
    /// </summary>
    public static bool PointIsOverUI(Vector3 worldPosition)
    {
        Camera cam = Camera.main;
        return isOverUI(cam != null ? cam.WorldToScreenPoint(worldPosition) : worldPosition);
    }

    private static bool isOverUI(Vector2 screenPoint)
    {
        foreach (Graphic graphic in Object.FindObjectsOfType<Graphic>())
        {
            RectTransform rect = graphic.transform as RectTransform;
            if (rect == null || !graphic.isActiveAndEnabled)
            {
                continue;
            }
            Canvas canvas = graphic.GetComponentInParent<Canvas>();
            Camera cam = canvas != null && canvas.renderMode != RenderMode.ScreenSpaceOverlay ? canvas.worldCamera : null;
            if (RectTransformUtility.RectangleContainsScreenPoint(rect, screenPoint, cam))
            {
                return true;
            }
        }
        return false;
    }
}
