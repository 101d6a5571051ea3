// Stand-in for the game engine's built-in components and assets: Animator (the animation's stand-in:
// triggers are recorded and printed), AudioClip, AudioSource (the audio device's stand-in: Play prints the
// clip), Renderer, Material, Collider, Camera, CanvasGroup, Texture2D (with PNG encoding) and Sprite.
using System.IO.Compression;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> s_Names = new Dictionary<int, string>();
        readonly HashSet<int> m_Triggers = new HashSet<int>();

        public static int StringToHash(string name)
        {
            int hash = 17;
            foreach (char c in name ?? string.Empty) hash = hash * 31 + c;
            s_Names[hash] = name;
            return hash;
        }

        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }

        /// <summary>
        /// An id that StringToHash never produced throws KeyNotFoundException at the s_Names
        /// lookup, whereas Unity only logs a warning that the parameter does not exist. The ids
        /// also come from the 17-and-31 character sum in StringToHash, so their values differ from
        /// Unity's.
        /// </summary>
        public void SetTrigger(int id)
        {
            m_Triggers.Add(id);
            Console.WriteLine("[animator] " + this.name + ": " + s_Names[id]);
        }

        public void ResetTrigger(int id) { m_Triggers.Remove(id); }

        /// <summary>
        /// A trigger reads as set until it is reset; with no controller asset nothing consumes it.
        /// </summary>
        public bool GetBool(string name) { return m_Triggers.Contains(StringToHash(name)); }
        public bool GetBool(int id) { return m_Triggers.Contains(id); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
    }

    /// <summary>
    /// With no controller asset the animator is in no named state.
    /// </summary>
    public struct AnimatorStateInfo
    {
        public bool IsName(string name) { return false; }
    }

    public sealed class AudioClip : Object
    {
        float[] m_Data;

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return (float)samples / frequency; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, m_Data = new float[lengthSamples * channels] };
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            Array.Copy(data, 0, m_Data, offsetSamples * channels, Math.Min(data.Length, m_Data.Length - offsetSamples * channels));
            return true;
        }

        public bool GetData(float[] data, int offsetSamples)
        {
            Array.Copy(m_Data, offsetSamples * channels, data, 0, Math.Min(data.Length, m_Data.Length - offsetSamples * channels));
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool playOnAwake = true, loop, bypassReverbZones, spatialize, spatializePostEffects;
        public float spatialBlend, dopplerLevel = 1f;
        public Audio.AudioMixerGroup outputAudioMixerGroup;

        /// <summary>
        /// isPlaying is set only by Play and never turns false when a clip would end. In Unity it
        /// drops to false once a non-looping clip finishes.
        /// </summary>
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
            Console.WriteLine("[audio] " + name + " plays " + (clip != null ? clip.name : "nothing") + " at volume " + volume);
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public float GetFloat(string name) { return m_Floats.TryGetValue(name, out var v) ? v : 0f; }
    }

    public class Renderer : Component
    {
        Material m_Material;

        /// <summary>
        /// Each renderer has a material of its own.
        /// </summary>
        public Material material { get { return m_Material ?? (m_Material = new Material { name = name + " (Instance)" }); } }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class Collision { }

    public class Camera : Behaviour
    {
        /// <summary>
        /// The first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get { return EngineHost.Engine.Objects().Where(go => go.tag == "MainCamera" && go.activeInHierarchy).Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true, blocksRaycasts = true;
    }

    public class Sprite : Object { }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public class Texture2D : Object
    {
        readonly Color[] m_Pixels;

        public int width { get; private set; }
        public int height { get; private set; }

        /// <summary>
        /// textureFormat and mipChain are ignored here, and every pixel is kept as a float Color.
        /// Unity stores the given format and builds mipmaps when mipChain is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat = TextureFormat.RGBA32, bool mipChain = true)
        {
            this.width = width;
            this.height = height;
            m_Pixels = new Color[width * height];
        }

        /// <summary>
        /// Coordinates outside the texture repeat, as with the default wrap mode.
        /// </summary>
        public void SetPixel(int x, int y, Color color) { m_Pixels[Index(x, y)] = color; }
        public Color GetPixel(int x, int y) { return m_Pixels[Index(x, y)]; }

        int Index(int x, int y) { return ((y % height + height) % height) * width + (x % width + width) % width; }

        /// <summary>
        /// An empty body, because pixels are read straight from m_Pixels. Unity's Apply uploads the
        /// changed pixels to the GPU.
        /// </summary>
        public void Apply() { }

        /// <summary>
        /// Reads the screen into the texture; the renderer's stand-in draws nothing, so the pixels are blank.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, Color.black);
            }
        }

        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    var c = GetPixel(x, y);
                    foreach (float f in new[] { c.r, c.g, c.b, c.a }) raw.WriteByte((byte)Math.Round(Mathf.Clamp01(f) * 255));
                }
            }
            var idat = new MemoryStream();
            using (var z = new ZLibStream(idat, CompressionLevel.Fastest, true)) raw.WriteTo(z);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            BigEndian(header, 0, width);
            BigEndian(header, 4, height);
            header[8] = 8;
            header[9] = 6;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", idat.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void BigEndian(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var b = new byte[data.Length + 12];
            BigEndian(b, 0, data.Length);
            for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
            data.CopyTo(b, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < b.Length - 4; i++)
            {
                crc ^= b[i];
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (0 - (crc & 1)));
            }
            BigEndian(b, b.Length - 4, (int)~crc);
            s.Write(b);
        }
    }
}
