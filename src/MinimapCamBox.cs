/*
 * Scales a sprite so it matches the area a camera shows. This runs once in Start and again on
 * every camera zoom event.
 */
using UnityEngine;

/// <summary>
/// Box in the minimap for visible area
/// </summary>
public class MinimapCamBox : MonoBehaviour
{
    public Camera Cam;

    private SpriteRenderer renderer;

    void Awake()
    {
        renderer = GetComponent<SpriteRenderer>();
    }

    void OnEnable()
    {
        GameEvents.Events.instance.AddListener <GameEvents.CameraZoomUpdatedEvent>(onChangeZoom);
    }

    void OnDisable()
    {
        GameEvents.Events.instance.RemoveListener<GameEvents.CameraZoomUpdatedEvent>(onChangeZoom);
    }

    void Start()
    {
        onChangeZoom();
    }

    private void onChangeZoom(GameEvents.CameraZoomUpdatedEvent e = null)
    {
        // Visible height is twice the orthographic size, and width is that height times the
        // aspect. With size 5 and aspect 1.6 on a 1x1 sprite, the scale becomes (16, 10).
        var height = Cam.orthographicSize * 2;
        var width = Cam.aspect * height;

        transform.localScale = new Vector3(
            width / renderer.sprite.bounds.size.x,
            height / renderer.sprite.bounds.size.y);
    }
}
