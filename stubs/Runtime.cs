// Stand-in for the game engine (Unity): Time, Application, Debug, Input, PlayerPrefs, Resources,
// sprites, audio clips and sources, and the attributes (which do nothing but RequireComponent).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        internal static double time, unscaledTime;
        internal static int frameCount;

        internal static void Advance(float seconds)
        {
            frameCount++;
            unscaledDeltaTime = seconds;
            deltaTime = seconds * timeScale;
            unscaledTime += seconds;
            time += deltaTime;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            deltaTime = unscaledDeltaTime = 0f;
            time = unscaledTime = 0;
            frameCount = 0;
        }
    }

    public static class Application
    {
        public static bool isPlaying => true;
        public static event Action quitting;

        public static void Quit() => quitting?.Invoke();

        internal static void Reset() => quitting = null;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
    }

    public static class Input
    {
        internal static bool leftClick;

        /// <summary>Set by the host for the frames that follow.</summary>
        public static Vector3 mousePosition { get; set; }

        public static bool GetMouseButtonDown(int button) => button == 0 && leftClick;

        internal static void Reset()
        {
            leftClick = false;
            mousePosition = Vector3.zero;
        }
    }

    /// <summary>Saved in a JSON file at <see cref="path"/>; Save writes it, a restart reads it again.</summary>
    public static class PlayerPrefs
    {
        public static string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
        private static Dictionary<string, JsonElement> _values;

        private static Dictionary<string, JsonElement> Values => _values ??= File.Exists(path)
            ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path))
            : new Dictionary<string, JsonElement>();

        internal static void Reload() => _values = null;

        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out int i) ? i : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0f) =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue;

        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;

        public static void SetInt(string key, int value) => Values[key] = JsonSerializer.SerializeToElement(value);
        public static void SetFloat(string key, float value) => Values[key] = JsonSerializer.SerializeToElement(value);
        public static void SetString(string key, string value) => Values[key] = JsonSerializer.SerializeToElement(value);
        public static void DeleteKey(string key) => Values.Remove(key);
        public static void Save() => File.WriteAllText(path, JsonSerializer.Serialize(Values));
    }

    /// <summary>Reads the game's data assets from the Resources folder beside the program.</summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> Loaded = new Dictionary<string, Object>();
        private static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static void Reset() => Loaded.Clear();

        public static T[] LoadAll<T>(string folder) where T : Object
        {
            var directory = Path.Combine(Root, folder);
            if (!Directory.Exists(directory))
                return Array.Empty<T>();
            return Directory.GetFiles(directory).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Load<T>(folder.TrimEnd('/') + "/" + Path.GetFileNameWithoutExtension(f)))
                .Where(asset => asset != null).Distinct().ToArray();
        }

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        internal static Object Load(string path, Type type)
        {
            if (Loaded.TryGetValue(path, out var asset))
                return asset;
            var directory = Path.GetDirectoryName(Path.Combine(Root, path));
            var file = Directory.Exists(directory)
                ? Directory.GetFiles(directory).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path))
                : null;
            if (file == null)
                return null;

            if (type == typeof(Sprite))
                asset = new Sprite();
            else if (typeof(ScriptableObject).IsAssignableFrom(type) && file.EndsWith(".json"))
                asset = (Object)Activator.CreateInstance(type, true);
            else
                return null;
            asset.name = Path.GetFileName(path);
            Loaded[path] = asset;
            if (asset is ScriptableObject)
            {
                using var json = JsonDocument.Parse(File.ReadAllText(file));
                Serializer.Populate(asset, json.RootElement);
            }
            return asset;
        }
    }

    /// <summary>A blank placeholder image.</summary>
    public sealed class Sprite : Object
    {
    }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, float length) => new AudioClip { name = name, length = length };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool isPlaying { get; private set; }

        /// <summary>Every clip started by Play or PlayOneShot, in order, for the host to read.</summary>
        public List<AudioClip> played = new List<AudioClip>();

        public void Play()
        {
            isPlaying = true;
            played.Add(clip);
        }

        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip oneShot) => played.Add(oneShot);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public sealed class TextAreaAttribute : Attribute { }
    public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }

    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) => m_Type0 = requiredComponent;
    }
}

namespace UnityEngine.Serialization
{
    public sealed class FormerlySerializedAsAttribute : System.Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}
