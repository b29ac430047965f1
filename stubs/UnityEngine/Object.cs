// Part of the stand-in for the Unity engine: Object, GameObject, components, coroutine yields and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine
{
    public class Object
    {
        internal string m_name;
        internal bool destroyed;

        public Object() { }

        // A component's name is its GameObject's name.
        public string name
        {
            get => this is Component c && c.go is GameObject g ? g.m_name : m_name;
            set { if (this is Component c && c.go is GameObject g) g.m_name = value; else m_name = value; }
        }

        public override string ToString() => name + " (" + GetType().FullName + ")";

        // Unity's fake null: a destroyed object compares equal to null.
        static bool Dead(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object x, Object y) => Dead(x) ? Dead(y) : !Dead(y) && ReferenceEquals(x, y);
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object exists) => !Dead(exists);

        public static T Instantiate<T>(T original) where T : Object => Cloner.Instantiate(original);
        public static void Destroy(Object obj) => Engine.DestroyLater(obj);
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.go;
            if (go is not null) go.dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object FindObjectOfType(Type type)
        {
            foreach (var go in Engine.AllObjects())
                if (go.activeInHierarchy && go.GetComponent(type) is Component c) return c;
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeField = true, prefab, dontDestroy;
        internal long serial;

        // A new object is an active root with a plain Transform.
        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool rect)
        {
            m_name = name;
            var t = rect ? new RectTransform() : new Transform();
            t.go = this;
            components.Add(t);
            Engine.Register(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => activeField;

        public bool activeInHierarchy
        {
            get
            {
                for (var t = transform; t is not null; t = t.parentT)
                    if (!t.go.activeField) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeField == value) return;
            activeField = value;
            Engine.Refresh(this, true);
        }

        // The native side's UnitySendMessage: methodName(value) on each MonoBehaviour of this object that has it, private too.
        public void SendMessage(string methodName, object value)
        {
            // A MonoBehaviour without a method of that name is skipped silently, unlike Unity,
            // whose SendMessage by default logs an error when no component receives the message.
            foreach (var b in GetComponents<MonoBehaviour>())
                b.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, new[] { value });
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform)) transform.SwapToRect();
                return transform;
            }
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) is null) AddComponent(r.m_Type0);
            if (typeof(Graphic).IsAssignableFrom(componentType) || typeof(Selectable).IsAssignableFrom(componentType))
                transform.SwapToRect();
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour) Engine.Refresh(this, false);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T t) return t;
            return default;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        // Depth-first, self included; without includeInactive, inactive objects (and what is under them) are skipped.
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            list.AddRange(go.components.OfType<T>());
            foreach (var child in go.transform.children) Collect(child.go, includeInactive, list);
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t is not null; t = t.parentT)
                if (t.go.activeInHierarchy && t.go.GetComponent<T>() is T c) return c;
            return default;
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.transform;

        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;

        public bool enabled
        {
            get => enabledField;
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (this is MonoBehaviour) Engine.Refresh(go, false);
            }
        }

        public bool isActiveAndEnabled => enabledField && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onState;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, routine);
        public void StopAllCoroutines() => Engine.StopCoroutines(this, null);
        public static void print(object message) => Engine.Print(message?.ToString() ?? "Null");
    }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// This only prints the clip's name: nothing is heard and volumeScale is ignored, whereas
        /// Unity plays the clip with its volume scaled by volumeScale.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) => Engine.Print("sound: " + (clip is null ? "null" : clip.name));

        // No clip lengths here: a clip plays until Stop.
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Engine.Print("play: " + (clip is null ? "null" : clip.name) + (loop ? " (loop)" : ""));
        }

        public void Stop()
        {
            if (isPlaying) Engine.Print("stop: " + (clip is null ? "null" : clip.name));
            isPlaying = false;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;          // what the routine yielded last
        internal double resumeAt;      // WaitForSeconds: scaled time to resume at
        internal int since;            // frame of the last yield
        internal bool done, stopped;
        internal Coroutine waiter;     // a coroutine doing `yield return this`
        internal Coroutine() { }
    }

    // Instantiate: deep clone of a GameObject tree; references into the tree are remapped to the clone.
    static class Cloner
    {
        internal static T Instantiate<T>(T original) where T : Object
        {
            // Only a GameObject or a Component can be cloned here; any other Object, and null,
            // throws NotSupportedException, whereas Unity's Instantiate also clones assets such as
            // materials and ScriptableObjects.
            var src = original as GameObject ?? (original as Component)?.go
                ?? throw new NotSupportedException("Instantiate of " + original?.GetType().Name);
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var clone = CloneTree(src, null, map);
            clone.m_name = src.m_name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && c is not Transform) CopyFields(c, (Component)pair.Value, map);
            Engine.Refresh(clone, true);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(src.m_name, src.transform is RectTransform) { activeField = src.activeField };
            map[src] = go;
            map[src.transform] = go.transform;
            src.transform.CopyTo(go.transform);
            if (parent is not null) { go.transform.parentT = parent; parent.children.Add(go.transform); }
            foreach (var c in src.components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in src.transform.children) CloneTree(child.go, go.transform, map);
            return go;
        }

        // Engine types copy all their state; script types copy public and [SerializeField] fields, as Unity serializes them.
        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            if (src is Behaviour b) ((Behaviour)dst).enabledField = b.enabledField;
            for (var t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!engine && (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || !f.IsPublic && !f.IsDefined(typeof(SerializeField)))) continue;
                    f.SetValue(dst, CloneValue(f.GetValue(src), map));
                }
            }
        }

        static object CloneValue(object v, Dictionary<object, object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CloneValue(a.GetValue(i), map), i);
                    return arr;
                case IList list when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var copy = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var item in list) copy.Add(CloneValue(item, map));
                    return copy;
                case UnityEventBase e: return e.Clone(x => CloneValue(x, map));
                case EventTrigger.Entry entry:
                    return new EventTrigger.Entry { eventID = entry.eventID, callback = (EventTrigger.TriggerEvent)CloneValue(entry.callback, map) };
                // Any other value is shared, not copied, so a field holding an instance of a
                // [Serializable] class ends up as the same object in both the original and the
                // clone, whereas Unity's serialization gives the clone its own copy.
                default: return v;
            }
        }
    }
}
