using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The engine host's part: sets the paths, builds the scenes that the code loads, runs the frame
    /// loop and feeds it the start's input commands (one a line: key, click, look, text, slide, headset, wait, quit).
    /// </summary>
    public class Host
    {
        private readonly Queue<string> pending = new Queue<string>();
        private int waitFrames;

        /// <summary>Lays out the engine's folders below root, as a built player has them.</summary>
        public static void SetPaths(string root)
        {
            root = Path.GetFullPath(root);
            Directory.CreateDirectory(root);
            Application.productName = "VR-Suite";
            Application.dataPath = Path.Combine(root, "VR-Suite_Data");
            Application.streamingAssetsPath = Path.Combine(Application.dataPath, "StreamingAssets");
            Application.persistentDataPath = Path.Combine(root, "persistent");
            Application.temporaryCachePath = Path.Combine(root, "temp");
            Directory.CreateDirectory(Application.dataPath);
            // The player log, where a Windows player keeps it (%AppData%\..\LocalLow\<company>\<product>).
            Application.companyName = "miteTra";
            Environment.SetEnvironmentVariable("AppData", Path.Combine(root, "AppData", "Roaming"));
            string logFolder = Path.Combine(root, "AppData", "LocalLow", Application.companyName, Application.productName);
            Directory.CreateDirectory(logFolder);
            var log = new StreamWriter(Path.Combine(logFolder, "output_log.txt")) { AutoFlush = true };
            Application.logMessageReceived += (text, stackTrace, type) => { lock (log) log.WriteLine(text); };
        }

        /// <summary>Queues one input command for the loop.</summary>
        public void Enqueue(string command)
        {
            lock (pending) pending.Enqueue(command);
        }

        public bool Idle
        {
            get { lock (pending) return pending.Count == 0 && waitFrames == 0; }
        }

        /// <summary>Runs one frame, after the commands that come before it; false once the program quits.</summary>
        public bool Frame()
        {
            if (waitFrames > 0) waitFrames--;
            else
                while (true)
                {
                    string line;
                    lock (pending)
                    {
                        if (pending.Count == 0) break;
                        line = pending.Dequeue();
                    }
                    bool next;
                    try
                    {
                        next = Execute(line);
                    }
                    catch (Exception e)
                    {
                        UnityEngine.Debug.LogError("Input command failed: " + line + ": " + e.Message);
                        next = true;
                    }
                    if (!next) break;
                }
            if (EngineHost.quitRequested) return false;
            EngineHost.RunFrame();
            return !EngineHost.quitRequested;
        }

        /// <summary>Carries out one command; true when the next command may follow in the same frame.</summary>
        private bool Execute(string line)
        {
            string[] parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return true;
            switch (parts[0])
            {
                case "key":
                    var keys = line.Trim().Split(' ').Skip(1).Select(k => (KeyCode)Enum.Parse(typeof(KeyCode), k, true)).ToArray();
                    UnityEngine.Input.PressKeys(keys);
                    return false;
                case "wait":
                    waitFrames = Math.Max(0, int.Parse(parts[1]) - 1);
                    return false;
                case "quit":
                    Application.Quit();
                    return false;
                case "click":
                    Click(Find(line.Trim().Substring(6).Trim()));
                    return false;
                case "look":
                    string target = line.Trim().Substring(5).Trim();
                    Physics.lookTarget = target == "none" ? null : Find(target);
                    return true;
                case "headset":
                    OVRManager.SetMounted(parts[1] == "on");
                    return false;
                case "slide":
                    string slide = line.Trim().Substring(6).Trim();
                    int cut = slide.LastIndexOf(' ');
                    Find(slide.Substring(0, cut)).GetComponent<UnityEngine.UI.Slider>().value = float.Parse(slide.Substring(cut + 1), System.Globalization.CultureInfo.InvariantCulture);
                    return false;
                case "text":
                    var field = Find(parts[1]).GetComponent<UnityEngine.UI.InputField>();
                    field.text = parts.Length > 2 ? parts[2] : "";
                    field.onEndEdit.Invoke(field.text);
                    return false;
                default:
                    UnityEngine.Debug.LogError("Unknown input command: " + line);
                    return true;
            }
        }

        private static GameObject Find(string path)
        {
            GameObject go = GameObject.Find(path);
            if (go == null)
                throw new ArgumentException("No active object at " + path);
            return go;
        }

        /// <summary>A click on the object: its Button, or whatever pointer-click handler it has.</summary>
        private static void Click(GameObject go)
        {
            var data = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
            if (!UnityEngine.EventSystems.ExecuteEvents.Execute(go, data, UnityEngine.EventSystems.ExecuteEvents.pointerClickHandler))
                UnityEngine.Debug.LogError("Nothing to click at " + go.name);
        }

        /// <summary>Loads the first scene, as the engine does at start.</summary>
        public void Boot()
        {
            Scenes.Register();
            if (EngineHost.sceneNames.Count > 0) EngineHost.LoadSceneNow(EngineHost.sceneNames[0]);
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            for (int i = 0; i < args.Length - 1; i++)
                if (args[i] == "--root") root = args[i + 1];
            Scenes.phoneBuild = args.Contains("--phone");
            Host.SetPaths(root);
            var host = new Host();
            bool inputEnded = false;
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null) host.Enqueue(line);
                inputEnded = true;
            }) { IsBackground = true };
            reader.Start();
            host.Boot();
            var clock = Stopwatch.StartNew();
            long frame = 0;
            while (true)
            {
                if (inputEnded && host.Idle) break;
                if (!host.Frame()) break;
                frame++;
                // Keep the frame clock close to real time, so that waits match outside work.
                long ahead = (long)(frame * EngineHost.frameStep * 1000) - clock.ElapsedMilliseconds;
                if (ahead > 0) Thread.Sleep((int)ahead);
            }
            EngineHost.Quit();
            // The engine ends its process on quit, whatever threads the program left running.
            Environment.Exit(0);
            return 0;
        }
    }
}
