// Stand-in for the Unity player loop: scene loading, Awake/OnEnable/Start/Update/LateUpdate, Invoke, coroutines, deferred Destroy and Instantiate; also Time, Debug, Application, SystemInfo and SceneManager (UnityEngine, UnityEngine.SceneManagement).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        class Timer { public Object owner; public string name; public double due; public Action action; }

        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static event Action afterFrame;
        public static readonly List<Exception> exceptions = new List<Exception>();
        public static string sceneName { get; private set; }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Timer> timers = new List<Timer>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool live;
        static int suspended;
        static string pendingScene;

        public static IEnumerable<GameObject> sceneObjects => objects.Where(g => !g.destroyed);

        public static void Reset()
        {
            objects.Clear(); timers.Clear(); coroutines.Clear(); destroyQueue.Clear(); exceptions.Clear();
            afterFrame = null;
            live = false; suspended = 0; pendingScene = null; sceneName = null;
            Time.frameCount = 0;
            Input.SetFrame(new KeyCode[0], false, new Dictionary<string, float>());
            Input.SetFrame(new KeyCode[0], false, new Dictionary<string, float>());
            Resources.prefabs.Clear();
            Resources.ClearCache();
            Networking.NetworkServer.listenPort = 0;
        }

        internal static void Register(GameObject go) => objects.Add(go);
        internal static bool IsLive(GameObject go) => live && suspended == 0 && !go.isPrefab && !go.destroyed;

        public static GameObject MakePrefab(GameObject root)
        {
            foreach (GameObject g in root.Subtree(false)) { g.isPrefab = true; objects.Remove(g); }
            return root;
        }

        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out Action build)) throw new ArgumentException("No scene named " + name);
            foreach (GameObject g in objects.ToArray())
                if (!g.transform.root.gameObject.keepOnLoad) DestroyNow(g);
            sceneName = name;
            live = false;
            build();
            live = true;
            foreach (GameObject g in objects.ToArray())
                if (!g.destroyed && g.activeInHierarchy) WakeObject(g);
        }

        public static void Frame()
        {
            Time.frameCount++;
            RunStarts();
            foreach (MonoBehaviour mb in Running()) Guard(mb, "Update");
            foreach (Timer t in timers.Where(t => t.due <= Time.timeDouble + 1e-9).OrderBy(t => t.due).ToArray())
            {
                if (!timers.Remove(t) || (t.owner != null && t.owner.destroyed)) continue;
                Run(t.action);
            }
            ResumeCoroutines(false);
            foreach (MonoBehaviour mb in Running()) Guard(mb, "LateUpdate");
            ResumeCoroutines(true);
            Run(() => afterFrame?.Invoke());
            foreach (Object o in destroyQueue.ToArray()) DestroyNow(o);
            destroyQueue.Clear();
            if (pendingScene != null)
            {
                string next = pendingScene;
                pendingScene = null;
                LoadScene(next);
            }
        }

        internal static void RequestScene(string name) => pendingScene = name;

        static IEnumerable<MonoBehaviour> Behaviours() =>
            objects.ToArray().SelectMany(g => g.components.ToArray()).OfType<MonoBehaviour>();

        static IEnumerable<MonoBehaviour> Running() =>
            Behaviours().Where(mb => mb.started).ToArray().Where(mb => !mb.destroyed && mb.enabled && mb.owner.activeInHierarchy);

        static void RunStarts()
        {
            while (true)
            {
                var due = Behaviours().Where(mb => !mb.started && mb.awoken && mb.enabled && mb.owner.activeInHierarchy).ToArray();
                if (due.Length == 0) return;
                foreach (MonoBehaviour mb in due)
                {
                    if (mb.started || mb.destroyed) continue;
                    mb.started = true;
                    Guard(mb, "Start");
                }
            }
        }

        // Lifecycle

        internal static void WakeObject(GameObject go)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
                if (!mb.destroyed && go.activeInHierarchy) Wake(mb);
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Guard(mb, "Awake");
            }
            if (mb.enabled && !mb.onEnabled && mb.owner.activeInHierarchy && !mb.destroyed) SetEnabledState(mb, true);
        }

        internal static void SetEnabledState(MonoBehaviour mb, bool on)
        {
            if (mb.onEnabled == on) return;
            mb.onEnabled = on;
            Guard(mb, on ? "OnEnable" : "OnDisable");
        }

        internal static List<(GameObject, bool)> ActiveStates(GameObject go) =>
            go.Subtree(false).Select(g => (g, g.activeInHierarchy)).ToList();

        internal static void ApplyActivation(List<(GameObject, bool)> before)
        {
            foreach (var (g, was) in before)
            {
                if (!IsLive(g) || g.activeInHierarchy == was) continue;
                if (!was) WakeObject(g);
                else foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToArray()) SetEnabledState(mb, false);
            }
        }

        // Reflection calls by name, most-derived declaration, any visibility.

        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methods[(type, name)] = m;
        }

        internal static bool Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = Find(mb.GetType(), name);
            if (m == null) return false;
            object result = m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, null, null);
            if (result is IEnumerator routine) StartCoroutine(mb, routine);
            return true;
        }

        static void Guard(MonoBehaviour mb, string name) => Run(() => Call(mb, name));

        static void Run(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                exceptions.Add(e);
                Console.WriteLine("Exception: " + e);
            }
        }

        // Invoke and timed callbacks

        internal static void AddTimer(Object owner, string name, float delay, Action action) =>
            timers.Add(new Timer { owner = owner, name = name, due = Time.timeDouble + delay, action = action });

        internal static void CancelTimers(Object owner, string name) =>
            timers.RemoveAll(t => t.owner == owner && (name == null || t.name == name));

        // Coroutines: run to the first yield at once, then resume next frame (or at this frame's end).

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            bool more = false;
            Run(() => more = c.routine.MoveNext());
            if (!more) return;
            // Only WaitForEndOfFrame is told apart here. Any other yielded value resumes on the
            // next frame, including a WaitForSeconds or a nested Coroutine. Unity instead waits
            // the given seconds, or until the nested coroutine has finished.
            c.atEndOfFrame = c.routine.Current is WaitForEndOfFrame;
            c.resumeFrame = Time.frameCount + (c.atEndOfFrame ? 0 : 1);
            coroutines.Add(c);
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.Where(c => c.atEndOfFrame == endOfFrame && c.resumeFrame <= Time.frameCount).ToArray())
            {
                coroutines.Remove(c);
                if (!c.owner.destroyed && c.owner.owner.activeInHierarchy) Step(c);
            }
        }

        // Destroy

        internal static void QueueDestroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (GameObject g in go.Subtree(false).Reverse().ToArray())
                {
                    foreach (Component c in g.components.ToArray()) DestroyComponent(c);
                    g.destroyed = true;
                    objects.Remove(g);
                }
                go.transform.Detach();
            }
            else if (obj is Component c) DestroyComponent(c);
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb && mb.awoken)
            {
                if (live) SetEnabledState(mb, false);
                if (live) Guard(mb, "OnDestroy");
            }
            c.destroyed = true;
            coroutines.RemoveAll(r => r.owner == c);
            timers.RemoveAll(t => t.owner == c);
        }

        // Instantiate: copy the hierarchy, copy serialized fields, point references into the original at the copy.

        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            suspended++;
            GameObject copy;
            try
            {
                copy = CloneTree(original, null, map);
                copy.name = original.name + "(Clone)";
                copy.transform.localPosition = original.transform.position;
                copy.transform.localRotation = original.transform.rotation;
                foreach (var pair in map)
                    if (pair.Key is MonoBehaviour src) CopyFields(src, (MonoBehaviour)pair.Value, map);
            }
            finally { suspended--; }
            if (IsLive(copy))
                foreach (GameObject g in copy.Subtree(false).ToArray())
                    if (g.activeInHierarchy) WakeObject(g);
            return copy;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer, activeField = src.activeField };
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.SetParent(parent);
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (Component c in src.components.Skip(1).Where(c => !c.destroyed))
            {
                Component cc;
                if (c is MonoBehaviour) cc = (Component)Activator.CreateInstance(c.GetType(), true);
                else cc = ((Component)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, null)).Fresh();
                cc.owner = go;
                if (c is Behaviour b) ((Behaviour)cc).enabledField = b.enabledField;
                go.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in src.transform.children.ToArray()) CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        static void CopyFields(MonoBehaviour src, MonoBehaviour dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsNotSerialized && Serializable(f.FieldType))
                        f.SetValue(dst, Remap(f.GetValue(src), map));
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array a)
            {
                var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            // Instances of other serializable classes are returned as they are, so the clone
            // shares them with the original. Unity instead gives the clone its own copy of each.
            return value;
        }
    }

    public static class Time
    {
        /// <summary>
        /// deltaTime is a fixed sixtieth of a second here, unlike Unity, where it is the measured
        /// length of the last frame.
        /// </summary>
        public static float deltaTime => 1f / 60f;
        public static int frameCount { get; internal set; }
        /// <summary>
        /// Time is derived from the frame count alone, so frame 90 gives 90 / 60 = 1.5 seconds. In
        /// Unity, time follows elapsed time, with frames of varying length.
        /// </summary>
        internal static double timeDouble => frameCount / 60.0;
        public static float time => (float)timeDouble;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        /// <summary>
        /// Only the exception's message is printed and context is ignored. Unity logs the full
        /// exception with its stack trace and links the entry to the context object.
        /// </summary>
        public static void LogException(Exception exception, Object context) => Console.WriteLine("Exception: " + exception.Message);
    }

    public static class Application
    {
        /// <summary>
        /// The path is a fixed folder under the system temp directory and can be set. In Unity the
        /// property is read-only and its value is chosen by the platform.
        /// </summary>
        public static string persistentDataPath { get; set; } =
            System.IO.Path.Combine(System.IO.Path.GetTempPath(), "storage", "Android", "data", "com.example.game", "files");
    }

    public static class SystemInfo
    {
        /// <summary>
        /// This is a fixed, settable string here; in Unity the property is read-only and reports
        /// the actual device.
        /// </summary>
        public static string deviceModel { get; set; } = "PC";
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only Single exists here; Unity also has Additive.
    /// </summary>
    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => EngineHost.RequestScene(sceneName);
        /// <summary>
        /// mode is ignored, so every load replaces the current scene. In Unity, Additive loads the
        /// new scene alongside the ones already open.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) => EngineHost.RequestScene(sceneName);
    }
}
