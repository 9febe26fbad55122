// Stand-in for Unity's rendering types (Camera, Renderer kinds, Material, Shader, textures, Sprite, MeshFilter, Canvas, Light, LightProbeGroup).
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    /// <summary>Nothing is drawn. <see cref="main"/> is the first enabled camera tagged "MainCamera" among the active
    /// objects; the projection is a perspective one (fieldOfView vertical, Screen's aspect).</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float farClipPlane { get; set; } = 1000f;
        public RenderTexture targetTexture { get; set; }

        public static Camera main
        {
            get
            {
                foreach (var camera in FindObjectsOfType<Camera>())
                    if (camera.enabled && camera.CompareTag("MainCamera")) return camera;
                return null;
            }
        }

        /// <summary>
        /// Empty in this stub, so nothing is drawn and a targetTexture keeps its contents; Unity
        /// renders the camera's view into that texture, or to the screen when none is set.
        /// </summary>
        public void Render() { }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var local = transform.InverseTransformPoint(position);
            float halfHeight = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * local.z;
            float halfWidth = halfHeight * Screen.width / Screen.height;
            return new Vector3(0.5f + 0.5f * local.x / halfWidth, 0.5f + 0.5f * local.y / halfHeight, local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var viewport = WorldToViewportPoint(position);
            return new Vector3(viewport.x * Screen.width, viewport.y * Screen.height, viewport.z);
        }
    }

    public class Canvas : Behaviour { }
    public class LightProbeGroup : Behaviour { }
    public class MeshFilter : Component { }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }

    /// <summary>Reading material/materials first gives the renderer its own copies of shared materials, as in Unity,
    /// so changing them leaves the asset and other renderers alone.</summary>
    public class Renderer : Component
    {
        private Material[] _materials = new Material[0];

        public bool enabled { get; set; } = true;

        public Material[] materials
        {
            get
            {
                var own = (Material[])_materials.Clone();
                for (int i = 0; i < own.Length; i++)
                    if (own[i] != null && own[i].owner != this) own[i] = new Material(own[i]) { owner = this };
                _materials = own;
                return (Material[])own.Clone();
            }
            set => _materials = (Material[])value.Clone();
        }

        public Material material
        {
            get { var all = materials; return all.Length > 0 ? all[0] : null; }
            set { var all = _materials.Length > 0 ? (Material[])_materials.Clone() : new Material[1]; all[0] = value; _materials = all; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
    }

    /// <summary>Holds the values set on it, keyed by Shader.PropertyToID (texture scales under "name_ST").</summary>
    public class Material : Object
    {
        internal Renderer owner;
        public Shader shader { get; set; }
        public Dictionary<int, object> properties = new Dictionary<int, object>();

        private Material() { }  // a material asset loaded from Resources
        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            properties = new Dictionary<int, object>(source.properties);
        }

        public void SetFloat(int nameID, float value) => properties[nameID] = value;
        public void SetTextureScale(string name, Vector2 value) => properties[Shader.PropertyToID(name + "_ST")] = value;
    }

    /// <summary>Find knows the shaders that have been created (and named), none by default.</summary>
    public class Shader : Object
    {
        private static readonly List<Shader> All = new List<Shader>();

        public Shader() { All.Add(this); }

        public static Shader Find(string name) => All.Find(s => s != null && s.name == name);
        public static int PropertyToID(string name) => Animator.StringToHash(name);
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// The depth argument is ignored here; in Unity it sets the bits of the depth buffer (0,
        /// 16, 24 or 32).
        /// </summary>
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public static RenderTexture active { get; set; }
    }

    /// <summary>Nothing is rendered, so the pixels are black: ReadPixels keeps them, the encoders write a black PNG
    /// (EncodeToJPG too, as there is no JPEG encoder; LoadImage reads either by content, taking only the size).</summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// mipChain is ignored: the texture holds one level only, so for a 4x4 RGBA32 texture
        /// GetRawTextureData gives 64 bytes, where Unity also appends the smaller mip levels when a
        /// chain was asked for.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
        }

        public TextureFormat format { get; private set; }
        private int BytesPerPixel => format == TextureFormat.RGB24 ? 3 : 4;

        public void ReadPixels(Rect source, int destX, int destY) { }
        public byte[] GetRawTextureData() => new byte[width * height * BytesPerPixel];
        public byte[] EncodeToJPG() => EncodeToPNG();

        public byte[] EncodeToPNG()
        {
            var pixels = new MemoryStream();
            using (var zlib = new ZLibStream(pixels, CompressionLevel.Fastest, true))
                zlib.Write(new byte[(width * BytesPerPixel + 1) * height]);  // each row: filter 0, then black pixels
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new MemoryStream();
            header.Write(BigEndian(width));
            header.Write(BigEndian(height));
            header.Write(new byte[] { 8, (byte)(format == TextureFormat.RGB24 ? 2 : 6), 0, 0, 0 });
            Chunk(png, "IHDR", header.ToArray());
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        /// <summary>Takes the image's size from a PNG header or a JPEG frame header.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data.Length >= 24 && data[0] == 137 && data[1] == 'P')
                return SetSize(data, 16, 20, 4);
            if (data.Length > 3 && data[0] == 0xFF && data[1] == 0xD8)
                for (int i = 2; i + 8 < data.Length && data[i] == 0xFF; i += 2 + (data[i + 2] << 8 | data[i + 3]))
                    if (data[i + 1] >= 0xC0 && data[i + 1] <= 0xC3) return SetSize(data, i + 7, i + 5, 2);
            return false;
        }

        private bool SetSize(byte[] data, int widthAt, int heightAt, int length)
        {
            width = ReadBigEndian(data, widthAt, length);
            height = ReadBigEndian(data, heightAt, length);
            return true;
        }

        private static int ReadBigEndian(byte[] data, int at, int length)
        {
            int value = 0;
            for (int i = 0; i < length; i++) value = value << 8 | data[at + i];
            return value;
        }

        private static byte[] BigEndian(int value) => new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };

        private static void Chunk(Stream png, string type, byte[] data)
        {
            var typed = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type).CopyTo(typed, 0);
            data.CopyTo(typed, 4);
            png.Write(BigEndian(data.Length));
            png.Write(typed);
            png.Write(BigEndian((int)Crc32.Compute(typed)));
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        /// <summary>
        /// The pivot is dropped in this stub, unlike Unity, whose sprite keeps it.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }

    /// <summary>CRC-32 (as in PNG), also the hash behind Animator.StringToHash and Shader.PropertyToID.</summary>
    internal static class Crc32
    {
        private static readonly uint[] Table = new uint[256];

        static Crc32()
        {
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                Table[n] = c;
            }
        }

        public static uint Compute(byte[] bytes)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in bytes) crc = Table[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFF;
        }
    }
}
