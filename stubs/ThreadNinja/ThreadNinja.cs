// Stand-in for Thread Ninja (CielaSpike): coroutines that run partly on a background thread.
// StartCoroutineAsync starts the routine on a background thread; after "yield return
// Ninja.JumpToUnity" it goes on inside the engine's coroutine on the main thread (from the next
// frame on), after "yield return Ninja.JumpBack" on a background thread again. On the main thread
// any other yield works as in a coroutine; on a background thread null is skipped, WaitForSeconds
// sleeps the thread and other yield instructions (WWW, requests, nested routines, async
// operations) are waited for on that thread.
using System;
using System.Collections;
using System.Threading;
using UnityEngine;

namespace CielaSpike
{
    public static class Ninja
    {
        private sealed class Marker
        {
            private readonly string name;
            public Marker(string name) { this.name = name; }
            public override string ToString() { return name; }
        }

        /// <summary>Yield it to go on on the main thread.</summary>
        public static readonly object JumpToUnity = new Marker("JumpToUnity");
        /// <summary>Yield it to go on on a background thread.</summary>
        public static readonly object JumpBack = new Marker("JumpBack");
    }

    public enum TaskState
    {
        Init,
        Running,
        Done,
        Cancelled,
        Error
    }

    public class Task : IEnumerator
    {
        private enum Mode
        {
            Init,
            Background,
            Main,
            Done
        }

        private readonly IEnumerator routine;
        private volatile Mode mode = Mode.Init;
        private volatile TaskState state = TaskState.Init;
        private volatile bool cancelRequested;
        private object current;

        public Task(IEnumerator routine)
        {
            this.routine = routine;
        }

        public TaskState State { get { return state; } }
        public Exception Exception { get; private set; }

        /// <summary>Stops the routine at its next yield.</summary>
        public void Cancel()
        {
            if (state == TaskState.Init || state == TaskState.Running) cancelRequested = true;
        }

        /// <summary>Yield it in a coroutine to wait until the task has ended.</summary>
        public IEnumerator Wait()
        {
            while (state == TaskState.Init || state == TaskState.Running) yield return null;
        }

        public object Current { get { return current; } }

        /// <summary>The engine's coroutine step, on the main thread.</summary>
        public bool MoveNext()
        {
            current = null;
            while (true)
            {
                switch (mode)
                {
                    case Mode.Init:
                        state = TaskState.Running;
                        StartBackground();
                        return true;
                    case Mode.Background:
                        return true;
                    case Mode.Done:
                        return false;
                }
                if (cancelRequested)
                {
                    End(TaskState.Cancelled);
                    return false;
                }
                bool more;
                try
                {
                    more = routine.MoveNext();
                }
                catch (Exception e)
                {
                    Exception = e;
                    End(TaskState.Error);
                    EngineHost.exceptions.Add(e);
                    Debug.LogException(e);
                    return false;
                }
                if (!more)
                {
                    End(TaskState.Done);
                    return false;
                }
                object y = routine.Current;
                if (y == Ninja.JumpToUnity) continue;
                if (y == Ninja.JumpBack)
                {
                    StartBackground();
                    return true;
                }
                current = y;
                return true;
            }
        }

        public void Reset() { throw new NotSupportedException("Not support calling Reset() on task."); }

        private void End(TaskState final)
        {
            state = final;
            mode = Mode.Done;
        }

        private void StartBackground()
        {
            mode = Mode.Background;
            var worker = new Thread(RunBackground) { IsBackground = true, Name = "Thread Ninja task" };
            worker.Start();
        }

        private void RunBackground()
        {
            try
            {
                while (true)
                {
                    if (cancelRequested)
                    {
                        End(TaskState.Cancelled);
                        return;
                    }
                    if (!routine.MoveNext())
                    {
                        End(TaskState.Done);
                        return;
                    }
                    object y = routine.Current;
                    if (y == Ninja.JumpToUnity)
                    {
                        mode = Mode.Main;
                        return;
                    }
                    if (y == Ninja.JumpBack || y == null) continue;
                    WaitHere(y);
                }
            }
            catch (Exception e)
            {
                Exception = e;
                End(TaskState.Error);
                MainThread.Post(() => EngineHost.exceptions.Add(e));
                Debug.LogException(e);
            }
        }

        /// <summary>Waits on this (background) thread for what the routine yielded.</summary>
        private void WaitHere(object y)
        {
            var seconds = y as WaitForSeconds;
            if (seconds != null)
            {
                Thread.Sleep(TimeSpan.FromSeconds(Math.Max(0f, seconds.m_Seconds)));
                return;
            }
            var custom = y as CustomYieldInstruction;
            if (custom != null)
            {
                while (custom.keepWaiting && !cancelRequested) Thread.Sleep(1);
                return;
            }
            var operation = y as AsyncOperation;
            if (operation != null)
            {
                while (!operation.isDone && !cancelRequested) Thread.Sleep(1);
                return;
            }
            var coroutine = y as Coroutine;
            if (coroutine != null)
            {
                while (!coroutine.finished && !cancelRequested) Thread.Sleep(1);
                return;
            }
            var nested = y as IEnumerator;
            if (nested != null)
            {
                while (!cancelRequested && nested.MoveNext())
                {
                    object inner = nested.Current;
                    if (inner == null || inner == Ninja.JumpBack || inner == Ninja.JumpToUnity) Thread.Sleep(1);
                    else WaitHere(inner);
                }
            }
        }
    }

    public static class ThreadNinjaMonoBehaviourExtensions
    {
        /// <summary>Starts the routine on a background thread, driven by a coroutine of the behaviour.</summary>
        public static Coroutine StartCoroutineAsync(this MonoBehaviour behaviour, IEnumerator routine)
        {
            Task task;
            return StartCoroutineAsync(behaviour, routine, out task);
        }

        /// <summary>Off the main thread the coroutine is started there at the start of the next frame (null is returned).</summary>
        public static Coroutine StartCoroutineAsync(this MonoBehaviour behaviour, IEnumerator routine, out Task task)
        {
            var started = new Task(routine);
            task = started;
            if (!MainThread.IsCurrent)
            {
                MainThread.Post(() => { if (behaviour) behaviour.StartCoroutine(started); });
                return null;
            }
            return behaviour.StartCoroutine(started);
        }
    }
}
