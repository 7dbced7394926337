// Stand-in for Unity's rendering, animation, particle, audio and text components (UnityEngine, UnityEngine.UI): state only, there is no renderer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        public static Shader Find(string name)
        {
            // Any name gives a shader, made and cached on the first request; Unity returns null
            // for a shader it cannot find.
            if (!shaders.TryGetValue(name, out Shader s)) shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        public Shader shader;
        public Texture mainTexture;
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly List<string> keywords = new List<string>();

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            mainTexture = source.mainTexture;
            colors = new Dictionary<string, Color>(source.colors);
            keywords = new List<string>(source.keywords);
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Color GetColor(string property) => colors.TryGetValue(property, out Color c) ? c : Color.white;
        public void SetColor(string property, Color value) => colors[property] = value;
        public void EnableKeyword(string keyword) { if (!keywords.Contains(keyword)) keywords.Add(keyword); }
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);
    }

    public class Renderer : Component
    {
        Material shared, instance;
        public bool enabled = true;

        public Material sharedMaterial { get => shared; set { shared = value; instance = null; } }

        // The first read makes this renderer its own copy of the material, kept until a material is assigned.
        public Material material
        {
            get
            {
                if (instance == null && shared != null) shared = instance = new Material(shared) { name = shared.name + " (Instance)" };
                return instance;
            }
            set => sharedMaterial = value;
        }

        internal override Component Fresh() { instance = null; return this; }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        internal override Component Fresh() { positions = (Vector3[])positions.Clone(); return base.Fresh(); }
    }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0], norms = new Vector3[0];
        Vector2[] uvs = new Vector2[0];
        int[] tris = new int[0];

        public Vector3[] vertices
        {
            get => (Vector3[])verts.Clone();
            set
            {
                if (tris.Any(i => i >= value.Length)) Debug.LogError("Mesh.vertices is too small. The supplied vertex array has less vertices than are referenced by the triangles array.");
                else verts = (Vector3[])value.Clone();
            }
        }

        public Vector3[] normals { get => (Vector3[])norms.Clone(); set { if (SameSize(value.Length, "normals")) norms = (Vector3[])value.Clone(); } }
        public Vector2[] uv { get => (Vector2[])uvs.Clone(); set { if (SameSize(value.Length, "uv")) uvs = (Vector2[])value.Clone(); } }

        public int[] triangles
        {
            get => (int[])tris.Clone();
            set
            {
                if (value.Length % 3 != 0 || value.Any(i => i < 0 || i >= verts.Length)) Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices.");
                else tris = (int[])value.Clone();
            }
        }

        public int vertexCount => verts.Length;

        bool SameSize(int length, string what)
        {
            if (length == 0 || length == verts.Length) return true;
            Debug.LogError("Mesh." + what + " is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
            return false;
        }

        public void Clear() { verts = new Vector3[0]; norms = new Vector3[0]; uvs = new Vector2[0]; tris = new int[0]; }
        /// <summary>
        /// Empty body: this stub keeps no bounds, while Unity recomputes the mesh's bounding volume
        /// from its vertices.
        /// </summary>
        public void RecalculateBounds() { }

        internal Mesh Copy() => new Mesh { name = name, verts = verts, norms = norms, uvs = uvs, tris = tris };
    }

    public class MeshFilter : Component
    {
        Mesh meshField;
        bool owned;

        // Keeps one instance of its own, made on the first read.
        public Mesh mesh
        {
            get
            {
                if (!owned) { meshField = meshField == null ? new Mesh() : meshField.Copy(); owned = true; }
                return meshField;
            }
            set { meshField = value; owned = true; }
        }

        internal override Component Fresh() { owned = false; return this; }
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public enum TextureFormat { RGB24, DXT1 }

    public class Texture2D : Texture
    {
        internal Color[] pixels;

        public Texture2D(int width, int height) { Reinitialize(width, height); }
        /// <summary>
        /// The format and mip chain are ignored, and pixels are always held as Color values,
        /// whereas Unity allocates the texture in the requested format.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        internal void Reinitialize(int w, int h) { width = w; height = h; pixels = Enumerable.Repeat(Color.white, w * h).ToArray(); }

        public Color GetPixel(int x, int y) => pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];
        public void SetPixel(int x, int y, Color c) => pixels[y * width + x] = c;
        /// <summary>
        /// Does nothing, since pixels set here are read straight back; Unity uploads the changed
        /// pixels to the GPU at this call.
        /// </summary>
        public void Apply() { }

        // Copies from RenderTexture.active, which holds the clear colour of the camera drawing into it.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            Color c = RenderTexture.active != null ? RenderTexture.active.clearColor : Color.black;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    if (destX + x < width && destY + y < height) SetPixel(destX + x, destY + y, c);
        }

        public byte[] EncodeToPNG()
        {
            var data = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[(height - 1 - y) * width + x];
                    int i = (y * width + x) * 4;
                    data[i] = ToByte(c.r); data[i + 1] = ToByte(c.g); data[i + 2] = ToByte(c.b); data[i + 3] = ToByte(c.a);
                }
            using (var stream = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WritePng(data, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
                return stream.ToArray();
            }
        }

        static byte ToByte(float f) => (byte)Math.Round(Mathf.Clamp01(f) * 255);
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        internal Color clearColor = Color.black;
        /// <summary>
        /// Depth is ignored, and there is no buffer behind this texture, only the clear colour a
        /// camera leaves in it; Unity allocates a depth buffer of that size.
        /// </summary>
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Camera : Behaviour
    {
        Color background = Color.black;
        RenderTexture target;
        public bool allowHDR = true;

        public Color backgroundColor { get => background; set { background = value; if (target != null) target.clearColor = value; } }
        public RenderTexture targetTexture { get => target; set { target = value; if (value != null) value.clearColor = background; } }

        public static Camera main =>
            EngineHost.sceneObjects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
                .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Animator : Behaviour
    {
        public readonly Dictionary<string, KeyValuePair<float, string>> events = new Dictionary<string, KeyValuePair<float, string>>();
        public readonly List<string> triggers = new List<string>();
        public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        // A clip that the host gave an event calls it through SendMessage when the clip ends.
        public void SetTrigger(string name)
        {
            // Triggers stay in this list for good and no state machine runs, whereas Unity resets
            // a trigger once a transition consumes it.
            triggers.Add(name);
            if (events.TryGetValue(name, out var e))
                EngineHost.AddTimer(this, null, e.Key, () => { if (gameObject.activeInHierarchy) gameObject.SendMessage(e.Value); });
        }

        public void SetBool(string name, bool value) => bools[name] = value;
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear }

    public struct MinMaxGradient
    {
        public Color color;
        public static implicit operator MinMaxGradient(Color c) => new MinMaxGradient { color = c };
    }

    public class ParticleSystem : Component
    {
        public float duration = 5f;
        public Color startColor = Color.white;
        public bool isPlaying { get; private set; }

        public struct MainModule
        {
            internal ParticleSystem system;
            public float duration => system.duration;
            public MinMaxGradient startColor { get => system.startColor; set => system.startColor = value.color; }
        }

        public MainModule main => new MainModule { system = this };
        public void Play() => isPlaying = true;
        /// <summary>
        /// Play and Stop only flip isPlaying. No particles are emitted, and the withChildren and
        /// stop-behaviour arguments are ignored, so child systems are untouched and nothing is
        /// cleared, unlike Unity.
        /// </summary>
        public void Play(bool withChildren) => Play();
        public void Stop() => isPlaying = false;
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) => Stop();
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        /// <summary>
        /// Prints a console line instead of playing the clip, and isPlaying is left as it is.
        /// </summary>
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("AUDIO " + name + ": " + (clip == null ? "none" : clip.name));
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }
}
