// Stand-in for Unity's input, assets and I/O (UnityEngine): Input and KeyCode, Resources, JsonUtility, WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape, Space, Alpha0, Alpha1, Alpha2, Alpha3, A, B, G, L, S, U
    }

    // Held state as the host gives it each frame; Down and Up compare it with the frame before.
    public static class Input
    {
        static HashSet<KeyCode> keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();
        static bool mouse, lastMouse;
        static Dictionary<string, float> axes = new Dictionary<string, float>();

        public static void SetFrame(IEnumerable<KeyCode> heldKeys, bool mouseButton0, IDictionary<string, float> heldAxes)
        {
            lastKeys = keys;
            keys = new HashSet<KeyCode>(heldKeys);
            lastMouse = mouse;
            mouse = mouseButton0;
            axes = new Dictionary<string, float>(heldAxes);
        }

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !lastKeys.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !keys.Contains(key) && lastKeys.Contains(key);
        /// <summary>
        /// Only button 0 is tracked, so any other index reads false, whereas Unity also reports
        /// buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && mouse;
        public static bool GetMouseButtonDown(int button) => button == 0 && mouse && !lastMouse;
        public static bool GetMouseButtonUp(int button) => button == 0 && !mouse && lastMouse;
        /// <summary>
        /// An axis the host did not supply reads 0 here, whereas Unity throws for an axis that is
        /// not set up.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;
    }

    // Materials are read from Resources/*.mat beside the assembly; prefabs are registered by the host.
    public static class Resources
    {
        public static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
        static readonly Dictionary<string, Material> materials = new Dictionary<string, Material>();
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static void ClearCache() => materials.Clear();

        public static Object Load(string path)
        {
            if (prefabs.TryGetValue(path, out Object prefab)) return prefab;
            return LoadMaterial(Path.Combine(Root, path + ".mat"));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object o = Load(path);
            return systemTypeInstance.IsInstanceOfType(o) ? o : null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir, "*.mat").OrderBy(f => f, StringComparer.Ordinal)
                .Select(LoadMaterial).OfType<T>().ToArray();
        }

        static Material LoadMaterial(string file)
        {
            file = Path.GetFullPath(file);
            if (materials.TryGetValue(file, out Material m)) return m;
            if (!File.Exists(file)) return null;
            string text = File.ReadAllText(file);
            m = new Material(Shader.Find("Standard")) { name = Regex.Match(text, @"m_Name:\s*(.*)").Groups[1].Value.Trim() };
            Match c = Regex.Match(text, @"_Color:\s*\{r:\s*([\d.]+),\s*g:\s*([\d.]+),\s*b:\s*([\d.]+),\s*a:\s*([\d.]+)\}");
            if (c.Success)
                m.color = new Color(F(c.Groups[1].Value), F(c.Groups[2].Value), F(c.Groups[3].Value), F(c.Groups[4].Value));
            return materials[file] = m;
        }

        static float F(string s) => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
    }

    // Public fields only, as Unity's serializer.
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver
            {
                Modifiers = { info => { foreach (var p in info.Properties.Where(p => !(p.AttributeProvider is System.Reflection.FieldInfo)).ToList()) info.Properties.Remove(p); } }
            }
        };

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    // Reads file:// and loopback http URLs at once.
    public class WWW : IDisposable
    {
        public byte[] bytes { get; private set; }
        public string error { get; }

        /// <summary>
        /// The request completes inside the constructor and any non-loopback host fails, unlike
        /// Unity's WWW, which loads asynchronously from any host.
        /// </summary>
        public WWW(string url)
        {
            try
            {
                var uri = new Uri(url);
                if (uri.IsFile) bytes = File.ReadAllBytes(uri.LocalPath);
                else if (uri.IsLoopback) bytes = new HttpClient().GetByteArrayAsync(uri).GetAwaiter().GetResult();
                else error = "Cannot resolve destination host";
            }
            catch (Exception e) { error = e.Message; }
        }

        // Decodes the image and resizes the texture to it; Unity's textures start at the bottom row.
        public void LoadImageIntoTexture(Texture2D texture)
        {
            if (bytes == null) return;
            var image = StbImageSharp.ImageResult.FromMemory(bytes, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            texture.Reinitialize(image.Width, image.Height);
            for (int y = 0; y < image.Height; y++)
                for (int x = 0; x < image.Width; x++)
                {
                    int i = ((image.Height - 1 - y) * image.Width + x) * 4;
                    texture.SetPixel(x, y, new Color(image.Data[i] / 255f, image.Data[i + 1] / 255f, image.Data[i + 2] / 255f, image.Data[i + 3] / 255f));
                }
        }

        // Releases the downloaded data.
        public void Dispose() { bytes = null; }
    }
}
