// Stand-in for the rest of the game engine (UnityEngine) that the scripts call: time, input fed by the
// host, the application, the log, saved preferences, JSON, cameras, sound, lines, textures, the
// immediate-mode GUI and the script attributes. Nothing is rendered or heard.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time, deltaTime;
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1;
    }

    public enum KeyCode { None, Space, Escape, LeftShift, Alpha1, Alpha2, E, G, S, W, X }

    /// <summary>Reads what the host fed in: held keys, buttons and axes, and keys pressed for one frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static bool GetKey(KeyCode key) => down.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0;
        public static bool GetButton(string buttonName) => GetAxis(buttonName) != 0;

        /// <summary>The key is down in the next frame only.</summary>
        public static void PressKey(KeyCode key) => down.Add(key);
        /// <summary>Holds a button (1) or an axis at a value until it is set again; 0 releases it.</summary>
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
        internal static void EndFrame() => down.Clear();
        internal static void Clear() { down.Clear(); axes.Clear(); }
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; } = string.Empty;
        /// <summary>The named scene is built once the current frame has ended.</summary>
        public static void LoadLevel(string name) => Engine.RequestScene(name);
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        /// <summary>The exception and where it was thrown.</summary>
        public static void LogException(Exception exception) =>
            Console.WriteLine("Exception: " + string.Join(Environment.NewLine, exception.ToString().Split(Environment.NewLine).Take(2)));
    }

    /// <summary>Preferences kept in one file, as the engine keeps them on the device: read on first use,
    /// written by Save. The file is in the user's local application data folder unless a host points
    /// `path` elsewhere.</summary>
    public static class PlayerPrefs
    {
        public static string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CityGangster", "PlayerPrefs.json");
        static Dictionary<string, string> loaded;
        static Dictionary<string, string> values => loaded ??= File.Exists(path)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static string GetString(string key) => values.TryGetValue(key, out var v) ? v : string.Empty;
        public static void SetString(string key, string value) => values[key] = value;
        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(values));
        }
        public static void DeleteAll() => loaded = new Dictionary<string, string>();
        /// <summary>Forgets what was read, so the next session reads the file again.</summary>
        internal static void Unload() => loaded = null;
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public static class Screen
    {
        public static int width = 1280, height = 720;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public float[] layerCullDistances = new float[32];

        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main =>
            Engine.Objects.Where(g => g.activeInHierarchy && g.CompareTag("MainCamera"))
                .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        /// <summary>A ray from the camera through a point of the view (0..1 across, 0..1 up).</summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            float h = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2), aspect = (float)Screen.width / Screen.height;
            Vector3 dir = transform.forward + transform.right * ((position.x - 0.5f) * 2 * h * aspect) + transform.up * ((position.y - 0.5f) * 2 * h);
            return new Ray(transform.position, dir);
        }
    }

    public class AudioClip : Object
    {
        public float length = 1;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float maxDistance = 500;
        [NonSerialized] float endsAt = -1;
        public bool isPlaying => clip != null && Time.time < endsAt;
        public void Play() { if (clip != null) endsAt = Time.time + clip.length; }
        public void Stop() => endsAt = -1;
    }

    public class Renderer : Component
    {
        [SerializeField] bool isEnabled = true;
        public bool enabled { get => isEnabled; set => isEnabled = value; }
    }

    public class LineRenderer : Renderer
    {
        [NonSerialized] public List<Vector3> positions = new List<Vector3>();
        public float startWidth, endWidth;
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetVertexCount(int count)
        {
            while (positions.Count < count) positions.Add(Vector3.zero);
            positions.RemoveRange(count, positions.Count - count);
        }
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Sprite : Object { }

    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

    public static class GUI
    {
        public static Color color = Color.white;
        public static int depth;
        /// <summary>What OnGUI drew in the current frame, in order.</summary>
        public static readonly List<(Rect position, Texture image)> drawn = new List<(Rect, Texture)>();
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) =>
            drawn.Add((position, image));
    }

    public static class Resources
    {
        /// <summary>Every loaded object of that type, hidden ones too.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object =>
            Engine.Objects.SelectMany(g => g.components).Where(c => !c.destroyed).OfType<T>().ToArray();
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RequireComponent : Attribute { public readonly Type m_Type0; public RequireComponent(Type type) { m_Type0 = type; } }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}
