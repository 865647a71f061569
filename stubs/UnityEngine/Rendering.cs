// Stand-in for Unity's rendering, audio and device parts: renderers, materials, lights, audio, particles, camera, screen, application and log; they record what is asked of them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material m_Material;
        [NonSerialized] bool m_OwnMaterial;

        public bool enabled { get; set; } = true;

        public Material material
        {
            get
            {
                if (!m_OwnMaterial)
                {
                    m_Material = m_Material is null ? new Material() : m_Material.Copy();
                    m_OwnMaterial = true;
                }
                return m_Material;
            }
            set
            {
                m_Material = value;
                m_OwnMaterial = true;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();

        internal Material() { }

        public Color color { get; set; } = Color.white;

        public void SetTextureOffset(string name, Vector2 value) { m_Offsets[name] = value; }
        public Vector2 GetTextureOffset(string name) => m_Offsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero;

        internal Material Copy()
        {
            var copy = new Material { color = color, m_Name = m_Name };
            foreach (var kv in m_Offsets) copy.m_Offsets[kv.Key] = kv.Value;
            return copy;
        }
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { m_Name = name; }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { m_Name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        [NonSerialized] public AudioClip lastPlayed;
        [NonSerialized] public int playCount;

        [field: NonSerialized] public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            lastPlayed = clip;
            playCount++;
        }

        public void Stop() { isPlaying = false; }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            lastPlayed = clip;
            playCount++;
        }
    }

    public class ParticleSystem : Component
    {
        [field: NonSerialized] public bool isPlaying { get; private set; }

        public void Play() => Play(true);

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren)) ps.isPlaying = true;
        }

        public void Stop()
        {
            foreach (ParticleSystem ps in Systems(true)) ps.isPlaying = false;
        }

        ParticleSystem[] Systems(bool withChildren) =>
            withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
    }

    public class Camera : Behaviour
    {
        public const float pixelsPerUnit = 20f;

        /// <summary>
        /// Falls back to the first enabled, active camera when none is tagged MainCamera, whereas
        /// Unity's Camera.main returns null then.
        /// </summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Component c in EngineLoop.components)
                {
                    if (c is not Camera cam || cam.m_Destroyed || !cam.enabled || !cam.m_GameObject.activeInHierarchy) continue;
                    if (cam.m_GameObject.tag == "MainCamera") return cam;
                    first ??= cam;
                }
                return first;
            }
        }

        /// <summary>
        /// Maps at a fixed 20 pixels per unit around the screen centre and ignores rotation and
        /// projection, unlike Unity. For example, a point 2 units right of the camera lands at x =
        /// 640 + 40 = 680.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            return new Vector3(Screen.width / 2f + (position.x - cam.x) * pixelsPerUnit,
                Screen.height / 2f + (position.y - cam.y) * pixelsPerUnit, position.z - cam.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 cam = transform.position;
            return new Ray(new Vector3(cam.x + (position.x - Screen.width / 2f) / pixelsPerUnit,
                cam.y + (position.y - Screen.height / 2f) / pixelsPerUnit, cam.z), Vector3.forward);
        }
    }

    /// <summary>
    /// Fixed at 1280 by 720, whereas Unity reports the real window size.
    /// </summary>
    public static class Screen
    {
        public static int width => 1280;
        public static int height => 720;
    }

    public static class Application
    {
        public static string lastOpenedURL;

        /// <summary>
        /// Only records the URL, where Unity opens it; Quit below does nothing, unlike Unity, which
        /// quits the player.
        /// </summary>
        public static void OpenURL(string url) { lastOpenedURL = url; }
        public static void Quit() { }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message ?? "Null");
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + (message ?? "Null"));

        public static void LogError(object message)
        {
            string text = "Error: " + (message ?? "Null");
            Console.Error.WriteLine(text);
            EngineLoop.Errors.Add(text);
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }

        public string text { get; }
    }
}
