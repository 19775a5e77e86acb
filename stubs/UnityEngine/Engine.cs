// Stand-in for the Unity engine (not Unity's code): the host side. It holds the scene's objects, runs
// the frame loop (Start, Update, coroutines, Invokes, trigger messages, destroys, scene loads) with
// a fixed step, and prints a trace of what a player would see or hear.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public string method;
            public double wakeTime;
            public long wakeFrame;
            public bool endOfFrame, stopped;
        }

        public const float deltaTime = 0.02f;
        public static double time { get; private set; }
        internal static long frame;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<GameObject> toDestroy = new List<GameObject>();
        internal static Routine running;
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static string sceneToLoad;
        internal static KeyCode keyDown;
        static string lastLine;
        static string dataPath;

        /// <summary>Builds the named scene's objects; set by the host.</summary>
        public static Action<string> SceneBuilder;
        /// <summary>Where the trace goes, one line each.</summary>
        public static Action<string> Output = Console.WriteLine;
        /// <summary>Exceptions thrown by scripts; the frame goes on, as in the engine.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        public static bool QuitRequested { get; internal set; }
        public static string SceneName { get; private set; }

        /// <summary>$XDG_DATA_HOME/juego or ~/.local/share/juego unless the host points it elsewhere.</summary>
        public static string DataPath
        {
            get
            {
                if (dataPath == null)
                {
                    string home = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
                    if (string.IsNullOrEmpty(home))
                        home = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share");
                    DataPath = Path.Combine(home, "juego");
                }
                return dataPath;
            }
            set
            {
                dataPath = value;
                Directory.CreateDirectory(value);
                PlayerPrefs.Load();
            }
        }

        /// <summary>Empties the scene and the clock, and seeds Random, for a new run.</summary>
        public static void Reset(int seed = 1)
        {
            objects.Clear(); routines.Clear(); toDestroy.Clear(); touching.Clear(); Errors.Clear();
            time = 0; frame = 0; sceneToLoad = null; lastLine = null; QuitRequested = false;
            Random.rng = new System.Random(seed);
        }

        internal static void Trace(string line)
        {
            if (line == lastLine) return;
            lastLine = line;
            Output?.Invoke($"{time,7:0.00} {line}");
        }

        public static string PathOf(GameObject go) =>
            go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;

        internal static IEnumerable<GameObject> Subtree(GameObject go) =>
            new[] { go }.Concat(go.transform.children.ToList().SelectMany(c => Subtree(c.gameObject)));

        /// <summary>Takes the object and its children out of the scene: found and updated no more.</summary>
        public static GameObject Prefab(GameObject root)
        {
            foreach (var g in Subtree(root)) { g.prefab = true; objects.Remove(g); }
            return root;
        }

        /// <summary>
        /// Copies every instance field of each script, private and non-serialized ones included,
        /// where Unity's Instantiate copies only serialized fields. Only Object references and
        /// arrays of Objects are pointed at the copies. Unity calls Awake and then OnEnable on the
        /// new scripts, but this calls only OnEnable.
        /// </summary>
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            var map = new Dictionary<object, object>();
            GameObject Copy(GameObject src, Transform to)
            {
                var go = new GameObject(src.name) { tag = src.tag, activeFlag = src.activeFlag };
                go.components.Clear();
                foreach (var c in src.components)
                {
                    var copy = c.CloneFor(go);
                    go.components.Add(copy);
                    map[c] = copy;
                }
                map[src] = go;
                go.transform.SetParent(to, false);
                foreach (var child in src.transform.children) Copy(child.gameObject, go.transform);
                return go;
            }
            var root = Copy(original, parent);
            root.name = original.name + "(Clone)";
            object Remap(object v)
            {
                if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
                if (v is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
                {
                    var b = (Array)a.Clone();
                    for (int i = 0; i < b.Length; i++) b.SetValue(Remap(b.GetValue(i)), i);
                    return b;
                }
                return v;
            }
            foreach (var pair in map.Where(p => p.Key is MonoBehaviour).ToList())
                for (var t = pair.Key.GetType(); t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(pair.Value, Remap(f.GetValue(pair.Key)));
            foreach (var mb in Subtree(root).Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()))
                if (mb.enabled) mb.CallEnable();
            return root;
        }

        static MethodInfo Find(Type type, string method, int args)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args);
                if (m != null) return m;
            }
            return null;
        }

        /// <summary>Calls the method if the behaviour has it; a script's exception is recorded and traced.</summary>
        internal static bool Call(object target, string method, params object[] args)
        {
            var m = Find(target.GetType(), method, args.Length);
            if (m == null) return false;
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) { Fail(e.InnerException); }
            return true;
        }

        static void Fail(Exception e)
        {
            Errors.Add(e);
            Trace("error " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());
        }

        /// <summary>Resumes a coroutine up to its next yield, and schedules the resume after it.</summary>
        internal static void Step(Routine r)
        {
            routines.Remove(r);
            Routine outer = running;
            running = r;
            bool more;
            try { more = r.body.MoveNext(); }
            catch (Exception e) { Fail(e); return; }
            finally { running = outer; }
            if (!more || r.stopped) return;
            // Any other yielded value waits one frame, a nested IEnumerator included. Unity would
            // run a nested IEnumerator to its end before resuming.
            r.endOfFrame = r.body.Current is WaitForEndOfFrame;
            r.wakeFrame = frame + 1;
            r.wakeTime = r.body.Current is WaitForSeconds w ? time + w.seconds : 0;
            routines.Add(r);
        }

        /// <summary>One frame: Starts, Updates, due coroutines and Invokes, trigger messages, end of frame.</summary>
        public static void Frame()
        {
            frame++;
            time = frame * (double)deltaTime;
            List<MonoBehaviour> Live() => objects.ToList().Where(g => !g.destroyed && g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(mb => mb.enabled).ToList();
            List<MonoBehaviour> fresh;
            while ((fresh = Live().Where(mb => !mb.started).ToList()).Count > 0)
                foreach (var mb in fresh) { mb.started = true; Call(mb, "Start"); }
            foreach (var mb in Live().Where(mb => mb.started)) Call(mb, "Update");
            foreach (var r in routines.Where(r => !r.endOfFrame && r.wakeFrame <= frame && r.wakeTime <= time + 1e-6).ToList())
            {
                if (!routines.Contains(r)) continue;
                if (r.method == null) Step(r);
                else { routines.Remove(r); Call(r.owner, r.method); }
            }
            // Trigger messages come here, after Update and the coroutines. Unity sends them in the
            // physics step, before Update.
            Triggers();
            foreach (var r in routines.Where(r => r.endOfFrame && r.wakeFrame - 1 <= frame).ToList())
                if (routines.Contains(r)) Step(r);
            keyDown = KeyCode.None;
            foreach (var go in toDestroy.ToList()) foreach (var g in Subtree(go)) Remove(g);
            toDestroy.Clear();
            if (sceneToLoad != null) LoadNow(sceneToLoad);
        }

        /// <summary>
        /// No OnDisable or OnDestroy runs here, for Destroy or a scene load. Unity calls both on
        /// the object's scripts.
        /// </summary>
        static void Remove(GameObject g)
        {
            g.destroyed = true;
            objects.Remove(g);
            if (g.transform.parent != null && !g.transform.parent.gameObject.destroyed) g.transform.SetParent(null, true);
            routines.RemoveAll(r => r.owner.gameObject == g);
        }

        /// <summary>Runs frames for the given simulated time, or until Application.Quit.</summary>
        public static void Run(double seconds)
        {
            for (double end = time + seconds - 1e-6; time < end && !QuitRequested;) Frame();
        }

        internal static void RequestScene(string name) => sceneToLoad = name;

        /// <summary>Every object of the scene goes; the host builds the named one.</summary>
        public static void LoadNow(string name)
        {
            sceneToLoad = null;
            foreach (var g in objects.ToList()) Remove(g);
            routines.Clear(); touching.Clear();
            SceneName = name;
            Trace("scene " + name);
            SceneBuilder?.Invoke(name);
        }

        public static void PointerDown(GameObject go) { foreach (var t in go.components.OfType<EventSystems.EventTrigger>().ToList()) t.OnPointerDown(new EventSystems.PointerEventData()); }
        public static void PointerUp(GameObject go) { foreach (var t in go.components.OfType<EventSystems.EventTrigger>().ToList()) t.OnPointerUp(new EventSystems.PointerEventData()); }

        /// <summary>The key reads as pressed during the next frame.</summary>
        public static void PressKey(KeyCode key) => keyDown = key;

        /// <summary>A button's or an animation event's call on the first component that has the method.</summary>
        public static bool SendCall(GameObject go, string method, string arg = null)
        {
            foreach (var c in go.components.ToList())
            {
                var m = Find(c.GetType(), method, arg == null ? 0 : 1);
                if (m == null) continue;
                object[] args = arg == null ? new object[0]
                    : new[] { m.GetParameters()[0].ParameterType == typeof(int) ? (object)int.Parse(arg) : arg };
                return Call(c, method, args);
            }
            return false;
        }

        static IEnumerable<Collider> Colliders() => objects.ToList()
            .Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>());

        /// <summary>Nearest sphere the ray enters; spheres holding the ray's origin are ignored.</summary>
        internal static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = default;
            float best = float.MaxValue;
            foreach (var c in Colliders())
            {
                Vector3 oc = ray.origin - c.transform.position;
                float b = Vector3.Dot(oc, ray.direction), q = Vector3.Dot(oc, oc) - c.radius * c.radius;
                if (q < 0 || b * b - q < 0) continue;
                float d = -b - (float)Math.Sqrt(b * b - q);
                if (d >= 0 && d < best) { best = d; hit = new RaycastHit { collider = c, distance = d }; }
            }
            return hit.collider != null;
        }

        /// <summary>
        /// Any two overlapping spheres on different objects count, with no Rigidbody and no trigger
        /// flag needed. Unity requires a Rigidbody on one side and a collider marked as a trigger.
        /// </summary>
        static void Triggers()
        {
            // An object takes part once its scripts have started, as in the engine's physics step.
            var all = Colliders().Where(c => c.gameObject.components.OfType<MonoBehaviour>().All(mb => mb.started || !mb.enabled)).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                    if (all[i].gameObject != all[j].gameObject &&
                        Vector3.Distance(all[i].transform.position, all[j].transform.position) < all[i].radius + all[j].radius)
                        now.Add((all[i], all[j]));
            void Send((Collider a, Collider b) p, string message)
            {
                foreach (var mb in p.a.gameObject.components.OfType<MonoBehaviour>().ToList()) Call(mb, message, p.b);
                foreach (var mb in p.b.gameObject.components.OfType<MonoBehaviour>().ToList()) Call(mb, message, p.a);
            }
            foreach (var p in now) Send(p, touching.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var p in touching.Where(p => !now.Contains(p) && all.Contains(p.Item1) && all.Contains(p.Item2)).ToList())
                Send(p, "OnTriggerExit");
            touching.Clear();
            touching.UnionWith(now);
        }
    }
}
