// Stand-in for the game engine's player loop, kept apart from the engine's own names: the host registers
// scenes by name in build order, boots and runs frames of a given length. Lifecycle messages (Awake, OnEnable,
// Start, Update, OnDisable, OnDestroy, trigger messages) are found by name on each script, as the engine does.
using System.Collections;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.SceneManagement;

namespace EngineHost
{
    public static class Engine
    {
        internal const int DontDestroyHandle = -1;
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<Object> s_DestroyQueue = new List<Object>();
        static readonly List<KeyValuePair<string, Action>> s_Scenes = new List<KeyValuePair<string, Action>>();
        static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
        static readonly HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();
        static readonly HashSet<KeyCode> s_PendingKeys = new HashSet<KeyCode>();
        static string s_PendingScene;
        static bool s_Loading;
        static int s_NextHandle = 1;

        public static bool QuitRequested { get; internal set; }
        internal static float DeltaTime { get; private set; }
        internal static double Now { get; private set; }
        internal static Scene ActiveScene { get; private set; }
        static int FrameCount { get; set; }
        internal static HashSet<KeyCode> KeysUp { get; private set; } = new HashSet<KeyCode>();

        #region Host
        /// <summary>
        /// Destroys every object and forgets the scenes, time, keys, preferences and loaded resources.
        /// </summary>
        public static void Reset()
        {
            foreach (var go in s_Objects.Where(go => go.transform.parent == null).ToArray()) DestroyNow(go);
            s_Objects.Clear();
            s_Coroutines.Clear();
            s_DestroyQueue.Clear();
            s_Scenes.Clear();
            s_Touching.Clear();
            s_PendingKeys.Clear();
            KeysUp.Clear();
            s_PendingScene = null;
            ActiveScene = new Scene();
            Now = DeltaTime = 0;
            FrameCount = 0;
            QuitRequested = false;
            PlayerPrefs.DeleteAll();
            Resources.Clear();
            SceneManager.ClearEvents();
            ScreenshotManager.ClearEvents();
        }

        /// <summary>
        /// Registers a scene; the build runs when the scene loads, before any of its objects wakes.
        /// </summary>
        public static void RegisterScene(string name, Action build) { s_Scenes.Add(new KeyValuePair<string, Action>(name, build)); }

        /// <summary>
        /// Runs the static methods marked RuntimeInitializeOnLoadMethod, those before the scene load first.
        /// </summary>
        public static void Boot(params Assembly[] assemblies)
        {
            var methods = assemblies.SelectMany(a => a.GetTypes())
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Select(m => new { m, a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() })
                .Where(x => x.a != null)
                .OrderBy(x => x.a.loadType == RuntimeInitializeLoadType.BeforeSceneLoad ? 0 : 1);
            foreach (var x in methods) x.m.Invoke(null, null);
        }

        public static void PressKey(KeyCode key) { s_PendingKeys.Add(key); }

        /// <summary>
        /// Runs one frame: a pending scene load, Start, trigger messages, Update, coroutines, end of frame,
        /// then destroys what was destroyed during it.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            if (s_PendingScene != null) LoadNow();
            DeltaTime = deltaTime;
            Now += deltaTime;
            FrameCount++;
            KeysUp = new HashSet<KeyCode>(s_PendingKeys);
            s_PendingKeys.Clear();
            foreach (var b in Running().Where(b => !b.m_Started))
            {
                b.m_Started = true;
                Call(b, FindMethod(b.GetType(), "Start", 0), null);
            }
            Physics();
            foreach (var b in Running().Where(b => b.m_Started)) Call(b, FindMethod(b.GetType(), "Update", 0), null);
            foreach (var c in s_Coroutines.ToArray())
            {
                if (!c.m_EndOfFrame && FrameCount >= c.m_WakeFrame && Now + 1e-6 >= c.m_WakeTime) Step(c);
            }
            foreach (var c in s_Coroutines.ToArray())
            {
                if (c.m_EndOfFrame) Step(c);
            }
            ProcessDestroy();
            KeysUp.Clear();
        }

        /// <summary>
        /// Runs frames of frameLength until seconds have passed.
        /// </summary>
        public static void Run(float seconds, float frameLength = 0.05f)
        {
            for (float t = 0; t < seconds - 1e-4f && !QuitRequested; t += frameLength) Frame(frameLength);
        }
        #endregion

