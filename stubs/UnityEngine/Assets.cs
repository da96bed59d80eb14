// Stand-in for UnityEngine's asset types (Sprite, Texture, Texture2D, RenderTexture, Material, AudioClip, TextAsset, Mesh,
// AnimationClip, RuntimeAnimatorController, AnimationCurve) and ImageConversion: they hold their data and draw nothing.
using System;
using System.IO;
using System.IO.Compression;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }

        public virtual int height { get; set; }

        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    public class Texture2D : Texture
    {
        private Color[] _pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            // textureFormat and mipChain are ignored: pixels are always held as Color values and
            // no mipmaps are made.
            Resize(width, height);
        }

        internal void Resize(int w, int h)
        {
            width = w;
            height = h;
            _pixels = new Color[Math.Max(0, w * h)];
        }

        public Color GetPixel(int x, int y)
        {
            // Out-of-range coordinates give Color.clear here and SetPixel drops them, unlike
            // Unity, which clamps or repeats them by the texture's wrap mode.
            if (x < 0 || y < 0 || x >= width || y >= height) return Color.clear;
            return _pixels[y * width + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= width || y >= height) return;
            _pixels[y * width + x] = color;
        }

        public void Apply() { }

        // Nothing is rendered: the pixels read from the screen are black.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    SetPixel(destX + x, destY + y, Color.black);
                }
            }
        }
    }

    public static class ImageConversion
    {
        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            var raw = new MemoryStream();
            for (int y = tex.height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < tex.width; x++)
                {
                    Color32 c = tex.GetPixel(x, y);
                    raw.WriteByte(c.r);
                    raw.WriteByte(c.g);
                    raw.WriteByte(c.b);
                    raw.WriteByte(c.a);
                }
            }
            var compressed = new MemoryStream();
            using (var z = new ZLibStream(compressed, CompressionLevel.Fastest, true))
            {
                raw.Position = 0;
                raw.CopyTo(z);
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new MemoryStream();
            WriteInt(header, tex.width);
            WriteInt(header, tex.height);
            header.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
            WriteChunk(png, "IHDR", header.ToArray());
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        // Reads the size of a PNG; the pixels stay blank.
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            // Only PNG data is accepted, checked by the letters of its signature; Unity also loads
            // JPG data, which here returns false.
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            tex.Resize(ReadInt(data, 16), ReadInt(data, 20));
            return true;
        }

        private static int ReadInt(byte[] data, int at)
        {
            return (data[at] << 24) | (data[at + 1] << 16) | (data[at + 2] << 8) | data[at + 3];
        }

        private static void WriteInt(Stream s, int value)
        {
            s.WriteByte((byte)(value >> 24));
            s.WriteByte((byte)(value >> 16));
            s.WriteByte((byte)(value >> 8));
            s.WriteByte((byte)value);
        }

        private static void WriteChunk(Stream s, string type, byte[] data)
        {
            WriteInt(s, data.Length);
            byte[] typeBytes = Encoding.ASCII.GetBytes(type);
            s.Write(typeBytes, 0, 4);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in Concat(typeBytes, data))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            WriteInt(s, (int)~crc);
        }

        private static IEnumerable<byte> Concat(byte[] a, byte[] b)
        {
            foreach (byte x in a) yield return x;
            foreach (byte x in b) yield return x;
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        public static RenderTexture active { get; set; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        public Vector2 pivot { get; private set; }

        public float pixelsPerUnit { get; private set; } = 100f;

        internal static Sprite Blank(string name)
        {
            var tex = new Texture2D(1, 1) { name = name };
            Sprite sprite = Create(tex, new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit };
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

        public Material() { }

        public Material(Material source)
        {
            if (source == null) return;
            // mainTexture is not copied here, unlike Unity, whose copy carries over all of the
            // source's properties, its textures included.
            color = source.color;
            mainTextureOffset = source.mainTextureOffset;
            foreach (KeyValuePair<string, float> pair in source._floats) _floats[pair.Key] = pair.Value;
        }

        public Color color { get; set; } = Color.white;

        public Texture mainTexture { get; set; }

        public Vector2 mainTextureOffset { get; set; }

        // A blank material has the properties of Unity's default sprite shader.
        public bool HasProperty(string name) { return name == "_Color" || name == "_MainTex" || _floats.ContainsKey(name); }

        public void SetFloat(string name, float value) { _floats[name] = value; }

        public float GetFloat(string name)
        {
            float value;
            return _floats.TryGetValue(name, out value) ? value : 0f;
        }
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }

        public int samples { get; internal set; }

        public int frequency { get; internal set; } = 44100;
    }

    public class TextAsset : Object
    {
        private readonly byte[] _bytes;

        public TextAsset() : this("") { }

        public TextAsset(string text) { _bytes = Encoding.UTF8.GetBytes(text ?? ""); }

        internal TextAsset(byte[] bytes) { _bytes = bytes; }

        public string text
        {
            get
            {
                int skip = _bytes.Length >= 3 && _bytes[0] == 0xEF && _bytes[1] == 0xBB && _bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(_bytes, skip, _bytes.Length - skip);
            }
        }

        public byte[] bytes { get { return (byte[])_bytes.Clone(); } }

        public override string ToString() { return text; }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];

        public int vertexCount { get { return vertices == null ? 0 : vertices.Length; } }

        /// <summary>
        /// No normals are computed here, unlike Unity, which fills the mesh's normals from its
        /// triangles.
        /// </summary>
        public void RecalculateNormals() { }
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }

        // Its animation events: the message sent and the time it is sent at (see Animator).
        [Newtonsoft.Json.JsonProperty("events")]
        internal Dictionary<string, float> Events = new Dictionary<string, float>();
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    [Serializable]
    public class AnimationCurve
    {
    }
}
