// Stand-in for the engine (UnityEngine): the engine's main thread. Work that background transfers
// hand back (completion events, callbacks, network messages) is queued here and runs on the main
// thread at the start of the next frame, as the engine runs such callbacks from its player loop.
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
    internal static class MainThread
    {
        private static readonly object gate = new object();
        private static readonly Queue<Action> queue = new Queue<Action>();
        private static int mainThreadId = -1;

        /// <summary>True on the thread that runs the frame loop (and before the first frame).</summary>
        internal static bool IsCurrent
        {
            get { return mainThreadId == -1 || Thread.CurrentThread.ManagedThreadId == mainThreadId; }
        }

        /// <summary>Queues the action for the main thread; runs at the start of the next frame.</summary>
        internal static void Post(Action action)
        {
            lock (gate) queue.Enqueue(action);
        }

        /// <summary>Runs what was queued; the frame loop calls it once a frame.</summary>
        internal static void RunPending()
        {
            mainThreadId = Thread.CurrentThread.ManagedThreadId;
            while (true)
            {
                Action next;
                lock (gate)
                {
                    if (queue.Count == 0) return;
                    next = queue.Dequeue();
                }
                try
                {
                    next();
                }
                catch (Exception e)
                {
                    EngineHost.exceptions.Add(e);
                    Debug.LogException(e);
                }
            }
        }
    }
}
