// Stand-in for the Unity engine (not Unity's code): the engine's components and services that the
// game's scripts call. They keep their state for the host and tests to read, and trace what a player
// would see or hear; nothing is drawn or played.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        /// <summary>Every trigger set, in order (host side).</summary>
        public List<string> triggers = new List<string>();

        public void SetTrigger(string name)
        {
            triggers.Add(name);
            // Only records and traces the name. In Unity a trigger stays set until a transition
            // consumes it, and nothing here ever clears it.
            Engine.Trace("anim " + Engine.PathOf(gameObject) + " " + name);
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
            Engine.Trace("anim " + Engine.PathOf(gameObject) + " " + name + "=" + value.ToString().ToLower());
        }

        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;

        internal override Component CloneFor(GameObject owner) => new Animator { gameObject = owner };
    }

    /// <summary>Plays until stopped; time runs with the frame clock while it plays.</summary>
    public class AudioSource : Behaviour
    {
        float vol = 1, offset;
        double startedAt;
        public bool isPlaying { get; private set; }

        public float volume { get => vol; set => vol = Math.Clamp(value, 0f, 1f); }

        public float time
        {
            get => isPlaying ? offset + (float)(Engine.time - startedAt) : offset;
            set { offset = value; startedAt = Engine.time; }
        }

        public void Play()
        {
            if (isPlaying) offset = time;
            startedAt = Engine.time;
            isPlaying = true;
            Engine.Trace("sound " + Engine.PathOf(gameObject) + " play");
        }

        public void Stop()
        {
            offset = 0;
            if (!isPlaying) return;
            isPlaying = false;
            Engine.Trace("sound " + Engine.PathOf(gameObject) + " stop");
        }
    }

    public class ParticleSystem : Component
    {
        /// <summary>"stopped", "playing" or "paused" (host side).</summary>
        public string state = "stopped";
        public void Play() => Set("playing");
        public void Pause() => Set("paused");
        public void Stop() => Set("stopped");

        void Set(string s)
        {
            state = s;
            Engine.Trace("particles " + Engine.PathOf(gameObject) + " " + s);
        }
    }

    public class SpriteRenderer : Component
    {
        public Vector2 size = new Vector2(1, 0.1f);
    }

    /// <summary>A sphere around the object's position.</summary>
    public class Collider : Component
    {
        public float radius = 0.5f;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Engine.Raycast(ray, out hitInfo);
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height) { }
    }

    public static class Debug
    {
        /// <summary>
        /// Draws nothing. In Unity it draws the line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Time
    {
        public static float deltaTime => Engine.deltaTime;
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => key != KeyCode.None && Engine.keyDown == key;
    }

    public enum SystemLanguage { English, Spanish }

    public static class Application
    {
        public static string persistentDataPath => Engine.DataPath;

        /// <summary>Spanish when LANG starts with "es", else English.</summary>
        public static SystemLanguage systemLanguage =>
            (Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("es") ? SystemLanguage.Spanish : SystemLanguage.English;

        /// <summary>A licence check: this stand-in always refuses.</summary>
        public static bool genuineCheckAvailable => false;

        /// <summary>Ends the host's loop; the engine saves the prefs on quit.</summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
            Engine.Trace("quit");
            Engine.QuitRequested = true;
        }

        /// <summary>
        /// Only traces the address. Unity opens it with the system's handler.
        /// </summary>
        public static void OpenURL(string url) => Engine.Trace("open " + url);
    }

    /// <summary>Kept in the file "prefs" in persistentDataPath; Save writes it.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string File => Path.Combine(Engine.DataPath, "prefs");

        internal static void Load()
        {
            values.Clear();
            if (!System.IO.File.Exists(File)) return;
            foreach (var line in System.IO.File.ReadAllLines(File))
            {
                var p = line.Split('\t', 3);
                values[p[1]] = p[0] == "int" ? int.Parse(p[2], CultureInfo.InvariantCulture)
                    : p[0] == "float" ? float.Parse(p[2], CultureInfo.InvariantCulture) : (object)p[2];
            }
        }

        public static void Save() => System.IO.File.WriteAllLines(File, values.Select(kv =>
            (kv.Value is int ? "int" : kv.Value is float ? "float" : "string") + "\t" + kv.Key + "\t" +
            Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));

        public static int GetInt(string key) => values.TryGetValue(key, out var v) && v is int i ? i : 0;
        public static float GetFloat(string key) => values.TryGetValue(key, out var v) && v is float f ? f : 0;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) => values.Remove(key);
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        string value = "";
        public string text
        {
            get => value;
            set { this.value = value; Engine.Trace("text " + Engine.PathOf(gameObject) + " \"" + value + "\""); }
        }
    }

    public class Image : Behaviour
    {
        Color tint = Color.white;
        public bool raycastTarget = true;
        public RectTransform rectTransform => (RectTransform)transform;
        public Color color
        {
            get => tint;
            set { tint = value; Engine.Trace("color " + Engine.PathOf(gameObject) + " " + value); }
        }
    }

    public class Button : Behaviour
    {
        bool on = true;
        public bool interactable
        {
            get => on;
            set { on = value; Engine.Trace("button " + Engine.PathOf(gameObject) + (value ? " enabled" : " disabled")); }
        }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Has no members here. Unity's PointerEventData carries the pointer's position, button and hit
    /// details.
    /// </summary>
    public class PointerEventData { }

    /// <summary>Receives the host's pointer presses and releases.</summary>
    public class EventTrigger : MonoBehaviour
    {
        /// <summary>
        /// Both handlers are empty here, so a press does nothing unless a subclass overrides them.
        /// Unity's EventTrigger calls the callbacks registered in its list of entries.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        /// <summary>The scene changes at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine.RequestScene(sceneName);
    }
}

namespace UnityEngine.Events
{
    /// <summary>
    /// Has no members here. Unity's UnityEvent can take listeners and invoke them.
    /// </summary>
    public class UnityEvent { }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform { }
}
