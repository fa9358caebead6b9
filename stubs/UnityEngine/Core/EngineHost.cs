// Stand-in for the Unity engine: the player loop that the host program drives (frames, messages,
// destruction, scene loading). Unity has no such public type; the start (player/) and the tests call it.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal sealed class Invocation
        {
            internal readonly string method;
            internal readonly float time;
            internal Invocation(string method, float time) { this.method = method; this.time = time; }
        }

        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<(Object obj, float time)> pendingDestroy = new List<(Object, float)>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<(string name, AsyncOperation op)> pendingLoads = new List<(string, AsyncOperation)>();
        internal static bool building;
        internal static int sceneHandle;
        internal static string sceneName = "";

        /// <summary>Seconds a frame lasts (Time.deltaTime at timeScale 1).</summary>
        public static float FrameStep { get; set; } = 1f / 30f;
        /// <summary>Exceptions thrown by scripts, logged and swallowed as Unity does.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>Called at the end of each frame by the input and network parts.</summary>
        public static event Action FrameEnded;

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }
        /// <summary>Called while a scene is built: the scene holds no component of these game classes, so
        /// links to them stay empty instead of getting a placeholder (until the next scene is built).</summary>
        public static void LeaveEmpty(params Type[] types) { Placeholders.absent.UnionWith(types); }
        /// <summary>A prefab that Resources gives from under this path carries these components, as the
        /// game's own asset there does (a blank one carries none).</summary>
        public static void ResourcePrefab(string pathPrefix, params Type[] components) { Resources.PrefabParts(pathPrefix, components); }

        static readonly HashSet<(Object, string)> leftEmpty = new HashSet<(Object, string)>();
        static readonly HashSet<Object> linkedOnly = new HashSet<Object>();
        /// <summary>A link the scene leaves empty on purpose: no placeholder is made for it.</summary>
        public static void LeaveEmpty(Object owner, string field) { leftEmpty.Add((owner, field)); }
        internal static bool LeftEmpty(Object owner, string field) { return leftEmpty.Contains((owner, field)); }
        /// <summary>A component only the links the scene sets reach: no placeholder link is given to it.</summary>
        public static void LinkedOnly(Object component) { linkedOnly.Add(component); }
        internal static bool IsLinkedOnly(Object component) { return linkedOnly.Contains(component); }

        /// <summary>Destroys every object and sets the clock back; scene table stays.</summary>
        public static void Reset()
        {
            foreach (GameObject go in roots.ToArray()) DestroyNow(go);
            roots.Clear(); pendingDestroy.Clear(); pendingLoads.Clear(); Errors.Clear(); Triggers2D.Clear();
            Time.time = 0f; Time.unscaledTime = 0f; Time.frameCount = 0; Time.timeScale = 1f;
            sceneName = "";
        }

        /// <summary>Loads a scene at once, as the engine does with the first scene.</summary>
        public static void LoadNow(string name)
        {
            if (!initialized) RunInitializers();
            DoLoad(name);
        }

        static bool initialized;
        // Calls the [RuntimeInitializeOnLoadMethod] statics of the game, as the engine does before the first scene.
        static void RunInitializers()
        {
            initialized = true;
            System.Reflection.Assembly game;
            try { game = System.Reflection.Assembly.Load("Assembly-CSharp"); } catch (System.IO.FileNotFoundException) { return; }
            foreach (Type t in game.GetTypes())
                foreach (System.Reflection.MethodInfo m in t.GetMethods(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
                    if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false)) m.Invoke(null, null);
        }

        public static void RunFrames(int count) { for (int i = 0; i < count; i++) Frame(); }

        public static void Frame()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            Time.unscaledTime += FrameStep;
            List<MonoBehaviour> live = ActiveBehaviours();
            foreach (MonoBehaviour mb in live)
                if (!mb.started && Runs(mb)) { mb.started = true; Messages.Call(mb, "Start"); }
            // FixedUpdate runs exactly once per frame here, after this frame's Start calls and
            // before Update, with the 2D trigger step right after it. Unity instead runs
            // FixedUpdate and physics on a fixed timestep, Time.fixedDeltaTime, so they may run
            // zero, one or several times in a frame.
            foreach (MonoBehaviour mb in live) if (mb.started && Runs(mb)) Messages.Call(mb, "FixedUpdate");
            Triggers2D.Step(FindAll(typeof(Collider2D), false));
            foreach (MonoBehaviour mb in live) if (mb.started && Runs(mb)) Messages.Call(mb, "Update");
            foreach (MonoBehaviour mb in AllBehaviours())
            {
                foreach (Invocation inv in mb.invokes.ToArray())
                {
                    if (Time.time + 1e-5f < inv.time || mb.destroyed) continue;
                    mb.invokes.Remove(inv);
                    Messages.Send(mb, inv.method, null);
                }
                ResumeCoroutines(mb, false);
            }
            foreach (MonoBehaviour mb in live) if (mb.started && Runs(mb)) Messages.Call(mb, "LateUpdate");
            foreach (MonoBehaviour mb in AllBehaviours()) ResumeCoroutines(mb, true);
            EndOfFrame();
        }

        static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

        static void ResumeCoroutines(MonoBehaviour mb, bool endOfFrame)
        {
            foreach (Coroutine co in mb.coroutines.ToArray())
                if (!mb.destroyed && co.Ready(endOfFrame)) co.Step();
        }

        static void EndOfFrame()
        {
            foreach (var (obj, time) in pendingDestroy.ToArray())
            {
                if (time > Time.time + 1e-5f) continue;
                pendingDestroy.Remove((obj, time));
                DestroyNow(obj);
            }
            foreach (var (name, op) in pendingLoads.ToArray())
            {
                if (!op.allowSceneActivation) { op.progress = 0.9f; continue; }
                pendingLoads.Remove((name, op));
                DoLoad(name);
                op.Complete();
            }
            FrameEnded?.Invoke();
        }

        internal static AsyncOperation QueueLoad(string name)
        {
            AsyncOperation op = new AsyncOperation();
            pendingLoads.Add((name, op));
            return op;
        }

        static void DoLoad(string name)
        {
            if (!scenes.TryGetValue(name, out Action build))
            {
                LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (GameObject go in roots.ToArray()) if (go.sceneHandle == sceneHandle && sceneHandle >= 0) DestroyNow(go);
            sceneHandle++;
            sceneName = name;
            building = true;
            Placeholders.absent.Clear();
            try { build(); }
            finally { building = false; }
            List<GameObject> created = roots.FindAll(g => g.sceneHandle == sceneHandle);
            Placeholders.Fill(created);
            leftEmpty.Clear();
            linkedOnly.Clear();
            foreach (GameObject go in created) if (go.activeInHierarchy) Activate(go);
            Console.Error.WriteLine("[scene] " + name);
        }

        internal static void AddRoot(GameObject go)
        {
            if (!roots.Contains(go)) roots.Add(go);
            if (go.sceneHandle == 0) go.sceneHandle = sceneHandle;
        }
        internal static void RemoveRoot(GameObject go) { roots.Remove(go); }
        internal static List<GameObject> Roots() { return roots.FindAll(g => !g.destroyed); }
        /// <summary>The live root objects, in creation order (the host's `tree` and `send` read them).</summary>
        public static GameObject[] RootObjects() { return Roots().ToArray(); }

        internal static IEnumerable<Transform> AllTransforms(bool includeInactive)
        {
            List<Transform> list = new List<Transform>();
            foreach (GameObject go in Roots()) Walk(go.transform, includeInactive, list);
            return list;
        }
        static void Walk(Transform t, bool includeInactive, List<Transform> list)
        {
            if (!includeInactive && !t.gameObject.activeSelf) return;
            list.Add(t);
            foreach (Transform c in t.Children()) Walk(c, includeInactive, list);
        }

        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            foreach (Transform t in AllTransforms(includeInactive))
            {
                if (type.IsInstanceOfType(t.gameObject)) yield return t.gameObject;
                foreach (Component c in t.gameObject.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c) && (includeInactive || !(c is Behaviour b) || b.enabled)) yield return c;
            }
        }

        static List<MonoBehaviour> ActiveBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (Transform t in AllTransforms(false))
                foreach (Component c in t.gameObject.components) if (c is MonoBehaviour mb && mb.enabled) list.Add(mb);
            return list;
        }
        static List<MonoBehaviour> AllBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (Transform t in AllTransforms(true))
                foreach (Component c in t.gameObject.components) if (c is MonoBehaviour mb && (mb.coroutines.Count > 0 || mb.invokes.Count > 0)) list.Add(mb);
            return list;
        }

        internal static void WakeBehaviour(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Messages.Call(mb, "Awake"); }
            if (mb.enabled && !mb.enableSent && !mb.destroyed && mb.gameObject.activeInHierarchy) mb.SendEnable();
        }

        internal static void Activate(GameObject go)
        {
            if (building) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && go.activeInHierarchy) WakeBehaviour(mb);
            foreach (Transform child in go.transform.Children())
                if (child.gameObject.activeSelf && go.activeInHierarchy) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.enableSent)
                {
                    mb.StopAllCoroutines();
                    mb.SendDisable();
                }
            foreach (Transform child in go.transform.Children()) Deactivate(child.gameObject);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            pendingDestroy.Add((obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                Deactivate(go);
                foreach (Transform child in go.transform.Children()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyComponent(c);
                go.destroyed = true;
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                roots.Remove(go);
                return;
            }
            if (obj is Transform t) { DestroyNow(t.gameObject); return; }
            if (obj is Component comp) { DestroyComponent(comp); comp.gameObject?.components.Remove(comp); return; }
            obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (mb.enableSent) mb.SendDisable();
                mb.coroutines.Clear();
                mb.invokes.Clear();
                if (mb.awoken) Messages.Call(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine("Exception: " + e);
        }

        internal static void LogError(string message) { Console.Error.WriteLine("Error: " + message); }

        /// <summary>Calls OnApplicationQuit on every live script.</summary>
        public static void Quit()
        {
            foreach (Transform t in AllTransforms(true))
                foreach (Component c in t.gameObject.components.ToArray()) if (c is MonoBehaviour mb && !mb.destroyed) Messages.Call(mb, "OnApplicationQuit");
        }
    }
}
