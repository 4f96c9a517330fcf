// Stand-in for the Unity engine's player loop (frames, lifecycle messages, coroutines, Invoke, triggers, scene
// loading) plus Time, Application and the yield instructions: plain, no rendering/physics engine. The host drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal int minFrame;
        internal float until;
        internal bool done;
    }

    public sealed class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation
    {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }

    public class ResourceRequest : AsyncOperation { }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float unscaledTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Application
    {
        public static bool isQuit { get; internal set; }
        public static string openedUrl { get; internal set; }

        /// <summary>
        /// Unity ends the player on Quit and ignores it in the editor. Here it only sets isQuit and
        /// prints, so the host keeps calling Step, and Step broadcasts OnApplicationQuit once at
        /// the end of the next frame.
        /// </summary>
        public static void Quit() { isQuit = true; Console.WriteLine("[Application] Quit"); }
        /// <summary>
        /// Unity hands the URL to the system. Here it is only stored in openedUrl and printed.
        /// </summary>
        public static void OpenURL(string url) { openedUrl = url; Console.WriteLine("[Application] OpenURL " + url); }
        public static AsyncOperation LoadLevelAsync(string name) { return Engine.LoadAsync(name); }
    }

    public static class Engine
    {
        internal sealed class Invocation { internal MonoBehaviour owner; internal string method; internal float next, repeat; }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static AsyncOperation loadOp;
        static Action loadBuild;
        static int loadStage;
        static bool quitSent;

        public static IEnumerable<GameObject> Roots { get { return roots.AsReadOnly(); } }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        public static void MarkStarted(MonoBehaviour behaviour) { behaviour.started = true; }

        // Puts a built hierarchy in the scene as a root; Awake/OnEnable run now for its active components.
        public static void Activate(GameObject root)
        {
            if (!(root.transform.parent is null)) root.transform.Detach();
            if (!root.sceneRoot) { root.sceneRoot = true; roots.Add(root); }
            Sync(root);
        }

        // Sends a message (e.g. "OnApplicationPause", true) to every enabled behaviour in the scene.
        public static void Broadcast(string method, params object[] args)
        {
            foreach (MonoBehaviour mb in Active<MonoBehaviour>()) if (mb.live) Call(mb, method, args);
        }

        public static void Step(float dt)
        {
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += dt;
            Time.frameCount++;

            foreach (MonoBehaviour mb in Active<MonoBehaviour>())
                if (mb.live && !mb.started) { mb.started = true; Call(mb, "Start"); }
            // FixedUpdate runs exactly once per Step, whatever dt is. Unity runs it on a fixed
            // timestep, zero or more times per frame.
            Phase("FixedUpdate");
            Phase("Update");
            RunCoroutines();
            RunInvokes();
            Phase("LateUpdate");
            GUI.BeginPass();
            Phase("OnGUI");
            GUI.EndPass();
            // Trigger contacts are checked here, after LateUpdate and OnGUI, instead of in Unity's
            // physics step before Update.
            RunTriggers();
            while (toDestroy.Count > 0)
            {
                Object o = toDestroy[0];
                toDestroy.RemoveAt(0);
                DestroyNow(o);
            }
            if (Application.isQuit && !quitSent) { quitSent = true; Broadcast("OnApplicationQuit"); }
            RunSceneLoad();
            Input.EndFrame();
        }

        public static void Reset()
        {
            foreach (GameObject root in roots) MarkDestroyed(root.transform);
            roots.Clear(); toDestroy.Clear(); coroutines.Clear(); invokes.Clear(); scenes.Clear(); touching.Clear();
            loadOp = null; loadBuild = null; quitSent = false;
            Time.time = Time.deltaTime = Time.unscaledTime = 0f;
            Time.timeScale = 1f;
            Time.frameCount = 0;
            Input.Reset();
            PlayerPrefs.DeleteAll();
            GUI.Reset();
            Application.isQuit = false;
            Application.openedUrl = null;
            Screen.width = 960; Screen.height = 540;
            AudioListener.pause = false;
            AndroidJavaObject.calls.Clear();
            Umeng.Analytics.reports.Clear();
        }

        // Components of type T on objects active in the scene, in hierarchy order.
        internal static List<T> Active<T>()
        {
            List<T> list = new List<T>();
            foreach (GameObject root in roots.ToArray()) Walk(root.transform, list);
            return list;
        }

        static void Walk<T>(Transform t, List<T> list)
        {
            if (!t.gameObject.activeSelf) return;
            foreach (Component c in t.gameObject.components) if (c is T x) list.Add(x);
            foreach (Transform child in t.children) Walk(child, list);
        }

        static void Subtree(Transform t, List<MonoBehaviour> list)
        {
            foreach (Component c in t.gameObject.components) if (c is MonoBehaviour mb) list.Add(mb);
            foreach (Transform child in t.children) Subtree(child, list);
        }

        // Brings every behaviour under go up to date with its object's activity: Awake, OnEnable / OnDisable.
        internal static void Sync(GameObject go)
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            Subtree(go.transform, list);
            foreach (MonoBehaviour mb in list) SyncOne(mb);
        }

        internal static void SyncOne(MonoBehaviour mb)
        {
            if (!mb.awoken && !mb.destroyed && mb.gameObject.activeInHierarchy) { mb.awoken = true; Call(mb, "Awake"); }
            bool live = !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;
            if (live && !mb.live)
            {
                mb.live = true;
                Call(mb, "OnEnable");
                // OnBecameVisible and OnBecameInvisible are tied to enabling and disabling here.
                // In Unity they come from a renderer entering or leaving a camera's view.
                if (mb.live) Call(mb, "OnBecameVisible");
            }
            else if (!live && mb.live)
            {
                mb.live = false;
                Call(mb, "OnBecameInvisible");
                Call(mb, "OnDisable");
            }
            if (mb.destroyed || !mb.gameObject.activeInHierarchy)
                foreach (Coroutine c in coroutines.ToArray()) if (ReferenceEquals(c.owner, mb)) Stop(c);
        }

        static void Phase(string method)
        {
            foreach (MonoBehaviour mb in Active<MonoBehaviour>()) if (mb.live && mb.started) Call(mb, method);
        }

        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && (found == null || m.GetParameters().Length < found.GetParameters().Length)) found = m;
            return methods[(type, name)] = found;
        }

        // Calls a message by name; an exception is logged and the frame goes on.
        internal static void Call(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = Find(mb.GetType(), name);
            if (m == null) return;
            int n = m.GetParameters().Length;
            object[] pass = n == 0 ? null : new object[n];
            for (int i = 0; i < n; i++) pass[i] = i < args.Length ? args[i] : null;
            try
            {
                if (m.Invoke(mb, pass) is IEnumerator e) mb.StartCoroutine(e);
            }
            catch (Exception ex) { Debug.LogException(ex is TargetInvocationException t ? t.InnerException : ex); }
        }

        // Runs a coroutine to its next yield and records what it waits for.
        internal static void Advance(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception ex) { Debug.LogException(ex); more = false; }
            if (c.done) return;
            if (!more) { Stop(c); return; }
            c.wait = c.routine.Current;
            c.minFrame = Time.frameCount + 1;
            if (c.wait is WaitForSeconds w) c.until = Time.time + w.seconds;
        }

        internal static void Stop(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || Time.frameCount < c.minFrame) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { Stop(c); continue; }
                bool ready = c.wait is WaitForSeconds ? Time.time >= c.until
                    : c.wait is AsyncOperation op ? op.isDone
                    : c.wait is Coroutine other ? other.done
                    : true;
                if (ready) Advance(c);
            }
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (!invokes.Contains(i)) continue;
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (Time.time < i.next) continue;
                if (i.repeat > 0f) i.next += i.repeat; else invokes.Remove(i);
                Call(i.owner, i.method);
            }
        }

        static bool HasRigidbody(Transform t)
        {
            for (; !(t is null); t = t.parent) if (t.GetComponent<Rigidbody>() != null) return true;
            return false;
        }

        /// <summary>
        /// Each collider is an axis-aligned box of its size, centred on transform.position, with
        /// rotation and scale ignored, unlike Unity's collider shapes.
        /// </summary>
        static bool Overlap(Collider a, Collider b)
        {
            Vector3 d = a.transform.position - b.transform.position, s = a.size + b.size;
            return Math.Abs(d.x) * 2f < s.x && Math.Abs(d.y) * 2f < s.y && Math.Abs(d.z) * 2f < s.z;
        }

        static void RunTriggers()
        {
            // Wheel colliders are ray-based and take no part in trigger contacts.
            List<Collider> all = Active<Collider>().FindAll(c => c.enabled && !(c is WheelCollider));
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            foreach (Collider trigger in all)
            {
                if (!trigger.isTrigger) continue;
                foreach (Collider other in all)
                {
                    // Here the other collider must have a Rigidbody on itself or an ancestor,
                    // whereas Unity accepts a Rigidbody on either side.
                    if (ReferenceEquals(other.gameObject, trigger.gameObject) || !HasRigidbody(other.transform) || !Overlap(trigger, other)) continue;
                    now.Add((trigger, other));
                    if (touching.Contains((trigger, other))) continue;
                    // Only the trigger's own object is told, and only OnTriggerEnter is sent.
                    // Unity sends the message to both objects and also sends OnTriggerStay and
                    // OnTriggerExit.
                    foreach (Component c in trigger.gameObject.components.ToArray())
                        if (c is MonoBehaviour mb && mb.live) Call(mb, "OnTriggerEnter", other);
                }
            }
            touching = now;
        }

        internal static GameObject Build(Object original)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject prefab = original as GameObject;
            if (prefab == null || prefab.build == null) throw new NotSupportedException("Only prefabs made with GameObject.Prefab can be instantiated here.");
            return prefab.build();
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                go.transform.Detach();
                Sync(go);
                MarkDestroyed(go.transform);
            }
            else if (o is Component c && !(c is Transform))
            {
                c.gameObject.components.Remove(c);
                c.destroyed = true;
                if (c is MonoBehaviour mb) SyncOne(mb);
            }
        }

        static void MarkDestroyed(Transform t)
        {
            t.gameObject.destroyed = true;
            foreach (Component c in t.gameObject.components) c.destroyed = true;
            foreach (Transform child in t.children) MarkDestroyed(child);
        }

        internal static AsyncOperation LoadAsync(string name)
        {
            // A scene loads only if its name was registered with RegisterScene; Unity loads scenes
            // listed in its build settings.
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not registered.");
                return null;
            }
            loadOp = new AsyncOperation();
            loadBuild = build;
            loadStage = 0;
            return loadOp;
        }

        // Progress 0 → 0.5 → 0.9 at the ends of frames, then the old scene goes and the new one is built.
        static void RunSceneLoad()
        {
            if (loadOp == null) return;
            loadStage++;
            if (loadStage == 1) { loadOp.progress = 0.5f; return; }
            if (loadStage == 2) { loadOp.progress = 0.9f; return; }
            AsyncOperation op = loadOp;
            Action build = loadBuild;
            loadOp = null;
            loadBuild = null;
            foreach (GameObject root in roots.ToArray()) if (!root.keepOnLoad) DestroyNow(root);
            build();
            op.progress = 1f;
            op.isDone = true;
        }
    }
}
