// Stand-in for the engine (UnityEngine): the frame loop that the engine runs and the start drives.
// It keeps the loaded objects, calls the life-cycle messages, steps coroutines and invokes, destroys
// at the end of the frame and loads scenes through the builder that the start registers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        private class InvokeEntry
        {
            public MonoBehaviour target;
            public string method;
            public float time;
            public float repeat;
        }

        private class DestroyEntry
        {
            public Object target;
            public float time;
        }

        internal static GameObject pendingOwner;
        private static readonly List<GameObject> gameObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> running = new List<Coroutine>();
        private static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        private static readonly List<DestroyEntry> destroyQueue = new List<DestroyEntry>();
        private static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        private static bool endOfFramePhase;
        private static string pendingScene;
        private static AsyncOperation pendingSceneOperation;
        private static bool pendingAdditive;

        /// <summary>Seconds that one frame advances the frame clock.</summary>
        public static float frameStep = 1f / 60f;
        /// <summary>Set by Application.Quit; the start ends its loop on it.</summary>
        public static bool quitRequested;
        /// <summary>Builds the named scene; the start registers it. False: no such scene.</summary>
        public static Func<string, bool> sceneBuilder;
        /// <summary>Scene names in build order, for loads by index.</summary>
        public static List<string> sceneNames = new List<string>();
        /// <summary>Every exception that a message, coroutine or invoke threw (also logged).</summary>
        public static readonly List<Exception> exceptions = new List<Exception>();

        internal static void Register(GameObject go) { gameObjects.Add(go); }

        private static bool loadingScene;

        /// <summary>
        /// Activates a loaded scene's objects as the engine does: all of them are active first, so
        /// that Awake and OnEnable, called next object by object, find every object of the scene.
        /// </summary>
        public static void ActivateScene(IList<KeyValuePair<GameObject, bool>> objects)
        {
            loadingScene = true;
            try
            {
                foreach (var pair in objects) pair.Key.SetActive(pair.Value);
            }
            finally
            {
                loadingScene = false;
            }
            foreach (var pair in objects)
                if (pair.Key.IsAlive && pair.Key.activeInHierarchy)
                    foreach (var c in pair.Key.components.ToArray())
                        if (c is MonoBehaviour) OnBecameActive((MonoBehaviour)c);
        }

        internal static IEnumerable<GameObject> AllGameObjects()
        {
            return gameObjects.Where(g => g.IsAlive).ToArray();
        }

        internal static void Track(MonoBehaviour mb)
        {
            if (mb.tracked) return;
            mb.tracked = true;
            behaviours.Add(mb);
        }

        internal static void OnAdded(MonoBehaviour mb)
        {
            Track(mb);
            if (mb.gameObject.activeInHierarchy) OnBecameActive(mb);
        }

        internal static void OnBecameActive(MonoBehaviour mb)
        {
            Track(mb);
            if (!mb.IsAlive || loadingScene) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake", null);
            }
            if (mb.enabled && !mb.onEnableCalled && mb.IsAlive && mb.gameObject.activeInHierarchy)
            {
                mb.onEnableCalled = true;
                Call(mb, "OnEnable", null);
            }
        }

        internal static void OnBecameInactive(MonoBehaviour mb)
        {
            if (mb.onEnableCalled)
            {
                mb.onEnableCalled = false;
                Call(mb, "OnDisable", null);
            }
            foreach (var co in mb.coroutines.ToArray()) co.Stop();
        }

        internal static void DeactivateTree(GameObject go)
        {
            foreach (var c in go.GetComponentsInChildren<MonoBehaviour>(true)) OnBecameInactive(c);
        }

        internal static void OnEnabledChanged(MonoBehaviour mb)
        {
            if (!mb.gameObject.activeInHierarchy) return;
            if (mb.enabled) OnBecameActive(mb);
            else if (mb.onEnableCalled)
            {
                mb.onEnableCalled = false;
                Call(mb, "OnDisable", null);
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, object arg)
        {
            string key = type.FullName + ":" + name + ":" + (arg == null ? "" : "1");
            MethodInfo found;
            if (methodCache.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    var ps = m.GetParameters();
                    if (ps.Length == 0 || (ps.Length == 1 && (arg == null || ps[0].ParameterType.IsInstanceOfType(arg))))
                    {
                        if (found == null || ps.Length == (arg == null ? 0 : 1)) found = m;
                    }
                }
            methodCache[key] = found;
            return found;
        }

        /// <summary>Calls the named message on the component; false when it has no such method.</summary>
        internal static bool Call(Component c, string name, object arg)
        {
            MethodInfo m = FindMethod(c.GetType(), name, arg);
            if (m == null) return false;
            try
            {
                object result = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
                var mb = c as MonoBehaviour;
                if (result is IEnumerator && mb != null && mb.gameObject.activeInHierarchy) mb.StartCoroutine((IEnumerator)result);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e);
            }
            return true;
        }

        private static void Report(Exception e)
        {
            exceptions.Add(e);
            Debug.LogException(e);
        }

        internal static void StartCoroutine(Coroutine co)
        {
            running.Add(co);
            Step(co);
        }

        private static void Step(Coroutine co)
        {
            co.waitingOn = null;
            co.resumeTime = -1f;
            while (!co.finished)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e);
                    co.Stop();
                    return;
                }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.Stop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator && !(y is CustomYieldInstruction))
                {
                    co.stack.Push((IEnumerator)y);
                    continue;
                }
                co.waitingOn = y ?? (object)Time.frameCount;
                var wait = y as WaitForSeconds;
                if (wait != null) co.resumeTime = Time.time + wait.m_Seconds;
                if (y == null || y.GetType().IsPrimitive) co.waitingOn = new FrameWait(Time.frameCount);
                return;
            }
        }

        private class FrameWait
        {
            public readonly int frame;
            public FrameWait(int frame) { this.frame = frame; }
        }

        private static bool Ready(Coroutine co)
        {
            object w = co.waitingOn;
            if (w is WaitForEndOfFrame) return endOfFramePhase;
            if (endOfFramePhase) return false;
            if (w is FrameWait) return Time.frameCount > ((FrameWait)w).frame;
            if (w is WaitForSeconds) return Time.time >= co.resumeTime;
            if (w is Coroutine) return ((Coroutine)w).finished;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            if (w is CustomYieldInstruction) return !((CustomYieldInstruction)w).keepWaiting;
            return true;
        }

        private static void StepCoroutines()
        {
            foreach (var co in running.ToArray())
            {
                if (co.finished) continue;
                if (co.owner != null && (!co.owner.IsAlive || !co.owner.gameObject.activeInHierarchy)) { co.Stop(); continue; }
                bool ready;
                try
                {
                    ready = Ready(co);
                }
                catch (Exception e)
                {
                    Report(e);
                    co.Stop();
                    continue;
                }
                if (ready) Step(co);
            }
            running.RemoveAll(c => c.finished);
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { target = mb, method = method, time = Time.time + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            invokes.RemoveAll(i => i.target == mb && (method == null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour mb, string method)
        {
            return invokes.Any(i => ReferenceEquals(i.target, mb) && (method == null || i.method == method));
        }

        private static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (!i.target.IsAlive) { invokes.Remove(i); continue; }
                if (Time.time < i.time) continue;
                if (i.repeat > 0f) i.time += i.repeat; else invokes.Remove(i);
                if (i.target.gameObject.activeInHierarchy && !Call(i.target, i.method, null))
                    Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            destroyQueue.Add(new DestroyEntry { target = obj, time = Time.time + t });
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj.IsAlive) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform.Children.ToArray()) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToArray()) if (!(c is Transform)) DestroyNow(c);
                if (go.transform.parent != null) go.transform.parent.Children.Remove(go.transform);
                go.destroyed = true;
                go.transform.destroyed = true;
                gameObjects.Remove(go);
                return;
            }
            var comp = obj as Component;
            if (comp is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted; destroy its GameObject.");
                return;
            }
            var mb = obj as MonoBehaviour;
            if (mb != null)
            {
                if (mb.onEnableCalled)
                {
                    mb.onEnableCalled = false;
                    Call(mb, "OnDisable", null);
                }
                if (mb.awoken) Call(mb, "OnDestroy", null);
                foreach (var co in mb.coroutines.ToArray()) co.Stop();
                invokes.RemoveAll(i => ReferenceEquals(i.target, mb));
                behaviours.Remove(mb);
            }
            obj.destroyed = true;
            if (comp != null && comp.gameObject != null) comp.gameObject.components.Remove(comp);
        }

        internal static void RequestScene(string name, AsyncOperation op, bool additive = false)
        {
            pendingScene = name;
            pendingSceneOperation = op;
            pendingAdditive = additive;
        }

        /// <summary>Loads the named scene beside the loaded ones: nothing is destroyed, the active scene stays.</summary>
        public static void LoadSceneAdditive(string name)
        {
            if (sceneBuilder != null && sceneBuilder(name))
                SceneManagement.SceneManager.RaiseLoadedAdditive(name);
            else
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
        }

        /// <summary>Loads the named scene now: what isn't kept is destroyed, then the builder runs.</summary>
        public static void LoadSceneNow(string name)
        {
            foreach (var go in AllGameObjects().Where(g => g.transform.parent == null && !g.keepOnLoad).ToArray())
                DestroyNow(go);
            SceneManagement.SceneManager.SetActive(name, sceneNames.IndexOf(name));
            bool built = sceneBuilder != null && sceneBuilder(name);
            if (!built)
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
            else
                SceneManagement.SceneManager.RaiseLoaded();
        }

        /// <summary>Runs one frame of the engine loop.</summary>
        public static void RunFrame()
        {
            Time.BeginFrame(frameStep);
            MainThread.RunPending();
            if (pendingScene != null)
            {
                string scene = pendingScene;
                var op = pendingSceneOperation;
                pendingScene = null;
                pendingSceneOperation = null;
                if (pendingAdditive) LoadSceneAdditive(scene); else LoadSceneNow(scene);
                if (op != null) op.Complete();
            }
            foreach (var mb in Live().Where(b => !b.started).ToArray())
            {
                if (mb.started || !mb.isActiveAndEnabled) continue;
                mb.started = true;
                Call(mb, "Start", null);
            }
            Physics.StepTriggers();
            foreach (var mb in Live().Where(b => b.started).ToArray())
                if (mb.IsAlive && mb.isActiveAndEnabled) Call(mb, "Update", null);
            RunInvokes();
            StepCoroutines();
            foreach (var mb in Live().Where(b => b.started).ToArray())
                if (mb.IsAlive && mb.isActiveAndEnabled) Call(mb, "LateUpdate", null);
            foreach (var mb in Live().Where(b => b.started).ToArray())
                if (mb.IsAlive && mb.isActiveAndEnabled) Call(mb, "OnGUI", null);
            endOfFramePhase = true;
            try
            {
                StepCoroutines();
            }
            finally
            {
                endOfFramePhase = false;
            }
            foreach (var d in destroyQueue.ToArray())
            {
                if (Time.time < d.time) continue;
                destroyQueue.Remove(d);
                DestroyNow(d.target);
            }
            Input.EndFrame();
        }

        private static IEnumerable<MonoBehaviour> Live()
        {
            return behaviours.Where(b => b.IsAlive && b.gameObject != null && b.gameObject.activeInHierarchy);
        }

        /// <summary>Sends OnApplicationQuit to every live behaviour, then destroys every object (OnDisable, OnDestroy), as the engine does on exit.</summary>
        public static void Quit()
        {
            foreach (var mb in Live().ToArray()) Call(mb, "OnApplicationQuit", null);
            foreach (var go in AllGameObjects().Where(g => g.transform.parent == null).ToArray()) DestroyNow(go);
        }

        /// <summary>Destroys everything and clears the loop's state, for a fresh run in the same process.</summary>
        public static void Reset()
        {
            foreach (var go in AllGameObjects().Where(g => g.transform.parent == null).ToArray()) DestroyNow(go);
            gameObjects.Clear();
            behaviours.Clear();
            running.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            exceptions.Clear();
            pendingScene = null;
            quitRequested = false;
        }
    }
}
