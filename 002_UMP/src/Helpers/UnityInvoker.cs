using System;
using System.Collections.Generic;
using UnityEngine;

namespace UMP.Helpers
{
    /// <summary>
    /// Queue of actions posted from libVLC's threads and run on the engine's main thread.
    /// </summary>
    public class UnityInvoker
    {
        private readonly Queue<Action> _queue = new Queue<Action>();

        /// <summary>
        /// Any thread: the action runs at the next ProcessQueue.
        /// </summary>
        public void Invoke(Action action)
        {
            lock (_queue)
            {
                _queue.Enqueue(action);
            }
        }

        /// <summary>
        /// Main thread: runs the actions queued so far, in order. Actions posted while it runs wait
        /// for the next call; one that throws is logged and the rest still run.
        /// </summary>
        public void ProcessQueue()
        {
            Action[] actions;
            lock (_queue)
            {
                actions = _queue.ToArray();
                _queue.Clear();
            }

            foreach (var action in actions)
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
