// Stand-in for the engine (UnityEngine): MonoBehaviour with its life cycle (Awake, OnEnable, Start,
// Update, LateUpdate, OnGUI, OnDisable, OnDestroy), coroutines with nesting, Invoke and
// InvokeRepeating, and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool onEnableCalled;
        internal bool tracked;
        internal List<Coroutine> coroutines = new List<Coroutine>();

        public bool useGUILayout { get; set; }

        internal void ResetLife()
        {
            awoken = false;
            started = false;
            onEnableCalled = false;
            tracked = false;
            coroutines = new List<Coroutine>();
        }

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + gameObject.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine, null);
            coroutines.Add(co);
            EngineHost.StartCoroutine(co);
            return co;
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = EngineHost.FindMethod(GetType(), methodName, value);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            var co = StartCoroutine(routine);
            if (co != null) co.methodName = methodName;
            return co;
        }

        public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var co in coroutines.ToArray()) if (co.Root == routine) co.Stop();
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.Stop();
        }

        public void StopCoroutine(string methodName)
        {
            foreach (var co in coroutines.ToArray()) if (co.methodName == methodName) co.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (var co in coroutines.ToArray()) co.Stop();
        }

        public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineHost.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { EngineHost.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { EngineHost.CancelInvoke(this, methodName); }
        public bool IsInvoking() { return EngineHost.IsInvoking(this, null); }
        public bool IsInvoking(string methodName) { return EngineHost.IsInvoking(this, methodName); }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal string methodName;
        internal object waitingOn;
        internal float resumeTime;
        internal bool finished;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.methodName = methodName;
            stack.Push(routine);
            Root = routine;
        }

        internal IEnumerator Root { get; private set; }

        internal void Stop()
        {
            finished = true;
            if (owner != null) owner.coroutines.Remove(this);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float waitUntil;
        public WaitForSecondsRealtime(float time) { waitUntil = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < waitUntil; } }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return m_Predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        private bool done;
        private Action<AsyncOperation> completedHandlers;
        public bool allowSceneActivation { get; set; }
        public int priority { get; set; }

        public AsyncOperation() { allowSceneActivation = true; }

        public virtual bool isDone { get { return done; } }
        public virtual float progress { get { return done ? 1f : 0f; } }

        public event Action<AsyncOperation> completed
        {
            add { if (done) value(this); else completedHandlers += value; }
            remove { completedHandlers -= value; }
        }

        internal void Complete()
        {
            done = true;
            if (completedHandlers != null) completedHandlers(this);
        }
    }
}
