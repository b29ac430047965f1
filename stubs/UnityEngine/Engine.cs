// Part of the stand-in for the Unity engine: the host-driving API, the player loop, Time, Input and SceneManager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        public static Action<string> Output = Console.WriteLine;
        public static void Print(string line) => Output?.Invoke(line);

        public static bool QuitRequested { get; internal set; }
        public static string CurrentScene { get; private set; }

        static readonly List<GameObject> objects = new List<GameObject>();      // live GameObjects in creation order, prefabs too
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<GameObject> built = new List<GameObject>();       // touched inside a build section
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static int buildDepth;
        static long serial;
        static string pendingScene;
        static Vector2 pointer;
        internal static bool pointerDown;
        internal static double time, realtime;
        internal static int frameCount;

        internal static double FrameTime => 1.0 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);

        public static void Reset()
        {
            buildDepth = 0;
            foreach (var go in Roots()) if (!go.destroyed) DestroyNow(go);
            foreach (var go in objects)
            {
                go.destroyed = true;
                foreach (var c in go.components) c.destroyed = true;
            }
            objects.Clear();
            coroutines.Clear();
            scenes.Clear();
            toDestroy.Clear();
            built.Clear();
            pendingKeys.Clear();
            keys.Clear();
            pendingScene = null;
            CurrentScene = null;
            pointerDown = false;
            pointer = new Vector2(0, 0);
            time = realtime = 0;
            frameCount = 0;
            Time.timeScale = 1;
            Application.targetFrameRate = -1;
            QuitRequested = false;
            PlayerPrefs.Reload();
        }

        // ---- scenes and building ----

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        public static void LoadSceneNow(string name)
        {
            if (!scenes.TryGetValue(name, out var build))
            {
                Print("error: scene '" + name + "' is not registered");
                return;
            }
            foreach (var go in Roots()) if (!go.dontDestroy && !go.destroyed) DestroyNow(go);
            BeginBuild();
            try { build(); }
            finally { EndBuild(); }
            CurrentScene = name;
            Print("scene: " + name);
        }

        internal static void RequestScene(string name) => pendingScene = name;

        public static void BeginBuild() => buildDepth++;

        // Awake + OnEnable for what was created or activated in the section, in creation order.
        public static void EndBuild()
        {
            if (buildDepth > 0 && --buildDepth > 0) return;
            var list = built.Distinct().OrderBy(g => g.serial).ToList();
            built.Clear();
            foreach (var go in list) Refresh(go, false);
        }

        public static void MakePrefab(GameObject go)
        {
            go.prefab = true;
            foreach (var t in go.transform.children) MakePrefab(t.go);
        }

        // ---- the frame ----

        public static void Step()
        {
            double dt = FrameTime;
            frameCount++;
            realtime += dt;
            time += dt * Time.timeScale;
            keys.Clear();
            keys.UnionWith(pendingKeys);
            pendingKeys.Clear();

            var all = AllObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (var b in all)
                if (!b.destroyed && b.onState && !b.started)
                {
                    b.started = true;
                    if (Call(b, "Start") is IEnumerator routine) b.StartCoroutine(routine);
                }
            foreach (var b in all) if (!b.destroyed && b.onState && b.started) Call(b, "Update");
            ResumeCoroutines(false);
            foreach (var b in all) if (!b.destroyed && b.onState && b.started) Call(b, "LateUpdate");
            ResumeCoroutines(true);

            while (toDestroy.Count > 0)
            {
                var o = toDestroy[0];
                toDestroy.RemoveAt(0);
                DestroyNow(o);
            }
            if (pendingScene != null)
            {
                var s = pendingScene;
                pendingScene = null;
                LoadSceneNow(s);
            }
            keys.Clear();
        }

        public static void Run(float seconds)
        {
            double end = realtime + seconds - 1e-9;
            do Step(); while (realtime < end && !QuitRequested);
        }

        public static void PressKey(KeyCode key) => pendingKeys.Add(key);

        // ---- the scene graph ----

        static List<GameObject> Roots() => objects.Where(g => !g.destroyed && !g.prefab && g.transform.parentT is null).ToList();

        public static IEnumerable<GameObject> AllObjects()
        {
            var list = new List<GameObject>();
            foreach (var root in Roots()) Collect(root, list);
            return list;
        }

        static void Collect(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (var t in go.transform.children) Collect(t.go, list);
        }

        public static GameObject Find(string name) => AllObjects().FirstOrDefault(g => g.m_name == name);

        internal static void Register(GameObject go)
        {
            go.serial = ++serial;
            objects.Add(go);
        }

        // Brings the behaviours of go (and its children when deep) in line with its state:
        // Awake once when active in the hierarchy, OnEnable when it becomes active and enabled, coroutines stopped when inactive.
        internal static void Refresh(GameObject go, bool deep)
        {
            if (go.destroyed || go.prefab) return;
            // Inside a build section, Awake and OnEnable wait for EndBuild. Unity instead runs
            // them before Instantiate or AddComponent returns on an active object.
            if (buildDepth > 0) built.Add(go);
            else
                foreach (var c in go.components.ToList())
                {
                    if (c is not MonoBehaviour m || m.destroyed || m.go != go) continue;
                    if (go.activeInHierarchy && !m.awoken)
                    {
                        m.awoken = true;
                        Call(m, "Awake");
                    }
                    bool active = !m.destroyed && go.activeInHierarchy;
                    bool on = active && m.enabledField;
                    if (on && !m.onState)
                    {
                        m.onState = true;
                        Call(m, "OnEnable");
                    }
                    else if (!on) m.onState = false;
                    if (!active) StopCoroutines(m, null);
                }
            if (deep) foreach (var t in go.transform.children.ToList()) Refresh(t.go, true);
        }

        internal static void DestroyLater(Object o)
        {
            if (o is not null && !o.destroyed && !toDestroy.Contains(o)) toDestroy.Add(o);
        }

        internal static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed) return;
            if (o is GameObject go)
            {
                go.transform.parentT?.children.Remove(go.transform);
                go.transform.parentT = null;
                DestroyTree(go);
            }
            else if (o is Component c && c is not Transform)
            {
                DestroyComponent(c);
                c.go.components.Remove(c);
            }
            else if (o is not Component) o.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var c in go.components.ToList()) DestroyComponent(c);
            go.destroyed = true;
            objects.Remove(go);
            foreach (var t in go.transform.children.ToList()) DestroyTree(t.go);
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour m)
            {
                StopCoroutines(m, null);
                if (m.awoken && !c.go.prefab) Call(m, "OnDestroy");
            }
            c.destroyed = true;
        }

        // ---- messages ----

        internal static object Call(MonoBehaviour b, string name)
        {
            var type = b.GetType();
            if (!messages.TryGetValue((type, name), out var method))
            {
                for (var t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[(type, name)] = method;
            }
            if (method == null) return null;
            try { return method.Invoke(b, null); }
            catch (TargetInvocationException e)
            {
                Print("exception: " + e.InnerException);
                return null;
            }
        }

        // A handler's exception printed, as Unity logs it, and play goes on.
        public static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Print("exception: " + (e is TargetInvocationException t ? t.InnerException : e)); }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.go.activeInHierarchy)
            {
                Print("error: Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Resume(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var c in coroutines.ToList())
                if (ReferenceEquals(c.owner, owner) && (routine == null || ReferenceEquals(c.routine, routine)))
                {
                    c.stopped = true;
                    coroutines.Remove(c);
                }
        }

        // Runs the routine up to its next yield; a finished nested coroutine resumes the one waiting for it at once.
        static void Resume(Coroutine c)
        {
            while (true)
            {
                bool more;
                try { more = c.routine.MoveNext(); }
                catch (Exception e)
                {
                    Print("exception: " + e);
                    more = false;
                }
                if (c.stopped) return;
                if (!more)
                {
                    c.done = true;
                    coroutines.Remove(c);
                    var w = c.waiter;
                    if (w != null && !w.stopped) Resume(w);
                    return;
                }
                c.wait = c.routine.Current;
                c.since = frameCount;
                if (c.wait is Coroutine child)
                {
                    if (child.done) continue;
                    child.waiter = c;
                }
                else if (c.wait is WaitForSeconds s) c.resumeAt = time + s.seconds;
                return;
            }
        }

        // The clock here is simulated, so `yield return www` waits (up to 30 s of real time) for the request to finish.
        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToList())
            {
                if (c.stopped || c.done || c.wait is Coroutine) continue;
                bool ready = endOfFrame
                    ? c.wait is WaitForEndOfFrame
                    : c.wait is not WaitForEndOfFrame && c.since < frameCount && c.wait switch
                    {
                        WaitForSeconds _ => time >= c.resumeAt - 1e-6,
                        WWW w => w.isDone || System.Threading.SpinWait.SpinUntil(() => w.isDone, 30000),
                        _ => true,
                    };
                if (ready) Resume(c);
            }
        }

        // ---- input driving ----

        public static bool Click(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return false;
            var button = go.GetComponent<Button>();
            // A Button's onClick runs alone here. EventTrigger entries and IPointerDownHandler
            // components on the same object get no events, though a real click in Unity would
            // deliver those too.
            if (button != null)
            {
                if (!button.interactable || !button.enabled) return false;
                Guard(button.onClick.Invoke);
                return true;
            }
            PointerDown(go, pointer);
            PointerUp(go, pointer);
            return true;
        }

        public static void PointerDown(GameObject go, Vector2 position)
        {
            pointerDown = true;
            pointer = position;
            Send(go, EventTriggerType.PointerDown, new PointerEventData(null) { position = position });
        }

        public static void PointerUp(GameObject go, Vector2 position)
        {
            pointer = position;
            Send(go, EventTriggerType.PointerUp, new PointerEventData(null) { position = position });
            pointerDown = false;
        }

        public static void Drag(GameObject go, Vector2 delta)
        {
            pointer += delta;
            Send(go, EventTriggerType.Drag, new PointerEventData(null) { position = pointer, delta = delta });
        }

        public static void EndDrag(GameObject go) => Send(go, EventTriggerType.EndDrag, new PointerEventData(null) { position = pointer });

        public static void EndEdit(GameObject go, string text)
        {
            var field = go.GetComponent<InputField>();
            if (field == null) return;
            field.text = text;
            Guard(() => field.onEndEdit.Invoke(text));
        }

        // EventTrigger entries of that type and IPointerDownHandler components, in component order.
        static void Send(GameObject go, EventTriggerType type, PointerEventData data)
        {
            // Events reach only go itself, without Unity's bubbling up to the first parent that
            // handles them. Of the handler interfaces, only IPointerDownHandler is ever called.
            if (go == null || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToList())
            {
                if (c is not Behaviour b || !b.isActiveAndEnabled) continue;
                if (c is EventTrigger trigger)
                {
                    foreach (var e in trigger.triggers.ToList())
                        if (e.eventID == type) Guard(() => e.callback.Invoke(data));
                }
                else if (type == EventTriggerType.PointerDown && c is IPointerDownHandler h) Guard(() => h.OnPointerDown(data));
            }
        }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed per frame rather than measured as in Unity. For example, targetFrameRate 30 with
        /// timeScale 0.5 gives 1/30 × 0.5 ≈ 0.0167 s on every frame, and an unset rate counts as
        /// 60.
        /// </summary>
        public static float deltaTime => (float)(Engine.FrameTime * timeScale);
        public static float time => (float)Engine.time;
        /// <summary>
        /// Advances by one simulated frame per Step, not by the wall clock as Unity's does, so it
        /// ignores how long a frame really took.
        /// </summary>
        public static float realtimeSinceStartup => (float)Engine.realtime;
        public static float timeScale { get; set; } = 1;
    }

    /// <summary>
    /// Only Escape is defined, with the same value 27 it has in Unity's much larger KeyCode.
    /// </summary>
    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keys.Contains(key);
        public static int touchCount => Engine.pointerDown ? 1 : 0;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Deferred to the end of the frame, as in Unity.
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
    }
}
