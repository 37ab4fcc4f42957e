// Stand-in for the Unity engine: the part of the Unity player that runs a game. It loads scenes
// through the builders the start registers, sends the messages (Awake, OnEnable, Start,
// FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy, ...) found by reflection, runs
// coroutines, destroys objects at the end of the frame and steps the 2D physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The stand-in's driver: what the Unity player does around the game's scripts.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static bool building;
        static bool suspended;
        static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        static int? pendingLoad;
        static float fixedAccumulator;

        /// <summary>Length of one simulated frame, in unscaled seconds.</summary>
        public static float FrameTime = 0.02f;
        public static int frameCount { get; private set; }

        /// <summary>Registers the builder that creates a scene's objects (what a scene file holds).</summary>
        public static void RegisterScene(int index, string name, Action build)
        {
            scenes[index] = new KeyValuePair<string, Action>(name, build);
        }

        /// <summary>Loads a scene now: the first scene of a run, or a test's own start.</summary>
        public static void LoadScene(int index)
        {
            foreach (var root in roots.Where(r => !r.keepOnLoad).ToList()) DestroyNow(root);
            Time.timeSinceLevelLoad = 0f;
            Application.loadedLevel = index;
            // An index with no registered builder throws KeyNotFoundException here, after the old
            // scene's objects were already destroyed on the line above; Unity instead logs an
            // error and leaves the current scene in place.
            Application.loadedLevelName = scenes[index].Key;
            var before = new HashSet<GameObject>(roots);
            building = true;
            try { scenes[index].Value(); }
            finally { building = false; }
            foreach (var root in roots.Where(r => !before.Contains(r)).ToList())
                if (root.activeInHierarchy) ActiveChanged(root, true);
        }

        /// <summary>Removes every object and clears the engine's state, for a new run in the same process.</summary>
        public static void Reset()
        {
            foreach (var root in roots.ToList()) DestroyNow(root);
            coroutines.Clear();
            pendingDestroys.Clear();
            pendingLoad = null;
            Time.timeScale = 1f;
            Time.time = Time.unscaledTime = 0f;
            Input.Clear();
        }

        internal static void RequestLoad(int index) { pendingLoad = index; }
        /// <summary>
        /// A name with no registered scene makes Enumerable.First throw InvalidOperationException,
        /// unlike Unity's LoadLevel, which logs an error and loads nothing.
        /// </summary>
        internal static int SceneIndex(string name) { return scenes.First(s => s.Value.Key == name).Key; }

        /// <summary>Makes an object that stands for a prefab: not in the scene, never sent messages.</summary>
        public static GameObject Prefab(string name, params Type[] components)
        {
            var go = new GameObject(name);
            go.isAsset = true;
            roots.Remove(go);
            foreach (var c in components) go.AddComponent(c);
            return go;
        }

        /// <summary>Runs frames until the given simulated seconds (unscaled) have passed.</summary>
        public static void Advance(float seconds)
        {
            for (float t = 0f; t < seconds - 1e-4f; t += FrameTime) Step();
        }

        /// <summary>One frame: Start, FixedUpdate and physics, Update, coroutines, LateUpdate, end of frame.</summary>
        public static void Step()
        {
            frameCount++;
            Time.unscaledDeltaTime = FrameTime;
            Time.unscaledTime += FrameTime;
            Time.frameDeltaTime = FrameTime * Time.timeScale;
            Time.time += Time.frameDeltaTime;
            Time.timeSinceLevelLoad += Time.frameDeltaTime;
            Input.BeginFrame();
            RunStarts();
            fixedAccumulator += Time.frameDeltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-5f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                CallAll("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
                Time.inFixedStep = false;
                RunStarts();
            }
            CallAll("Update");
            RunCoroutines(false);
            RunStarts();
            CallAll("LateUpdate");
            RunCoroutines(true);
            foreach (var d in pendingDestroys.ToList())
                if (d.Value <= Time.time) { pendingDestroys.Remove(d); DestroyNow(d.Key); }
            if (pendingLoad.HasValue)
            {
                int index = pendingLoad.Value;
                pendingLoad = null;
                LoadScene(index);
            }
        }

        /// <summary>The objects of the scene, depth first; only active ones unless asked.</summary>
        internal static IEnumerable<GameObject> SceneObjects(bool includeInactive)
        {
            var list = new List<GameObject>();
            foreach (var root in roots.ToList()) Walk(root, includeInactive, list);
            return list;
        }
        static void Walk(GameObject go, bool includeInactive, List<GameObject> list)
        {
            if (go.destroyed || (!includeInactive && !go.activeSelf)) return;
            list.Add(go);
            foreach (var child in go.transform.children.ToList()) Walk(child.gameObject, includeInactive, list);
        }

        #region Messages
        static readonly Dictionary<string, MethodInfo> messageCache = new Dictionary<string, MethodInfo>();

        static MethodInfo FindMessage(Type type, string message)
        {
            string key = type.FullName + ":" + message;
            if (messageCache.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == message);
                if (found != null) break;
            }
            return messageCache[key] = found;
        }

        /// <summary>Sends a message to one component; a coroutine that it returns is started.</summary>
        internal static void Send(Component c, string message, params object[] args)
        {
            var method = FindMessage(c.GetType(), message);
            if (method == null) return;
            var parameters = method.GetParameters();
            if (parameters.Length > args.Length) return;
            try
            {
                var result = method.Invoke(c, args.Take(parameters.Length).ToArray());
                if (result is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        /// <summary>Sends a message to every script on an object.</summary>
        internal static void SendToObject(GameObject go, string message, params object[] args)
        {
            foreach (var c in go.components.OfType<MonoBehaviour>().ToList())
                if (!c.destroyed) Send(c, message, args);
        }

        /// <summary>Sends a message to every active script of the scene (OnApplicationPause and the like).</summary>
        public static void Broadcast(string message, params object[] args)
        {
            foreach (var go in SceneObjects(false)) SendToObject(go, message, args);
        }

        static void CallAll(string message)
        {
            foreach (var go in SceneObjects(false))
                foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
                    if (b.started && b.enabled && !b.destroyed && go.activeInHierarchy) Send(b, message);
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 100; pass++)
            {
                var pending = SceneObjects(false).Where(g => g.activeInHierarchy)
                    .SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.awoken && !b.started && b.enabled && !b.destroyed).ToList();
                if (pending.Count == 0) return;
                foreach (var b in pending)
                    if (!b.started && b.isActiveAndEnabled && !b.destroyed) { b.started = true; Send(b, "Start"); }
            }
        }

        /// <summary>Awake (once) and OnEnable for a component added to an active object.</summary>
        internal static void Activate(Component c)
        {
            if (!(c is Behaviour b) || suspended || building) return;
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) SetEnabledState(b, true);
        }

        /// <summary>OnEnable or OnDisable, each only once per change of state.</summary>
        internal static void SetEnabledState(Behaviour b, bool enabled)
        {
            if (b.onEnableSent == enabled) return;
            b.onEnableSent = enabled;
            Send(b, enabled ? "OnEnable" : "OnDisable");
        }

        /// <summary>An object became active or inactive in the hierarchy: its subtree gets the messages.</summary>
        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (building || suspended) return;
            if (nowActive)
            {
                if (!go.activeInHierarchy) return;
                foreach (var c in go.components.ToList()) if (go.activeInHierarchy) Activate(c);
            }
            else
            {
                foreach (var b in go.components.OfType<Behaviour>().ToList())
                {
                    if (b.awoken) SetEnabledState(b, false);
                    if (b is MonoBehaviour mb) foreach (var co in mb.coroutines) co.done = true;
                }
            }
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.activeSelf && !child.destroyed) ActiveChanged(child.gameObject, nowActive);
        }
        #endregion

        #region Coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            if (routine == null) { co.done = true; return co; }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            owner.coroutines.Add(co);
            coroutines.Add(co);
            Resume(co);
            return co;
        }

        static void Resume(Coroutine co)
        {
            co.lastFrame = frameCount;
            co.waitTime = -1f;
            co.waitFor = null;
            co.endOfFrame = false;
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more || co.done) { Finish(co); return; }
            var current = co.routine.Current;
            if (current is WaitForSeconds w) co.waitTime = Time.time + w.seconds;
            else if (current is WaitForEndOfFrame) co.endOfFrame = true;
            else if (current is Coroutine inner) co.waitFor = inner;
            else if (current is WWW www) co.waitFor = www;
            else if (current is IEnumerator nested) co.waitFor = StartCoroutine(co.owner, nested);
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            coroutines.Remove(co);
            co.owner.coroutines.Remove(co);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done || !co.owner || !co.owner.gameObject.activeInHierarchy) { Finish(co); continue; }
                if (co.endOfFrame != endOfFrame) continue;
                if (endOfFrame) { Resume(co); continue; }
                if (co.waitFor is Coroutine inner ? !inner.done : co.waitFor is WWW www ? !www.isDone : false) continue;
                if (co.waitTime >= 0f ? Time.time + 1e-5f < co.waitTime : co.lastFrame >= frameCount) continue;
                Resume(co);
            }
        }
        #endregion

        #region Destroy and Instantiate
        internal static void ScheduleDestroy(Object obj, float delay)
        {
            pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) ActiveChanged(go, false);
                DestroyTree(go);
                if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
                roots.Remove(go);
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c)
            {
                if (c is Behaviour b && b.awoken)
                {
                    SetEnabledState(b, false);
                    Send(b, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var b in go.components.OfType<Behaviour>().ToList())
                if (b.awoken) Send(b, "OnDestroy");
            foreach (var c in go.components) c.destroyed = true;
            go.destroyed = true;
            foreach (var child in go.transform.children.ToList()) DestroyTree(child.gameObject);
        }

        /// <summary>Instantiate: copies an object with its children and their components' serialized fields.</summary>
        internal static Object Clone(Object original, Transform parent)
        {
            if (original is ScriptableObject so) return (Object)Serialization.CopyValue(so, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), true);
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            bool wasSuspended = suspended;
            suspended = true;
            GameObject copy;
            try
            {
                copy = CopyTree(source, null, map);
                copy.name = source.name + "(Clone)";
                foreach (var pair in map.ToList())
                    if (pair.Key is Component from && !(from is Transform)) Serialization.CopyFields(from, pair.Value, map);
                if (parent != null) copy.transform.SetParent(parent, false);
            }
            finally { suspended = wasSuspended; }
            if (copy.activeInHierarchy) ActiveChanged(copy, true);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            if (source.transform is RectTransform)
            {
                var rt = new RectTransform { go = copy };
                copy.components[0] = rt;
                Serialization.CopyFields(source.transform, rt, map);
            }
            copy.activeSelfValue = source.activeSelfValue;
            var t = copy.transform;
            t.localPosition = source.transform.localPosition;
            t.localScale = source.transform.localScale;
            t.localEulerAngles = source.transform.localEulerAngles;
            map[source] = copy;
            map[source.transform] = t;
            if (parent != null) t.SetParent(parent, false);
            foreach (var c in source.components.Skip(1))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.go = copy;
                if (c is Behaviour b) ((Behaviour)cc).enabledValue = b.enabled;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (var child in source.transform.children.ToList()) CopyTree(child.gameObject, t, map);
            return copy;
        }
        #endregion
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done, endOfFrame;
        internal int lastFrame;
        internal float waitTime = -1f;
        internal object waitFor;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
}
