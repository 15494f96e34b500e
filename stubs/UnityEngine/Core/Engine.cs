// The stand-in engine's loop and host API: scene building and waking, the frame loop, messages,
// coroutines, destroys and level loads, as Unity orders them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        private static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly List<CoroutineState> coroutines = new List<CoroutineState>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        private static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        private static object pendingLevel;
        private static float fixedAccumulator;

        internal static event Action OnFrame;
        internal static event Action OnReset;

        /// <summary>Seconds of real time one Step advances.</summary>
        public static float FrameTime = 0.02f;
        /// <summary>True while a scene is built: objects stay dormant until EndBuild.</summary>
        public static bool Building { get; private set; }
        public static bool QuitRequested { get; internal set; }
        public static bool InternetReachable = true;
        public static bool DebugBuild;
        /// <summary>Every exception the game logged (tests check it stays empty).</summary>
        public static readonly List<string> Exceptions = new List<string>();

        public static void RegisterScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }

        /// <summary>Clears the world, time, input and every module's static state (scenes stay registered).</summary>
        public static void Reset()
        {
            // The old world is gone: its objects compare equal to null (static caches find the new ones).
            foreach (GameObject go in all) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
            all.Clear(); destroyQueue.Clear(); coroutines.Clear();
            pendingLevel = null; fixedAccumulator = 0f; Building = false; QuitRequested = false;
            Exceptions.Clear();
            Time.ResetClock();
            Input.Reset();
            Application.ResetState();
            PlayerPrefs.Reload();
            if (OnReset != null) OnReset();
        }

        public static void BeginBuild() { Building = true; }

        public static void EndBuild()
        {
            Building = false;
            foreach (GameObject go in all.ToArray())
                if (!go.woken && !go.IsPrefab && !go.destroyed && go.activeInHierarchy) WakeObject(go);
        }

        public static void MakePrefab(GameObject go)
        {
            go.IsPrefab = true;
            foreach (Transform c in go.transform.children) MakePrefab(c.gameObject);
        }

        internal static void Register(GameObject go)
        {
            all.Add(go);
        }

        internal static IEnumerable<GameObject> SceneGameObjects()
        {
            foreach (GameObject go in all.ToArray())
                if (!go.destroyed && !go.IsPrefab) yield return go;
        }

        internal static IEnumerable<T> SceneObjects<T>() where T : Object
        {
            foreach (GameObject go in SceneGameObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T g) { yield return g; continue; }
                foreach (Component c in go.components.ToArray())
                    if (c is T t && !c.destroyed) yield return t;
            }
        }

        internal static IEnumerable<T> SceneComponents<T>() where T : Component
        {
            foreach (GameObject go in SceneGameObjects())
            {
                if (!go.woken || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                    if (c is T t && !c.destroyed && c.awoken) yield return t;
            }
        }

        // ---- waking, enabling, disabling ----

        internal static void ComponentAdded(GameObject go, Component c)
        {
            if (go.woken && !go.IsPrefab && !Building && go.activeInHierarchy) WakeComponent(c);
        }

        private static void WakeComponent(Component c)
        {
            c.awoken = true;
            c.EngineAwake();
            if (c is MonoBehaviour mb) Invoke(mb, "Awake", null);
            if (c.destroyed || !c.gameObject.activeInHierarchy) return;
            if (!(c is Behaviour b) || b.enabled) Enable(c);
        }

        private static void WakeObject(GameObject go)
        {
            go.woken = true;
            foreach (Component c in go.components.ToArray())
            {
                if (c.destroyed || !go.activeInHierarchy) continue;
                if (!c.awoken) WakeComponent(c);
                else if (!(c is Behaviour b) || b.enabled) Enable(c);
            }
        }

        internal static void WakeTree(GameObject go)
        {
            if (!go.activeSelfFlag || go.destroyed) return;
            WakeObject(go);
            foreach (Transform child in go.transform.children.ToArray()) WakeTree(child.gameObject);
        }

        internal static void Activated(GameObject go)
        {
            if (Building || go.IsPrefab) return;
            WakeTree(go);
        }

        internal static void Deactivating(GameObject go)
        {
            if (!go.woken || go.IsPrefab) return;
            if (go.activeSelfFlag)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c.destroyed || !c.awoken) continue;
                    if (!(c is Behaviour b) || b.enabled) Disable(c);
                    if (c is MonoBehaviour mb) StopCoroutines(mb, null);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelfFlag) Deactivating(child.gameObject);
        }

        internal static void Enable(Component c)
        {
            c.EngineEnable();
            if (c is MonoBehaviour mb) Invoke(mb, "OnEnable", null);
        }

        internal static void Disable(Component c)
        {
            if (c is MonoBehaviour mb) Invoke(mb, "OnDisable", null);
            c.EngineDisable();
        }

        // ---- messages ----

        private static MethodInfo Find(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            if (methods.TryGetValue(key, out MethodInfo m)) return m;
            m = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethod) { m = mi; break; }
            methods[key] = m;
            return m;
        }

        internal static bool HasMethod(MonoBehaviour mb, string name) { return Find(mb.GetType(), name) != null; }

        private static object InvokeReturning(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = Find(mb.GetType(), name);
            if (m == null) return null;
            try
            {
                return m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static void Invoke(MonoBehaviour mb, string name, object arg)
        {
            object r = InvokeReturning(mb, name, arg);
            if (r is IEnumerator e && !mb.destroyed && mb.gameObject.activeInHierarchy) StartCoroutine(mb, e);
        }

        /// <summary>Sends a message to every enabled, started MonoBehaviour in the scene (e.g. OnApplicationPause).</summary>
        public static void Broadcast(string name, object arg = null)
        {
            foreach (MonoBehaviour mb in SceneComponents<MonoBehaviour>())
                if (!mb.destroyed && mb.gameObject.activeInHierarchy && HasMethod(mb, name)) Invoke(mb, name, arg);
        }

        private static void Phase(string name)
        {
            foreach (MonoBehaviour mb in SceneComponents<MonoBehaviour>())
                if (mb.started && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy && HasMethod(mb, name))
                    Invoke(mb, name, null);
        }

        private static void RunStarts()
        {
            foreach (MonoBehaviour mb in SceneComponents<MonoBehaviour>())
                if (!mb.started && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy)
                {
                    mb.started = true;
                    Invoke(mb, "Start", null);
                }
        }

        // ---- the frame ----

        /// <summary>Runs one frame of FrameTime seconds.</summary>
        public static void Step()
        {
            Time.BeginFrame(FrameTime);
            Input.BeginFrame();
            if (OnFrame != null) OnFrame();

            fixedAccumulator += Time.deltaTime;
            float frameDelta = Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-5f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                RunStarts();
                Phase("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                Resume(Wait.Fixed);
            }
            Time.deltaTime = frameDelta;

            RunStarts();
            Phase("Update");
            Resume(Wait.Frame);
            Phase("LateUpdate");
            Phase("OnGUI");
            Resume(Wait.EndOfFrame);
            ProcessDestroys();
            ProcessLevelLoad();
            Input.EndFrame();
        }

        // ---- coroutines ----

        private enum Wait { Frame, Fixed, EndOfFrame }

        private class CoroutineState
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public Coroutine handle;
            public Wait wait;
            public float resumeAt;
            public Coroutine waitFor;
            public int frame;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            CoroutineState s = new CoroutineState { owner = owner, routine = routine, handle = new Coroutine() };
            coroutines.Add(s);
            Advance(s);
            return s.handle;
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (CoroutineState s in coroutines)
                if (s.owner == owner && (routine == null || s.routine == routine)) s.handle.done = true;
        }

        private static void Advance(CoroutineState s)
        {
            if (s.handle.done || s.owner.destroyed || !s.owner.gameObject.activeInHierarchy) { s.handle.done = true; return; }
            bool more;
            try { more = s.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more) { s.handle.done = true; return; }
            object y = s.routine.Current;
            s.frame = Time.frameCount;
            s.waitFor = null;
            s.wait = Wait.Frame;
            s.resumeAt = 0f;
            if (y is WaitForSeconds w) s.resumeAt = Time.time + w.seconds;
            else if (y is WaitForFixedUpdate) s.wait = Wait.Fixed;
            else if (y is WaitForEndOfFrame) s.wait = Wait.EndOfFrame;
            else if (y is Coroutine c) s.waitFor = c;
            else if (y is IEnumerator nested) s.waitFor = StartCoroutine(s.owner, nested);
        }

        private static void Resume(Wait phase)
        {
            foreach (CoroutineState s in coroutines.ToArray())
            {
                if (s.handle.done || s.wait != phase) continue;
                if (phase == Wait.Frame && s.frame >= Time.frameCount) continue;
                if (s.waitFor != null && !s.waitFor.done) continue;
                if (Time.time < s.resumeAt) continue;
                Advance(s);
            }
            coroutines.RemoveAll(s => s.handle.done);
        }

        // ---- destroying ----

        internal static void ScheduleDestroy(Object o, float at)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(o, at));
        }

        private static void ProcessDestroys()
        {
            List<KeyValuePair<Object, float>> due = destroyQueue.FindAll(p => p.Value <= Time.time);
            destroyQueue.RemoveAll(p => p.Value <= Time.time);
            foreach (var p in due) DestroyNow(p.Key);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                if (go.activeInHierarchy) Deactivating(go);
                DestroyTree(go);
                if (go.transform.parentRef != null) go.transform.parentRef.children.Remove(go.transform);
            }
            else if (o is Component c)
            {
                if (c is Transform) return;
                if (c.awoken && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled)) Disable(c);
                if (c.awoken && c is MonoBehaviour mb) { Invoke(mb, "OnDestroy", null); StopCoroutines(mb, null); }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else o.destroyed = true;
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            foreach (Component c in go.components.ToArray())
                if (c.awoken && c is MonoBehaviour mb) { Invoke(mb, "OnDestroy", null); StopCoroutines(mb, null); }
            foreach (Component c in go.components) c.destroyed = true;
            go.destroyed = true;
            all.Remove(go);
        }

        // ---- levels ----

        internal static void RequestLevel(object level) { pendingLevel = level; }

        private static void ProcessLevelLoad()
        {
            if (pendingLevel == null) return;
            object level = pendingLevel;
            pendingLevel = null;
            LoadLevelNow(level);
        }

        /// <summary>Unloads the scene (all but DontDestroyOnLoad objects) and builds the named or numbered one.</summary>
        public static void LoadLevelNow(object level)
        {
            int index = level is int i ? i : scenes.FindIndex(s => s.Key == (string)level);
            if (index < 0 || index >= scenes.Count)
            {
                Debug.LogError("Level '" + level + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject go in all.ToArray())
            {
                if (go.IsPrefab) { all.Remove(go); continue; }
                if (!go.destroyed && go.transform.parentRef == null && !go.dontDestroy) DestroyNow(go);
            }
            coroutines.RemoveAll(s => s.handle.done || s.owner.destroyed);
            Application.SetLoaded(index, scenes[index].Key);
            Time.LevelLoaded();
            Debug.Log("Loading level " + index + " (" + scenes[index].Key + ")");
            BeginBuild();
            try { scenes[index].Value(); }
            finally { EndBuild(); }
        }

        /// <summary>Sends OnApplicationPause(paused) to the scene, as the OS sending the app to the background.</summary>
        public static void ApplicationPause(bool paused) { Broadcast("OnApplicationPause", paused); }

        internal static void Quit()
        {
            if (QuitRequested) return;
            Broadcast("OnApplicationQuit");
            QuitRequested = true;
        }
    }
}
