/*
 * Routes minimap textures to the UI. The zoomed render goes straight onto the map parent's
 * RawImage, while the unzoomed one is kept for the expanded map. Expanding the map or clicking
 * this element raises ShowMapEvent with the stored texture, which stays null until an unzoomed
 * MinimapReadyEvent has arrived.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MapUI : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private Transform mapParent;
    private Texture expandedMinimap;
    
    void OnEnable()
    {
        GameEvents.Events.instance.AddListener<GameEvents.MinimapReadyEvent>(onMinimapReady);
        GameEvents.Events.instance.AddListener<GameEvents.ExpandMapEvent>(onExpandMap);
    }

    void OnDisable()
    {
        GameEvents.Events.instance.RemoveListener<GameEvents.MinimapReadyEvent>(onMinimapReady);
        GameEvents.Events.instance.RemoveListener<GameEvents.ExpandMapEvent>(onExpandMap);
    }

    private void onMinimapReady(GameEvents.MinimapReadyEvent e)
    {
        // Each Minimap camera raises its own ready event, and IsZoomed separates the small corner
        // view from the full map.
        if (e.IsZoomed)
        {
            mapParent.GetComponent<RawImage>().texture = e.Minimap;
        }
        else
        {
            expandedMinimap = e.Minimap;
        }
    }
    
    private void onExpandMap(GameEvents.ExpandMapEvent e)
    {
        GameEvents.Events.instance.Raise(new GameEvents.ShowMapEvent()
        {
            Minimap = expandedMinimap
        });
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        GameEvents.Events.instance.Raise(new GameEvents.ShowMapEvent()
        {
            Minimap = expandedMinimap
        });
    }
}
