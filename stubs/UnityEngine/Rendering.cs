// Engine stand-in: materials, shaders, renderers, sprites, the cursor, sound and particles. Nothing
// is drawn or played; each keeps the state the scripts set and read.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        // A shader the host made known, else null.
        public static Shader Find(string name) => Engine.shaders.TryGetValue(name, out var s) ? s : null;

        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
            return id;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<int, object> properties = new Dictionary<int, object>();

        public Material(Shader shader) { name = shader.name; }
        internal Material(Material source) { name = source.name; properties = new Dictionary<int, object>(source.properties); }

        public void SetColor(string name, Color value) => properties[Shader.PropertyToID(name)] = value;
        public Color GetColor(string name) => properties.TryGetValue(Shader.PropertyToID(name), out var v) ? (Color)v : default;
        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public void SetFloat(int nameID, float value) => properties[nameID] = value;
        public float GetFloat(string name) => properties.TryGetValue(Shader.PropertyToID(name), out var v) ? (float)v : 0;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        bool ownMaterial;

        // Setting stores the material; the first read after that gives the renderer its own copy.
        public Material material
        {
            get
            {
                if (!ownMaterial && sharedMaterial != null)
                {
                    sharedMaterial = new Material(sharedMaterial);
                    ownMaterial = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                ownMaterial = false;
            }
        }
    }

    public class Texture2D : Object { }

    public class Sprite : Object { }

    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor
    {
        /// <summary>
        /// Does nothing, unlike Unity, which changes the cursor image.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1;
        public float time;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Only sets the flag, and time never advances, unlike Unity, where playing needs a clip
        /// and moves time forward.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (var call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}
