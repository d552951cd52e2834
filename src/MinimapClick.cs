/*
 * Turns a click on the minimap image into a FocusOnEvent at the matching world point. It uses the
 * camera tagged "Minimap", which is looked up on each enable until one is found.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MinimapClick : MonoBehaviour, IPointerClickHandler
{
    private Camera minimapCamera;

    private RectTransform rt;

    void Awake()
    {
        rt = GetComponent<RectTransform>();
    }

    void OnEnable()
    {

        if (minimapCamera == null)
        {
            var minimapGO = GameObject.FindGameObjectWithTag("Minimap");

            if (minimapGO)
            {
                minimapCamera = minimapGO.GetComponent<Camera>(); 
            }
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (minimapCamera != null)
        {
            Vector2 local;

            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, eventData.position, eventData.pressEventCamera, out local))
            {
                return;
            }

            // With a centered pivot, local coordinates run from minus half to plus half the rect
            // size. Adding half the size shifts them to 0 through the full size, and dividing
            // gives viewport space, so local x -50 in a 200-wide rect becomes 0.25.
            var normalizedX = rt.rect.width / 2f + local.x;
            var normalizedY = rt.rect.height / 2f + local.y;
            var normalizedPoint = new Vector2(
                normalizedX / rt.rect.width,
                normalizedY / rt.rect.height
            );

            var worldPoint = (Vector2)minimapCamera.ViewportToWorldPoint(normalizedPoint);
            
            GameEvents.Events.instance.Raise(new GameEvents.FocusOnEvent()
            {
                Location = new Vector3(worldPoint.x, worldPoint.y, 0),
                VisibleOnly = false
            });
        }
    }
}
