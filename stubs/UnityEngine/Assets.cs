// Stand-in for the Unity engine: art and data assets (blank placeholders) and Resources.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; } = 1;
        public virtual int height { get; set; } = 1;
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; }
        public float mipMapBias { get; set; }
    }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        public bool LoadImage(byte[] data)
        {
            // a PNG's size is in its header (IHDR: width and height, big-endian, at bytes 16 and 20)
            if (data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            }
            return data != null && data.Length > 0;
        }
        public void Apply() { }
        public byte[] EncodeToPNG() { return new byte[0]; }
        public static Texture2D whiteTexture { get { return new Texture2D(4, 4) { name = "white" }; } }
    }
    public class RenderTexture : Texture { public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; } }
    public class Cubemap : Texture { }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; } = new Texture2D();
        public Rect rect { get { return new Rect(0, 0, texture.width, texture.height); } }
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(texture.width, texture.height, 0f)); } }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, name = texture?.name }; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return Create(texture, rect, pivot); }
    }

    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
        public static int PropertyToID(string name) { return name.GetHashCode(); }
        public static void SetGlobalColor(string name, Color value) { }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source?.shader; color = source?.color ?? Color.white; }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        public int renderQueue { get; set; }
        public void SetColor(string name, Color value) { props[name] = value; if (name == "_Color") color = value; }
        public Color GetColor(string name) { return props.TryGetValue(name, out var v) ? (Color)v : color; }
        public void SetFloat(string name, float value) { props[name] = value; }
        public float GetFloat(string name) { return props.TryGetValue(name, out var v) ? (float)v : 0f; }
        public void SetInt(string name, int value) { props[name] = value; }
        public void SetTexture(string name, Texture value) { props[name] = value; }
        public Texture GetTexture(string name) { return props.TryGetValue(name, out var v) ? (Texture)v : null; }
        public void SetTextureOffset(string name, Vector2 value) { props[name + "_ST"] = value; if (name == "_MainTex") mainTextureOffset = value; }
        public Vector2 GetTextureOffset(string name) { return props.TryGetValue(name + "_ST", out var v) ? (Vector2)v : Vector2.zero; }
        public void SetTextureScale(string name, Vector2 value) { props[name + "_Scale"] = value; }
        public bool HasProperty(string name) { return true; }
        public void EnableKeyword(string keyword) { }
        public void DisableKeyword(string keyword) { }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Bounds bounds { get; set; }
        public void RecalculateBounds() { }
    }

    public class Font : Object { }
    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; set; } = "";
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type type)
        {
            if (type == typeof(TextAsset))
            {
                var file = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", path);
                foreach (var ext in new[] { "", ".txt", ".xml", ".json", ".bytes", ".csv" })
                    if (System.IO.File.Exists(file + ext)) return new TextAsset(System.IO.File.ReadAllText(file + ext)) { name = path };
            }
            return null;
        }
        public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }
    }
}