        #region Objects
        internal static void Register(GameObject go)
        {
            go.m_Scene = ActiveScene.handle;
            s_Objects.Add(go);
        }

        public static IEnumerable<GameObject> Objects() { return s_Objects.Where(go => !go.m_Destroyed); }

        static IEnumerable<Behaviour> Running()
        {
            return s_Objects.ToArray().Where(go => go.activeInHierarchy)
                .SelectMany(go => go.m_Components.ToArray()).OfType<Behaviour>()
                .Where(b => b.enabled && !b.m_Destroyed && b.gameObject.activeInHierarchy);
        }

        static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform)
            {
                foreach (var g in Tree(child.gameObject)) yield return g;
            }
        }

        internal static void SetScene(GameObject root, int handle)
        {
            foreach (var go in Tree(root)) go.m_Scene = handle;
        }

        /// <summary>
        /// Awake the first time the object is active in the hierarchy, then OnEnable while enabled.
        /// </summary>
        internal static void Wake(Behaviour b)
        {
            if (s_Loading || b.m_Destroyed) return;
            if (!b.m_Awoken)
            {
                b.m_Awoken = true;
                Call(b, FindMethod(b.GetType(), "Awake", 0), null);
            }
            if (b.enabled && !b.m_OnEnabled && !b.m_Destroyed && b.gameObject.activeInHierarchy)
            {
                b.m_OnEnabled = true;
                Call(b, FindMethod(b.GetType(), "OnEnable", 0), null);
            }
        }

        internal static void Disable(Behaviour b)
        {
            if (!b.m_OnEnabled) return;
            b.m_OnEnabled = false;
            Call(b, FindMethod(b.GetType(), "OnDisable", 0), null);
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (s_Loading) return;
            foreach (var g in Tree(go).ToArray())
            {
                if (g.activeInHierarchy != active) continue;
                foreach (var b in g.m_Components.ToArray().OfType<Behaviour>())
                {
                    if (active)
                    {
                        Wake(b);
                        continue;
                    }
                    Disable(b);
                    if (b is MonoBehaviour mb) StopCoroutines(mb);
                }
            }
        }

        internal static void QueueDestroy(Object o)
        {
            if (!Object.IsNull(o)) s_DestroyQueue.Add(o);
        }

        static void ProcessDestroy()
        {
            while (s_DestroyQueue.Count > 0)
            {
                var o = s_DestroyQueue[0];
                s_DestroyQueue.RemoveAt(0);
                if (o is GameObject go) DestroyNow(go);
                else if (o is Component c) DestroyComponent(c);
                else o.m_Destroyed = true;
            }
        }

        static void DestroyNow(GameObject root)
        {
            if (root.m_Destroyed) return;
            foreach (var go in Tree(root).ToArray())
            {
                foreach (var c in go.m_Components.ToArray()) DestroyComponent(c);
                go.m_Destroyed = true;
                s_Objects.Remove(go);
            }
            if (root.transform.parent != null) root.transform.parent.m_Children.Remove(root.transform);
        }

        static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            if (c is Behaviour b)
            {
                Disable(b);
                if (b is MonoBehaviour mb) StopCoroutines(mb, true);
                if (b.m_Awoken) Call(b, FindMethod(b.GetType(), "OnDestroy", 0), null);
            }
            c.m_Destroyed = true;
            if (!(c is Transform)) c.gameObject.m_Components.Remove(c);
        }
        #endregion

        #region Messages
        /// <summary>
        /// The parameterless (or one-parameter) method of that name, declared on the type or a base script.
        /// </summary>
        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            string key = type.FullName + "." + name + "/" + parameters;
            if (s_Methods.TryGetValue(key, out var found)) return found;
            for (var t = type; found == null && t != null && t != typeof(Behaviour); t = t.BaseType)
            {
                found = t.GetMethods(Flags).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
            }
            return s_Methods[key] = found;
        }

        /// <summary>
        /// Calls a script's method; an exception is printed and the frame goes on, as in the engine.
        /// </summary>
        internal static void Call(Object target, MethodInfo method, object[] args)
        {
            if (method == null) return;
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine("Exception: " + e.InnerException);
            }
        }

        static void Physics()
        {
            // Only enabled BoxColliders on active objects take part, and they are checked once per
            // frame rather than once per fixed step. No Rigidbody is needed and only trigger
            // messages are sent, whereas Unity has other collider shapes, needs a Rigidbody on one
            // side of a pair and sends collision messages for solid pairs.
            var colliders = s_Objects.Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<BoxCollider>()).Where(c => c.enabled).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            foreach (var trigger in colliders.Where(c => c.isTrigger))
            {
                foreach (var other in colliders.Where(c => c.gameObject != trigger.gameObject && Overlap(trigger, c))) now.Add((trigger, other));
            }
            foreach (var pair in s_Touching.Where(p => !now.Contains(p)).ToArray()) Send(pair, "OnTriggerExit");
            foreach (var pair in now) Send(pair, s_Touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            s_Touching.Clear();
            s_Touching.UnionWith(now);
        }

        static bool Overlap(BoxCollider a, BoxCollider b)
        {
            Vector3 d = a.transform.position + a.center - b.transform.position - b.center;
            // The boxes are compared as axis-aligned boxes of their own size, so the transform's
            // rotation and scale are ignored, unlike Unity, where a collider turns and scales with
            // its transform.
            return Math.Abs(d.x) * 2 <= a.size.x + b.size.x && Math.Abs(d.y) * 2 <= a.size.y + b.size.y && Math.Abs(d.z) * 2 <= a.size.z + b.size.z;
        }

        static void Send((Collider trigger, Collider other) pair, string message)
        {
            if (!pair.trigger.m_Destroyed) pair.trigger.gameObject.SendMessage(message, pair.other);
            if (!pair.other.m_Destroyed) pair.other.gameObject.SendMessage(message, pair.trigger);
        }
        #endregion

        #region Coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { m_Routine = routine, m_Owner = owner };
            s_Coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            bool more = false;
            if (!c.m_Done)
            {
                try
                {
                    more = c.m_Routine.MoveNext();
                }
                catch (Exception e)
                {
                    Console.WriteLine("Exception: " + e);
                }
            }
            if (!more || c.m_Done)
            {
                c.m_Done = true;
                s_Coroutines.Remove(c);
                return;
            }
            var current = c.m_Routine.Current;
            c.m_EndOfFrame = current is WaitForEndOfFrame;
            c.m_WakeFrame = FrameCount + 1;
            // Any other yielded value waits exactly one frame, a nested IEnumerator or Coroutine
            // included, whereas Unity waits for a nested coroutine to finish.
            c.m_WakeTime = current is WaitForSeconds w ? Now + w.m_Seconds : 0;
        }

        internal static void StopCoroutines(MonoBehaviour owner, bool invokesToo = false)
        {
            foreach (var c in s_Coroutines.Where(c => c.m_Owner == (object)owner && (invokesToo || !c.m_Invoke)).ToArray())
            {
                c.m_Done = true;
                s_Coroutines.Remove(c);
            }
        }
        #endregion

        #region Scenes
        internal static void RequestLoad(string name)
        {
            if (s_Scenes.Any(s => s.Key == name)) s_PendingScene = name;
            else Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
        }

        static void LoadNow()
        {
            string name = s_PendingScene;
            s_PendingScene = null;
            var previous = ActiveScene;
            foreach (var go in s_Objects.Where(go => go.transform.parent == null && go.m_Scene != DontDestroyHandle).ToArray()) DestroyNow(go);
            if (previous.IsValid()) SceneManager.RaiseUnloaded(previous);
            int index = s_Scenes.FindIndex(s => s.Key == name);
            ActiveScene = new Scene { handle = s_NextHandle++, name = name, buildIndex = index };
            int first = s_Objects.Count;
            s_Loading = true;
            try
            {
                if (s_Scenes[index].Value != null) s_Scenes[index].Value();
            }
            finally
            {
                s_Loading = false;
            }
            foreach (var go in s_Objects.Skip(first).ToArray().Where(go => go.activeInHierarchy))
            {
                foreach (var b in go.m_Components.ToArray().OfType<Behaviour>()) Wake(b);
            }
            ProcessDestroy();
            Console.WriteLine("[scene] " + name + " loaded");
            SceneManager.RaiseActiveSceneChanged(previous, ActiveScene);
        }
        #endregion
    }
}
