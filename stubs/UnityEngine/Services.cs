// Stand-in for the Unity engine's services and built-in components, as far as the game's scripts
// use them: time, saved values, assets, input, the screen, logging, audio, physics bodies, meshes
// and particles. Nothing is drawn, played or simulated; the values are kept for the scripts to read.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>The frame's time times timeScale.</summary>
        public static float deltaTime { get; internal set; }
        public static float time { get { return (float)Engine.clock; } }
        public static float timeScale = 1f;
    }

    /// <summary>Kept in memory for the run; a missing key reads 0, "" or 0f.</summary>
    public static class PlayerPrefs
    {
        static SortedDictionary<string, object> prefs = new SortedDictionary<string, object>(System.StringComparer.Ordinal);

        public static int GetInt(string key) { return prefs.TryGetValue(key, out object v) && v is int i ? i : 0; }
        public static float GetFloat(string key) { return prefs.TryGetValue(key, out object v) && v is float f ? f : 0f; }
        public static string GetString(string key) { return prefs.TryGetValue(key, out object v) && v is string s ? s : ""; }
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static void SetFloat(string key, float value) { prefs[key] = value; }
        public static void SetString(string key, string value) { prefs[key] = value; }
        public static void DeleteAll() { prefs.Clear(); }

        /// <summary>Stand-in's own: every key with its value, for the example's show.</summary>
        public static IEnumerable<KeyValuePair<string, object>> All { get { return prefs; } }
    }

    /// <summary>The assets that the example adds by path; an asset's name is the last part of its path.</summary>
    public static class Resources
    {
        internal static SortedDictionary<string, Object> assets = new SortedDictionary<string, Object>(System.StringComparer.Ordinal);

        public static Object Load(string path) { return assets.TryGetValue(path, out Object a) ? a : null; }

        public static Object Load(string path, System.Type systemTypeInstance)
        {
            Object a = Load(path);
            return systemTypeInstance.IsInstanceOfType(a) ? a : null;
        }

        public static Object[] LoadAll(string path, System.Type systemTypeInstance)
        {
            string folder = path.TrimEnd('/') + "/";
            return assets.Where(a => a.Key.StartsWith(folder) && systemTypeInstance.IsInstanceOfType(a.Value)).Select(a => a.Value).ToArray();
        }

        /// <summary>Stand-in's own: makes the object an asset at that path, out of the scene.</summary>
        public static void Add(string path, Object asset)
        {
            asset.name = path.Substring(path.LastIndexOf('/') + 1);
            (asset as GameObject)?.Detach();
            assets[path] = asset;
        }
    }

    public enum KeyCode { Escape }
    public enum TouchPhase { Began, Moved, Stationary, Ended }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 deltaPosition;
    }

    /// <summary>Mouse button 0 and the first touch are one pointer, which the example moves.</summary>
    public static class Input
    {
        static bool held, down, up, escape;
        static float deltaX;

        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Escape && escape; }
        public static float GetAxis(string axisName) { return axisName == "Mouse X" ? deltaX : 0f; }
        public static int touchCount { get { return held || up ? 1 : 0; } }

        public static Touch GetTouch(int index)
        {
            TouchPhase phase = down ? TouchPhase.Began : up ? TouchPhase.Ended : deltaX != 0 ? TouchPhase.Moved : TouchPhase.Stationary;
            return new Touch { phase = phase, deltaPosition = new Vector2(deltaX, 0) };
        }

        /// <summary>Stand-in's own: the button goes down or up for the next frame.</summary>
        public static void SetButton(bool pressed)
        {
            down = pressed && !held;
            up = !pressed && held;
            held = pressed;
        }

        /// <summary>Stand-in's own: the pointer moves along x in the next frame.</summary>
        public static void Drag(float x) { deltaX = x; }

        /// <summary>Stand-in's own: Escape, the phone's back key, in the next frame.</summary>
        public static void PressEscape() { escape = true; }

        internal static void EndFrame() { down = up = escape = false; deltaX = 0; }
    }

    public enum ScreenOrientation { Portrait, LandscapeLeft }

    public static class Screen
    {
        public static ScreenOrientation orientation;
    }

    public static class Application
    {
        /// <summary>Stand-in's own: set by Quit, it ends the example's run.</summary>
        public static bool quit;

        public static void Quit() { quit = true; Debug.Log("Application.Quit"); }

        /// <summary>Prints the address and opens nothing.</summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
    }

    public static class Debug
    {
        public static void Log(object message) { System.Console.WriteLine(message); }
        public static void LogError(object message) { System.Console.WriteLine("Error: " + message); }
    }

    public abstract class PropertyAttribute : System.Attribute { }

    public class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    public class RangeAttribute : PropertyAttribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    /// <summary>AddComponent adds the required component first when the object lacks it.</summary>
    public sealed class RequireComponent : System.Attribute
    {
        public readonly System.Type type;
        public RequireComponent(System.Type requiredComponent) { type = requiredComponent; }
    }

    public sealed class CreateAssetMenuAttribute : System.Attribute { }

    public class Camera : Behaviour { }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; }
    }

    public class Rigidbody : Component
    {
        public float mass = 1f, drag, angularDrag = 0.05f;
    }

    public class Collider : Component { }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public GameObject gameObject;
        public ContactPoint[] contacts;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Color[] colors = new Color[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];

        public void Clear()
        {
            vertices = new Vector3[0];
            colors = new Color[0];
            uv = new Vector2[0];
            triangles = new int[0];
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh = new Mesh();
    }

    public class Material : Object
    {
        public Vector2 mainTextureScale = new Vector2(1, 1);
    }

    public class MeshRenderer : Component
    {
        public Material material = new Material();
    }

    public class ParticleSystem : Component
    {
        bool emitting = true;
        public Color startColor = Color.white;
        public EmissionModule emission { get { return new EmissionModule(this); } }

        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public bool enabled { get { return system.emitting; } set { system.emitting = value; } }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>A load takes effect at the end of the frame: every object goes, then the scene's builder runs.</summary>
    public static class SceneManager
    {
        static List<(string name, System.Action build)> scenes = new List<(string, System.Action)>();
        static Scene active;
        static int pending = -1;

        public static Scene GetActiveScene() { return active; }

        public static void LoadScene(string sceneName)
        {
            int index = scenes.FindIndex(s => s.name == sceneName);
            if (index < 0) Debug.LogError("Scene '" + sceneName + "' is not in the build list");
            else pending = index;
        }

        public static void LoadScene(int sceneBuildIndex) { pending = sceneBuildIndex; }

        /// <summary>Stand-in's own: adds a scene to the build list, with the code that builds its objects.</summary>
        public static void AddScene(string sceneName, System.Action build) { scenes.Add((sceneName, build)); }

        internal static void Clear() { scenes.Clear(); pending = -1; active = default(Scene); }

        internal static void Apply()
        {
            if (pending < 0) return;
            var scene = scenes[pending];
            pending = -1;
            Engine.roots.Clear();
            Engine.routines.Clear();
            active = new Scene { name = scene.name };
            scene.build();
            Engine.StartAll();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;

        /// <summary>Stand-in's own: the example says when the pointer is over the UI.</summary>
        public static bool pointerOverUI;

        void OnEnable() { current = this; }

        public bool IsPointerOverGameObject() { return pointerOverUI; }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Slider : Behaviour
    {
        public float value, minValue, maxValue = 1f;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }

    public class Image : Behaviour
    {
        float fill = 1f;
        public Color color = Color.white;
        /// <summary>Kept within 0..1.</summary>
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
    }
}
