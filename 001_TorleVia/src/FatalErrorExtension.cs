/*
 * Shows one draggable window for each fatal error, one at a time. Each instance joins a static
 * queue when enabled and leaves it when disabled. Only the instance at the front draws its window,
 * so later errors wait until the front one is destroyed through Ignore.
 */
using UnityEngine;
using System;
using System.Collections.Generic; //List

namespace TorleVia
{
    public class FatalErrorExtension : MonoBehaviour
    {
        /// <summary>
        /// Shared by all instances; its order decides which error is shown.
        /// </summary>
        private static List<TorleVia.FatalErrorExtension> queue = new List<TorleVia.FatalErrorExtension>();
        public string message = "";
        public string stackTrace = "";
        private Rect windowRect;

        private void OnGUI()
        {
            // The queue cannot be empty here, because OnEnable added this instance before any
            // OnGUI call.
            if (queue[0] == this)
            {
                // All windows use id 0, which works only because just one draws at a time.
                windowRect = GUILayout.Window(0, windowRect, OnGUI2, "FatalError");
            }
        }

        public static FatalErrorExtension Spawn(string msg)
        {
            FatalErrorExtension fe =
                (new GameObject("FatalError")).AddComponent<FatalErrorExtension>();
            Debug.LogError(msg);
            fe.message = msg;
            // Captures the stack at the Spawn call, so the trace shows who reported the error.
            fe.stackTrace = StackTraceUtility.ExtractStackTrace();
            return fe;
        }

        private void OnEnable()
        {
            queue.Add(this);
        }

        private void OnDisable()
        {
            queue.Remove(this);
        }

        private void OnGUI2(int id)
        {
            // The drag area is wider than any window, so the whole top 100 pixels act as a handle.
            GUI.DragWindow(new Rect(0, 0, 3000, 100));
            GUILayout.Label("Fatal Error");
            GUILayout.Label(message);
            GUILayout.Label(stackTrace);
            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Ignore"))
            {
                Debug.LogError("Killing " + gameObject.name);
                // Destroying the object disables it, which removes it from the queue and lets the
                // next error draw.
                Destroy(gameObject);
            }

            if (GUILayout.Button("Copy to Clipboard"))
            {
                ClipboardExtensions.CopyToClipboard(
                    message + Environment.NewLine + stackTrace
                );
            }

            if (GUILayout.Button("Exit"))
            {
                Application.Quit();
            }

            GUILayout.EndHorizontal();
        }

        private void Start()
        {
            // Centers a half-size window, for example at (480, 270) with size 960x540 on a
            // 1920x1080 screen.
            windowRect = new Rect(
                Screen.width / 4,
                Screen.height / 4,
                Screen.width / 2f,
                Screen.height / 2f
            );
        }

        private void Update()
        {
        }
    }
}
