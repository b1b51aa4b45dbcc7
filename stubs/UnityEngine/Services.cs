// Stand-in for UnityEngine's static services: Time, Input, Screen, Cursor, Application, Debug,
// PlayerPrefs (a file under persistentDataPath), JsonUtility (public and [SerializeField] fields,
// through System.Text.Json) and Resources (the project's Resources/ folder, copied beside the build).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static partial class UnityHost
    {
        public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-stand-in");
        internal static readonly string resourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static string version = "1.0";
        public static bool debugBuild;

        // Device input: what is held now (keys, mouse and joystick buttons), pointer, touches, axes.
        public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static Vector3 mousePosition;
        public static readonly List<Touch> touches = new List<Touch>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1;
        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            // deltaTime is not clamped here, while Unity caps it at Time.maximumDeltaTime.
            deltaTime = dt * timeScale;
            unscaledTime += dt;
            time += deltaTime;
        }
    }

    public enum KeyCode
    {
        None, Escape, LeftShift, LeftControl,
        Mouse0, Mouse1, Mouse2,
        JoystickButton0, JoystickButton1, JoystickButton2, JoystickButton3,
        JoystickButton4, JoystickButton5, JoystickButton6, JoystickButton7
    }

    public struct Touch
    {
        public Vector2 position;
    }

    public static class Input
    {
        static HashSet<KeyCode> _previous = new HashSet<KeyCode>(), _down = new HashSet<KeyCode>(), _up = new HashSet<KeyCode>();

        internal static void BeginFrame()
        {
            _down = new HashSet<KeyCode>(UnityHost.keys.Except(_previous));
            _up = new HashSet<KeyCode>(_previous.Except(UnityHost.keys));
            _previous = new HashSet<KeyCode>(UnityHost.keys);
        }

        public static bool GetKey(KeyCode key) => UnityHost.keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => _down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => _up.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        public static bool anyKey => UnityHost.keys.Count > 0;
        public static Vector3 mousePosition => UnityHost.mousePosition;
        public static int touchCount => UnityHost.touches.Count;
        public static Touch[] touches => UnityHost.touches.ToArray();
        /// <summary>
        /// An axis the host has not set reads 0 here, where Unity throws ArgumentException for an
        /// axis missing from the input settings.
        /// </summary>
        public static float GetAxisRaw(string axisName) => UnityHost.axes.TryGetValue(axisName, out var v) ? v : 0;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at a portrait 1080 by 1920 unless the host sets them, not read from a display.
        /// </summary>
        public static int width { get; internal set; } = 1080;
        public static int height { get; internal set; } = 1920;
        public static float dpi { get; internal set; }
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public static class Application
    {
        public static string version => UnityHost.version;

        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(UnityHost.persistentDataPath); return UnityHost.persistentDataPath; }
        }

        public static void OpenURL(string url)
        {
            // Nothing opens here: the URL is only recorded on the host and logged.
            UnityHost.openedUrls.Add(url);
            Debug.Log("OpenURL " + url);
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild => UnityHost.debugBuild;
        public static void Log(object message) => Write("", message);
        public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args));
        public static void LogWarningFormat(string format, params object[] args) => Write("Warning: ", string.Format(format, args));
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogException(Exception e) => Write("Exception: ", e);

        static void Write(string kind, object message)
        {
            UnityHost.log.Add(kind + message);
            if (UnityHost.echoLog) Console.WriteLine(kind + message);
        }
    }

    public static class PlayerPrefs
    {
        static string _path;
        static Dictionary<string, JsonElement> _prefs;

        static Dictionary<string, JsonElement> Prefs
        {
            get
            {
                var path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (path != _path)
                {
                    _path = path;
                    _prefs = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)) : new Dictionary<string, JsonElement>();
                }
                return _prefs;
            }
        }

        static void Set(string key, object value)
        {
            Prefs[key] = JsonSerializer.SerializeToElement(value);
            // Every Set writes the whole file at once, where Unity keeps changes in memory until
            // PlayerPrefs.Save or quit.
            File.WriteAllText(_path, JsonSerializer.Serialize(_prefs));
        }

        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out var i) ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Prefs.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);

        public static void DeleteAll()
        {
            Prefs.Clear();
            File.Delete(_path);
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions _options = new JsonSerializerOptions
        {
            IncludeFields = true,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { UnityFieldsOnly } }
        };

        // As Unity's serializer: public fields and [SerializeField] private ones, never properties.
        static void UnityFieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            foreach (var p in info.Properties.ToList())
                if (!(p.AttributeProvider is FieldInfo)) info.Properties.Remove(p);
            // GetFields does not return private fields of base types, so inherited
            // [SerializeField] private fields are dropped here, which Unity serializes.
            foreach (var f in info.Type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                if (!f.IsDefined(typeof(SerializeField))) continue;
                var p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                p.Get = f.GetValue;
                p.Set = f.SetValue;
                info.Properties.Add(p);
            }
        }

        public static string ToJson(object obj, bool prettyPrint = false) =>
            JsonSerializer.Serialize(obj, obj.GetType(), new JsonSerializerOptions(_options) { WriteIndented = prettyPrint });

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type) => JsonSerializer.Deserialize(json, type, _options);

        internal static void FromJsonOverwrite(string json, object target)
        {
            var fields = target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            foreach (var p in JsonDocument.Parse(json).RootElement.EnumerateObject())
            {
                var f = fields.FirstOrDefault(x => x.Name == p.Name && (x.IsPublic || x.IsDefined(typeof(SerializeField))));
                f?.SetValue(target, p.Value.Deserialize(f.FieldType, _options));
            }
        }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        // A text file is a TextAsset; a ScriptableObject is its fields as JSON (path.json).
        public static T Load<T>(string path) where T : Object
        {
            var dir = Path.GetDirectoryName(Full(path));
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            // A T that is neither TextAsset nor a ScriptableObject type makes this cast throw
            // InvalidCastException, where Unity returns null.
            return file == null ? null : (T)Read(file, typeof(T));
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var dir = Full(path);
            if (!Directory.Exists(dir)) return new T[0];
            // Every file is cast to T, so a file of another type throws rather than being left out
            // as in Unity.
            return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal).Select(f => (T)Read(f, typeof(T))).ToArray();
        }

        static string Full(string path) => Path.Combine(UnityHost.resourcesPath, path);

        static Object Read(string file, Type type)
        {
            Object asset;
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                asset = ScriptableObject.CreateInstance(type);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file), asset);
            }
            else asset = new TextAsset(File.ReadAllText(file));
            asset.name = Path.GetFileNameWithoutExtension(file);
            return asset;
        }
    }
}
