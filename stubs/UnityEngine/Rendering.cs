// Stand-in for the Unity engine's rendering, animation and audio components and assets (state only), written for this project.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine.Rendering;

namespace UnityEngine
{
    // ---- assets ----

    public class Texture : Object
    {
        private int widthValue;
        private int heightValue;

        public virtual int width { get { return widthValue; } set { widthValue = value; } }
        public virtual int height { get { return heightValue; } set { heightValue = value; } }
    }

    public class Texture2D : Texture
    {
        internal Texture2D() { }
    }

    public class RenderTexture : Texture
    {
        public int depth { get; set; }

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }

        internal RenderTexture() { }
    }

    public sealed class Sprite : Object
    {
        public Rect rect;
        private Vector2 pivot;
        public float pixelsPerUnit = 100f;

        internal Sprite() { }

        public Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
                Vector3 center = new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit, 0f);
                return new Bounds(center, size);
            }
        }
    }

    public class Material : Object
    {
        internal Material() { }
    }

    public sealed class AudioClip : Object
    {
        internal AudioClip() { }
    }

    public class Motion : Object
    {
        internal Motion() { }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];

        internal RuntimeAnimatorController() { }
    }

    public sealed class AnimationClip : Motion
    {
        public float length;
    }

    // ---- renderers ----

    public class Renderer : Component
    {
        public bool enabled = true;
        private string sortingLayerNameValue = "Default";
        private int sortingOrderValue;

        public string sortingLayerName { get { return sortingLayerNameValue; } set { sortingLayerNameValue = value ?? "Default"; } }
        public int sortingOrder { get { return sortingOrderValue; } set { sortingOrderValue = value; } }

        // World-space box: the transform's position, sized by the drawn content.
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;

        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return new Bounds(transform.position, Vector3.zero);
                Bounds local = sprite.bounds;
                Vector3 scale = transform.lossyScale;
                Vector3 size = Vector3.Scale(local.size, new Vector3(Math.Abs(scale.x), Math.Abs(scale.y), 1f));
                // The sprite's box is moved and scaled by the transform but never rotated, whereas
                // Unity's SpriteRenderer.bounds is the axis-aligned box around the rotated sprite.
                return new Bounds(transform.TransformPoint(local.center), size);
            }
        }
    }

    public sealed class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[0];
        public Color startColor = Color.white;
        public Color endColor = Color.white;

        public int positionCount
        {
            get { return positions.Length; }
            set { Array.Resize(ref positions, Math.Max(0, value)); }
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    // ---- camera and canvas ----

    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);
        public RenderTexture targetTexture;
        [NonSerialized] private readonly List<(CameraEvent, CommandBuffer)> commandBuffers = new List<(CameraEvent, CommandBuffer)>();

        // The first enabled camera tagged "MainCamera" in the scene.
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
        public float aspect => pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight;

        public void AddCommandBuffer(CameraEvent evt, CommandBuffer buffer) => commandBuffers.Add((evt, buffer));

        // Orthographic projection: the view is 2*orthographicSize high, centred on the camera.
        public Vector3 ViewportToWorldPoint(Vector3 viewport)
        {
            // Every camera is projected orthographically here and its rotation is ignored; Unity
            // projects in perspective unless Camera.orthographic is set, and follows the camera's
            // rotation.
            Vector3 p = transform.position;
            float h = orthographicSize * 2f;
            float w = h * aspect;
            return new Vector3(p.x + (viewport.x - 0.5f) * w, p.y + (viewport.y - 0.5f) * h, p.z + viewport.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 world)
        {
            Vector3 p = transform.position;
            float h = orthographicSize * 2f;
            float w = h * aspect;
            return new Vector3((world.x - p.x) / w + 0.5f, (world.y - p.y) / h + 0.5f, world.z - p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 screen) => ViewportToWorldPoint(new Vector3(screen.x / pixelWidth, screen.y / pixelHeight, screen.z));

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 v = WorldToViewportPoint(world);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }
    }

    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }

        // Layout is not computed here; nothing to flush.
        public static void ForceUpdateCanvases() { }
    }

    public sealed class CanvasGroup : Behaviour
    {
        private float alphaValue = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;

        public float alpha { get { return alphaValue; } set { alphaValue = Mathf.Clamp01(value); } }
    }

    // ---- animation ----

    public struct AnimatorStateInfo
    {
        public int fullPathHash { get; }
        public float length { get; }
    }

    // State only: parameters; no clips are played.
    public class Animator : Behaviour
    {
        [NonSerialized] private readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        public float speed = 1f;
        public RuntimeAnimatorController runtimeAnimatorController;

        public bool isInitialized => gameObject.activeInHierarchy;

        /// <summary>
        /// Setting any name creates that parameter, and a name never set reads back as false or
        /// zero with no warning; Unity knows only the animator controller's parameters and warns
        /// about an unknown name.
        /// </summary>
        public void SetBool(string name, bool value) => parameters[StringToHash(name)] = value;
        public void SetBool(int id, bool value) => parameters[id] = value;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => parameters.TryGetValue(id, out object v) && v is bool b && b;
        public void SetFloat(string name, float value) => parameters[StringToHash(name)] = value;
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => parameters.TryGetValue(id, out object v) && v is float f ? f : 0f;
        public void SetInteger(string name, int value) => parameters[StringToHash(name)] = value;
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public int GetInteger(int id) => parameters.TryGetValue(id, out object v) && v is int i ? i : 0;

        // The engine's name hash: CRC-32 of the UTF-8 name.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return unchecked((int)~crc);
        }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    // ---- audio ----

    // State only: no sound is made; the clips asked for are kept in order.
    public sealed class AudioSource : Behaviour
    {
        [NonSerialized] internal readonly List<(AudioClip clip, float volume)> oneShots = new List<(AudioClip, float)>();

        public void PlayOneShot(AudioClip clip, float volumeScale) => oneShots.Add((clip, volumeScale));
    }

    // ---- particles ----

    public sealed class ParticleSystem : Component
    {
        public int maxParticles = 1000;
        private float shapeRadius = 1f;
        private bool playOnAwake = true;
        [NonSerialized] private bool? playing;

        public struct ShapeModule
        {
            private readonly ParticleSystem system;
            internal ShapeModule(ParticleSystem system) { this.system = system; }
            public float radius { get { return system.shapeRadius; } set { system.shapeRadius = value; } }
        }

        public ShapeModule shape => new ShapeModule(this);

        // Plays from the start when playOnAwake; Play/Pause/Stop change the state.
        public bool isPlaying => (playing ?? playOnAwake) && gameObject.activeInHierarchy;

        public void Play() { playing = true; }
        public void Pause() { playing = false; }
        public void Stop() { playing = false; }
    }
}

namespace UnityEngine.Rendering
{
    public enum CameraEvent
    {
        BeforeForwardOpaque = 4,
        BeforeForwardAlpha = 18,
        AfterEverything = 22
    }

    // Records the commands it is given (state only).
    public class CommandBuffer
    {
        public string name { get; set; } = "";
        internal readonly List<string> commands = new List<string>();

        public void DrawRenderer(Renderer renderer, Material material) => commands.Add("DrawRenderer " + (renderer ? renderer.name : "null") + " " + (material ? material.name : "null"));
        public void SetGlobalColor(string name, Color value) => commands.Add("SetGlobalColor " + name + " " + value);
    }

    public sealed class SortingGroup : Behaviour
    {
        private string sortingLayerNameValue = "Default";
        private int sortingOrderValue;

        public string sortingLayerName { get { return sortingLayerNameValue; } set { sortingLayerNameValue = value ?? "Default"; } }
        public int sortingOrder { get { return sortingOrderValue; } set { sortingOrderValue = value; } }
    }
}
