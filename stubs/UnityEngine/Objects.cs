// Stand-in for the Unity engine (not Unity's code): objects, components, transforms and behaviours,
// with the lookups, cloning and lifetime rules the game's scripts count on. Engine.cs runs them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        public virtual string name { get => objectName; set => objectName = value; }

        public static GameObject Instantiate(GameObject original) => Engine.Clone(original, null);

        /// <summary>The clone keeps the original's local position under the parent.</summary>
        public static GameObject Instantiate(GameObject original, Transform parent) => Engine.Clone(original, parent);

        /// <summary>A GameObject goes at the end of the frame, with its children.</summary>
        public static void Destroy(Object obj)
        {
            // Anything but a GameObject is ignored, so destroying a component leaves it in place.
            // Unity removes the component at the end of the frame.
            if (obj is GameObject go && !Engine.toDestroy.Contains(go)) Engine.toDestroy.Add(go);
        }

        /// <summary>
        /// Gives only the name. Unity adds the type in parentheses.
        /// </summary>
        public override string ToString() => name;
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlag = true, destroyed, prefab;
        public string tag = "Untagged";

        /// <summary>A new object is a root of the scene; a RectTransform in the types makes it a UI object.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            var t = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            t.gameObject = this;
            this.components.Add(t);
            foreach (var c in components.Where(c => !typeof(Transform).IsAssignableFrom(c))) AddComponent(c);
            Engine.objects.Add(this);
        }

        public GameObject gameObject => this;
        public Transform transform => (Transform)components[0];
        public bool activeSelf => activeFlag;
        public bool activeInHierarchy => activeFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            // Only OnEnable runs here. Unity calls Awake first, even on an inactive object.
            if (c is MonoBehaviour mb && activeInHierarchy && !prefab) mb.CallEnable();
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>The object itself first, then its descendants depth-first, active or not.</summary>
        public T[] GetComponentsInChildren<T>() => Engine.Subtree(this).SelectMany(g => g.components.OfType<T>()).ToArray();

        public void SetActive(bool value)
        {
            if (activeFlag == value) return;
            bool was = activeInHierarchy;
            activeFlag = value;
            if (prefab) return;
            Engine.Trace((value ? "show " : "hide ") + Engine.PathOf(this));
            // Hiding an object calls no OnDisable on its scripts, and neither does setting enabled
            // to false. Unity calls OnDisable in both cases.
            if (!was && activeInHierarchy)
                foreach (var mb in Engine.Subtree(this).Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()))
                    if (mb.enabled) mb.CallEnable();
        }

        /// <summary>A plain name finds an active object; a path with '/' walks the hierarchy by names, active or not.</summary>
        public static GameObject Find(string name)
        {
            var live = Engine.objects.Where(g => !g.destroyed);
            if (!name.Contains('/')) return live.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
            string[] parts = name.Split('/', StringSplitOptions.RemoveEmptyEntries);
            var starts = live.Where(g => g.name == parts[0] && (!name.StartsWith("/") || g.transform.parent == null));
            foreach (var start in starts)
            {
                Transform t = start.transform;
                for (int i = 1; i < parts.Length && t != null; i++) t = t.children.FirstOrDefault(c => c.name == parts[i]);
                if (t != null) return t.gameObject;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        /// <summary>Active objects with the tag, in creation order.</summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.objects.Where(g => !g.destroyed && g.tag == tag && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        /// <summary>A copy for a clone of the object; engine components copy their state as it is.</summary>
        internal virtual Component CloneFor(GameObject owner)
        {
            var c = (Component)MemberwiseClone();
            c.gameObject = owner;
            return c;
        }
    }

    public class Behaviour : Component
    {
        bool enabledFlag = true;
        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                if (value && this is MonoBehaviour mb && gameObject.activeInHierarchy && !gameObject.prefab) mb.CallEnable();
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        internal void CallEnable() => Engine.Call(this, "OnEnable");

        /// <summary>Runs the routine to its first yield at once; the frame loop resumes it.</summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Step(new Engine.Routine { owner = this, body = routine });

        /// <summary>Also stops the coroutine that calls it, at its next yield.</summary>
        public void StopCoroutine(IEnumerator routine)
        {
            Engine.routines.RemoveAll(r => r.owner == this && r.body == routine);
            if (Engine.running != null && Engine.running.owner == this && Engine.running.body == routine) Engine.running.stopped = true;
        }

        /// <summary>Calls the named method of this behaviour, private ones too, after the delay.</summary>
        public void Invoke(string methodName, float time) =>
            Engine.routines.Add(new Engine.Routine { owner = this, method = methodName, wakeTime = Engine.time + time, wakeFrame = Engine.frame + 1 });

        public static void print(object message) => Engine.Trace("print " + message);

        internal override Component CloneFor(GameObject owner)
        {
            var c = (MonoBehaviour)Activator.CreateInstance(GetType());
            c.gameObject = owner;
            c.enabled = enabled;
            return c;
        }
    }

    public class Transform : Component
    {
        internal Vector3 localPos;
        internal Quaternion localRot = Quaternion.identity;
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get => localPos; set => localPos = value; }

        public Vector3 position
        {
            get => parentT == null ? localPos : parentT.position + parentT.rotation * localPos;
            set => localPos = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * (value - parentT.position);
        }

        public Quaternion rotation
        {
            get => parentT == null ? localRot : parentT.rotation * localRot;
            set => localRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }

        public Vector3 localEulerAngles => localRot.eulerAngles;
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 up => rotation * Vector3.up;

        /// <summary>Setting the parent keeps the world position and rotation.</summary>
        public Transform parent { get => parentT; set => SetParent(value, true); }

        public void SetParent(Transform value, bool worldPositionStays)
        {
            Vector3 p = position;
            Quaternion r = rotation;
            parentT?.children.Remove(this);
            parentT = value;
            value?.children.Add(this);
            if (worldPositionStays) { position = p; rotation = r; }
        }

        public void SetAsLastSibling()
        {
            if (parentT == null) return;
            parentT.children.Remove(this);
            parentT.children.Add(this);
        }

        internal override Component CloneFor(GameObject owner)
        {
            var t = this is RectTransform r ? new RectTransform { anchoredPosition = r.anchoredPosition, sizeDelta = r.sizeDelta } : new Transform();
            t.gameObject = owner;
            t.localPos = localPos;
            t.localRot = localRot;
            return t;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
        public Rect rect => new Rect(sizeDelta.x, sizeDelta.y);
    }
}
