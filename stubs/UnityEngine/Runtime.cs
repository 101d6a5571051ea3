// Stand-in for the game engine's runtime services: Time, Debug (to the console), Input, PlayerPrefs (kept
// in memory), Resources (reading the Resources folder copied beside the build), Screen, Application, Canvas,
// AudioMixerGroup, the assertions namespace and the attributes that scripts carry.
using System.Reflection;
using System.Text.Json;
using EngineHost;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get { return Engine.DeltaTime; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        /// <summary>
        /// Warnings and errors go to the same console output as Log and differ only by their
        /// prefix, unlike Unity, which records each message at its own log level.
        /// </summary>
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public enum KeyCode { None = 0, H = 104, S = 115 }

    public static class Input
    {
        /// <summary>
        /// True during the frame in which the key was released.
        /// </summary>
        public static bool GetKeyUp(KeyCode key) { return Engine.KeysUp.Contains(key); }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> s_Strings = new Dictionary<string, string>();

        public static string GetString(string key, string defaultValue) { return s_Strings.TryGetValue(key, out var v) ? v : defaultValue; }
        public static void SetString(string key, string value) { s_Strings[key] = value; }
        public static void DeleteAll() { s_Strings.Clear(); }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 640 by 360 whatever the display, unlike Unity, where Screen.width
        /// and Screen.height give the current resolution of the window or game view.
        /// </summary>
        public static int width { get { return 640; } }
        public static int height { get { return 360; } }
    }

    public static class Application
    {
        /// <summary>
        /// Sends OnApplicationQuit to every script; the host then exits.
        /// </summary>
        public static void Quit()
        {
            foreach (var go in Engine.Objects().ToArray())
            {
                foreach (var b in go.GetComponents<MonoBehaviour>().Where(b => b.m_Awoken))
                {
                    Engine.Call(b, Engine.FindMethod(b.GetType(), "OnApplicationQuit", 0), null);
                }
            }
            Engine.QuitRequested = true;
        }
    }

    public sealed class Canvas : Behaviour
    {
        /// <summary>
        /// Layout is computed when set here, so there is nothing to bring up to date.
        /// </summary>
        public static void ForceUpdateCanvases() { }
    }

    /// <summary>
    /// Loads assets by path under the Resources folder beside the build: .wav files as AudioClips, .json
    /// files as ScriptableObjects with those field values. Each path is loaded once.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T Load<T>(string path) where T : Object
        {
            var folder = Path.GetDirectoryName(Path.Combine(Root, path));
            var file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            return file == null ? null : LoadFile(file, typeof(T)) as T;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).OrderBy(f => f).Select(f => LoadFile(f, typeof(T)) as T).Where(o => o != null).ToArray();
        }

        static Object LoadFile(string file, Type type)
        {
            if (s_Loaded.TryGetValue(file, out var loaded)) return loaded;
            Object asset = null;
            if (file.EndsWith(".wav") && type.IsAssignableFrom(typeof(AudioClip))) asset = ReadWav(file);
            if (file.EndsWith(".json") && typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract) asset = ReadJson(file, type);
            if (asset != null)
            {
                asset.name = Path.GetFileNameWithoutExtension(file);
                s_Loaded[file] = asset;
            }
            return asset;
        }

        static Object ReadJson(string file, Type type)
        {
            var so = ScriptableObject.CreateInstance(type);
            foreach (var p in JsonDocument.Parse(File.ReadAllText(file)).RootElement.EnumerateObject())
            {
                // Any instance field named in the JSON is set, private ones included, unlike
                // Unity's serializer, which fills only public fields and those marked
                // SerializeField; a JSON name with no matching field is skipped.
                var f = type.GetField(p.Name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                if (f != null) f.SetValue(so, p.Value.Deserialize(f.FieldType));
            }
            return so;
        }

        /// <summary>
        /// Reads 16-bit PCM.
        /// </summary>
        static AudioClip ReadWav(string file)
        {
            var b = File.ReadAllBytes(file);
            int channels = BitConverter.ToInt16(b, 22), rate = BitConverter.ToInt32(b, 24), at = 12;
            while (at + 8 <= b.Length && System.Text.Encoding.ASCII.GetString(b, at, 4) != "data") at += 8 + BitConverter.ToInt32(b, at + 4);
            int bytes = Math.Min(BitConverter.ToInt32(b, at + 4), b.Length - at - 8);
            var data = new float[bytes / 2];
            for (int i = 0; i < data.Length; i++) data[i] = BitConverter.ToInt16(b, at + 8 + i * 2) / 32768f;
            var clip = AudioClip.Create(Path.GetFileNameWithoutExtension(file), data.Length / channels, channels, rate, false);
            clip.SetData(data, 0);
            return clip;
        }

        internal static void Clear() { s_Loaded.Clear(); }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute(int minLines, int maxLines) { } }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName, menuName;
    }

    /// <summary>
    /// The type passed in is not kept, unlike Unity's attribute, which stores it so that adding the
    /// script in the editor also adds that component.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }

    public enum RuntimeInitializeLoadType { AfterSceneLoad, BeforeSceneLoad }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType = RuntimeInitializeLoadType.AfterSceneLoad)
        {
            this.loadType = loadType;
        }

        public RuntimeInitializeLoadType loadType { get; private set; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}

namespace UnityEngine.Assertions
{
    /// <summary>
    /// Stand-in for the engine's assertions; the scripts import the namespace and call none of it.
    /// </summary>
    public static class Assert { }
}
