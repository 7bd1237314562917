// Stand-in for the game engine's player loop (UnityEngine): not the engine, a plain host that runs
// the scripts' messages, coroutines, physics and audio frame by frame. The Engine class is the host
// hooks a program (example/, tests/) uses to play the engine's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        public static bool quitRequested;
        public static string openedURL;
        public static List<string> guiBoxes = new List<string>();
        public static Vector2 mouseDelta;
        public static Vector3 mousePosition;

        static string dataPath;
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "Program");
                }
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set { dataPath = value; }
        }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string activeScene = "";
        internal static AsyncOperation pendingLoad;
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static int frame;
        internal static float fixedAccumulator;
        internal static List<Object> destroyQueue = new List<Object>();
        static int deferDepth;
        static List<Component> deferred = new List<Component>();
        static readonly FrameContext context = new FrameContext();

        public static void AddScene(string name, Action build) { scenes[name] = build; }

        public static void AddResource(string path, Object asset) { resources[path] = asset; }

        public static void SetKey(KeyCode key, bool down)
        {
            if (down) keys.Add(key); else keys.Remove(key);
        }

        /// <summary>
        /// Forgets every object, scene, resource, input state, time and flag.
        /// </summary>
        public static void Reset()
        {
            objects.Clear();
            coroutines.Clear();
            resources.Clear();
            scenes.Clear();
            destroyQueue.Clear();
            deferred.Clear();
            deferDepth = 0;
            activeScene = "";
            pendingLoad = null;
            keys.Clear();
            Input.Reset();
            InputSystem.InputAction.active.Clear();
            mouseDelta = Vector2.zero;
            mousePosition = Vector3.zero;
            quitRequested = false;
            openedURL = null;
            guiBoxes.Clear();
            frame = 0;
            fixedAccumulator = 0;
            Time.Reset();
            Physics.pairs.Clear();
            Shader.globals.Clear();
            RenderSettings.skybox = null;
            QualitySettings.level = QualitySettings.names.Length - 1;
            QualitySettings.vSyncCount = 0;
            Application.targetFrameRate = -1;
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            AudioListener.volume = 1;
            AudioListener.pause = false;
            CrashReportHandler.CrashReportHandler.metadata.Clear();
            EventSystems.EventSystem.current = null;
            Bolt.EventBus.handlers.Clear();
            Steamworks.SteamAPI.Reset();
            context.Clear();
        }

        /// <summary>
        /// Runs frames of 1/60 s for the given scaled-independent number of seconds.
        /// </summary>
        public static void Run(float seconds)
        {
            int frames = Mathf.Max(1, (int)Math.Round(seconds * 60));
            for (int i = 0; i < frames; i++)
            {
                Step();
            }
        }

        public static void Step(float deltaTime = 1f / 60)
        {
            if (SynchronizationContext.Current != context)
            {
                SynchronizationContext.SetSynchronizationContext(context);
            }
            frame++;
            if (pendingLoad != null && pendingLoad.allowSceneActivation)
            {
                var op = pendingLoad;
                pendingLoad = null;
                LoadNow(op.sceneName);
                op.isDone = true;
            }

            Time.unscaledDeltaTime = deltaTime;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;

            Input.Update();
            InputSystem.InputAction.Update();

            foreach (var b in Behaviours())
            {
                if (!b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    var result = Send(b, "Start");
                    if (result is IEnumerator routine)
                    {
                        b.StartCoroutine(routine);
                    }
                }
            }

            fixedAccumulator += Time.deltaTime;
            float frameDelta = Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-5f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = frameDelta;

            Broadcast("Update");
            context.Drain();
            RunCoroutines(false);
            Broadcast("LateUpdate");
            AudioSource.AdvanceAll(Time.deltaTime);
            guiBoxes.Clear();
            Broadcast("OnGUI");
            RunCoroutines(true);

            var queue = destroyQueue.ToArray();
            destroyQueue.Clear();
            foreach (var o in queue)
            {
                Object.DestroyImmediate(o);
            }
            mouseDelta = Vector2.zero;
        }

        internal static void LoadNow(string name)
        {
            Action build;
            if (!scenes.TryGetValue(name, out build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (var go in objects.ToArray())
            {
                if (go.transform.parent == null && !go.dontDestroyOnLoad)
                {
                    Object.DestroyImmediate(go);
                }
            }
            activeScene = name;
            BeginDefer();
            try
            {
                build();
            }
            finally
            {
                EndDefer();
            }
        }

        internal static void BeginDefer() { deferDepth++; }

        internal static void EndDefer()
        {
            if (--deferDepth > 0)
            {
                return;
            }
            var list = deferred.ToArray();
            deferred.Clear();
            foreach (var c in list)
            {
                if (c && c.gameObject.activeInHierarchy)
                {
                    Wake(c);
                }
            }
        }

        /// <summary>
        /// A new component gets Awake and OnEnable at once, unless a scene is being built.
        /// </summary>
        internal static void Added(Component c)
        {
            if (deferDepth > 0)
            {
                deferred.Add(c);
            }
            else if (c.gameObject.activeInHierarchy)
            {
                Wake(c);
            }
        }

        internal static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                if (c is MonoBehaviour)
                {
                    Send(c, "Awake");
                }
            }
            if (c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy && !b.enabledSent)
            {
                b.enabledSent = true;
                Send(c, "OnEnable");
            }
        }

        internal static void Sleep(Component c)
        {
            if (c is Behaviour b && b.enabledSent)
            {
                b.enabledSent = false;
                Send(c, "OnDisable");
            }
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.awoken)
                    {
                        list.Add(mb);
                    }
                }
            }
            return list;
        }

        static void Broadcast(string message)
        {
            foreach (var b in Behaviours())
            {
                if (b.started && b.isActiveAndEnabled)
                {
                    Send(b, message);
                }
            }
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMessage(Type type, string name)
        {
            MethodInfo m;
            if (!methods.TryGetValue((type, name), out m))
            {
                for (var t = type; t != null && m == null; t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && !x.IsAbstract && x.GetParameters().Length <= 2);
                }
                methods[(type, name)] = m;
            }
            return m;
        }

        /// <summary>
        /// Calls a message on one component; an exception is logged and the frame goes on.
        /// </summary>
        internal static object Send(Component c, string name, params object[] args)
        {
            var m = FindMessage(c.GetType(), name);
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(c, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done || co.frame == frame && !endOfFrame || (co.wait is WaitForEndOfFrame) != endOfFrame)
                {
                    continue;
                }
                if (!co.owner || !co.owner.gameObject.activeInHierarchy)
                {
                    co.done = true;
                }
                else if (co.Ready())
                {
                    co.Advance();
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        /// <summary>
        /// The engine's SynchronizationContext: continuations run on the frame loop.
        /// </summary>
        sealed class FrameContext : SynchronizationContext
        {
            readonly Queue<(SendOrPostCallback, object)> queue = new Queue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state)
            {
                lock (queue) queue.Enqueue((d, state));
            }

            public override void Send(SendOrPostCallback d, object state) { d(state); }

            public void Clear()
            {
                lock (queue) queue.Clear();
            }

            public void Drain()
            {
                int count;
                lock (queue) count = queue.Count;
                for (int i = 0; i < count; i++)
                {
                    (SendOrPostCallback, object) item;
                    lock (queue) item = queue.Dequeue();
                    try
                    {
                        item.Item1(item.Item2);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitUntil : YieldInstruction
    {
        internal Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    /// <summary>
    /// A running coroutine: a stack of enumerators and what the top one waits for.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float resumeAt;
        internal int frame;
        internal bool done;

        internal bool Ready()
        {
            switch (wait)
            {
                case WaitForSeconds _: return Time.time >= resumeAt;
                case WaitUntil w: return w.predicate();
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        internal void Advance()
        {
            frame = Engine.frame;
            while (!done)
            {
                var top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    done = true;
                    return;
                }
                if (!moved)
                {
                    stack.Pop();
                    done = stack.Count == 0;
                    continue;
                }
                wait = top.Current;
                if (wait is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                if (wait is WaitForSeconds w)
                {
                    resumeAt = Time.time + w.seconds;
                }
                return;
            }
        }
    }
}
