/*
 * Renders the mission map from above into a RenderTexture, for either the small zoomed view or the
 * full map. On SceneStartEvent it sizes and centers the orthographic camera and creates the
 * texture. It then attaches command buffers that set a fog color and redraw room pieces with flat
 * minimap materials, and raises MinimapReadyEvent with the texture. OnDisable destroys the
 * texture.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class Minimap : MonoBehaviour
{
    /// <summary>
    /// True selects the 250x142 texture with a fixed orthographic size of 15. False selects the
    /// 600x340 texture, fitted to the whole map and centered on it.
    /// </summary>
    public bool IsZoomed;
    
    public Material Ground;
    public Material Water;
    public Material Edge;
    public Color OutOfBounds;
    
    private Camera minimapCamera;
    private IMission mission;
    private MissionManager missionManager;

    private int textureWidth
    {
        get { return IsZoomed ? 250 : 600; }
    }
    
    private int textureHeight
    {
        get { return IsZoomed ? 142 : 340; }
    }

    private int numTilesWide
    {
        get { return Mathf.RoundToInt(missionManager.MapSize.x); }
    }

    void Awake()
    {
        minimapCamera = GetComponent<Camera>();
        missionManager = FindObjectOfType<MissionManager>();
        mission = GameObject.FindGameObjectWithTag("Mission Manager").GetComponent<IMission>();
    }

    void OnEnable()
    {
        GameEvents.Events.instance.AddListener<GameEvents.SceneStartEvent>(onSceneStart);
    }
    
    void OnDisable()
    {
        GameEvents.Events.instance.RemoveListener<GameEvents.SceneStartEvent>(onSceneStart);
     
        Destroy(minimapCamera.targetTexture);
    }

    void onSceneStart(GameEvents.SceneStartEvent e)
    {
        // Add or subtract for context, fog, edges
        var extraTilesWide = missionManager.MapSize.x + 10;
        var extraTilesHigh = missionManager.MapSize.y + 20;
        
        // Aspect adjust
        var mapAspectRatio = missionManager.MapSize.x / missionManager.MapSize.y;
        var aspectRatio = (textureWidth + 0f) / (textureHeight + 0f);

        // Fits whichever dimension limits the view; orthographicSize is half the visible height. A
        // 40x20 map in the 600x340 texture has ratio 2, which exceeds about 1.765, so the size is
        // 50 / 1.765 / 2 ≈ 14.17 and exactly 50 tiles fit across. A 20x20 map gets (20 + 20) / 2 =
        // 20 instead.
        if (IsZoomed)
        {
            minimapCamera.orthographicSize = 15;
        }
        else if (mapAspectRatio > aspectRatio)
        {
            minimapCamera.orthographicSize = extraTilesWide / aspectRatio / 2;
        }
        else
        {
            minimapCamera.orthographicSize = extraTilesHigh / 2;
        }
        
        //Adjust position
        if (!IsZoomed)
        {
            // Only the full map is centered on the mission; the zoomed camera keeps its own
            // position.
            minimapCamera.transform.position = new Vector3(mission.MapCenter.x, mission.MapCenter.y, minimapCamera.transform.position.z);
        }

        //Background color
        if (GameState.CurrentMission.Asset != null && GameState.CurrentMission.Asset.TileBackground != null)
        {
            minimapCamera.backgroundColor = Utils.GetHexColor("000000");
        }

        //Render
        minimapCamera.targetTexture = new RenderTexture(textureWidth, textureHeight, 24);
        // The fog color is set to OutOfBounds before opaque geometry, the minimap redraw runs
        // before transparent geometry, and the fog color is reset to black after everything.
        minimapCamera.AddCommandBuffer(CameraEvent.BeforeForwardOpaque, beforeForwardOpaque());
        minimapCamera.AddCommandBuffer(CameraEvent.BeforeForwardAlpha, beforeForwardAlpha());
        minimapCamera.AddCommandBuffer(CameraEvent.AfterEverything, afterEverything());
        
        GameEvents.Events.instance.Raise(new GameEvents.MinimapReadyEvent()
        {
            Minimap = minimapCamera.targetTexture,
            IsZoomed = IsZoomed
        });
    }

    private CommandBuffer beforeForwardOpaque()
    {
        CommandBuffer beginOutOfBounds = new CommandBuffer() { name = "BeginMinimapFog" };
        beginOutOfBounds.SetGlobalColor("_FogColor", OutOfBounds);
        
        return beginOutOfBounds;
    }

    private CommandBuffer afterEverything()
    {
        CommandBuffer endFog = new CommandBuffer() { name = "EndMinimapFog" };
        endFog.SetGlobalColor("_FogColor", Color.black);
        
        return endFog;
    }

    /// <summary>
    /// Later draws cover earlier ones. Background water comes first, then ground and walls in the
    /// Ground material, then water, and finally ceiling pieces in the Edge material.
    /// </summary>
    private CommandBuffer beforeForwardAlpha()
    {
        var rttMinimap = new CommandBuffer();
        var rooms = mission.RoomObjects;
        rttMinimap.name = "RenderMinimap";
        
        var waterBackgroundRenderers = gatherRenderers(rooms, "bgwater");
        var waterRenderers = gatherRenderers(rooms, "water");
        var groundRenderers = gatherRenderers(rooms, 
            "ground"
        );
        var edgeRenderers = gatherRenderers(rooms, "ceiling");
        
        var wallRenderers = gatherRenderers(rooms, 
            "walls",
            "walls below"
        );

        foreach (var renderer in waterBackgroundRenderers)
        {
            rttMinimap.DrawRenderer(renderer, Water);
        }
        
        foreach (var renderer in groundRenderers)
        {
            rttMinimap.DrawRenderer(renderer, Ground);
        }

        foreach (var renderer in wallRenderers)
        {
            rttMinimap.DrawRenderer(renderer, Ground);
        }

        foreach (var renderer in waterRenderers)
        {
            rttMinimap.DrawRenderer(renderer, Water);
        }

        foreach (var renderer in edgeRenderers)
        {
            rttMinimap.DrawRenderer(renderer, Edge);
        }
        
        return rttMinimap;
    }


    /// <summary>
    /// For each name, looks for a direct child with that name in every room and collects the
    /// renderers from that child's active hierarchy. Rooms without such a child add nothing, and
    /// the result is grouped by name rather than by room.
    /// </summary>
    private IEnumerable<Renderer> gatherRenderers(IEnumerable<Transform> rooms, params string[] names)
    {
        var renderers = new List<Renderer>();
        
        foreach (var n in names)
        {
            foreach (var room in rooms)
            {
                var child = room.transform.Find(n);

                if (child != null)
                {
                    renderers.AddRange(child.GetComponentsInChildren<Renderer>());
                }
            }
        }

        return renderers;
    }
}
