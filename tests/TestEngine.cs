using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using Player;
using UnityEngine;

namespace Tests
{
    /// <summary>One folder for the whole run, laid out by the start's own SetPaths, before any class reads a path.</summary>
    public static class TestEngine
    {
        /// <summary>
        /// The settings that lanroLia_XML keeps in static fields, as they were before any test: each
        /// test class starts from them again (a new start of the program would).
        /// </summary>
        private static class Settings
        {
            private static readonly List<KeyValuePair<FieldInfo, object>> saved = new List<KeyValuePair<FieldInfo, object>>();

            static Settings()
            {
                foreach (FieldInfo f in typeof(lanroLia_XML).GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsInitOnly || f.IsLiteral) continue;
                    object v = f.GetValue(null);
                    if (v is IDictionary) v = new Hashtable((IDictionary)v);
                    else if (v is IList && !(v is Array)) v = new ArrayList((IList)v);
                    saved.Add(new KeyValuePair<FieldInfo, object>(f, v));
                }
            }

            public static void Restore()
            {
                foreach (var pair in saved)
                {
                    object now = pair.Key.GetValue(null);
                    if (pair.Value is Hashtable && now is IDictionary)
                    {
                        ((IDictionary)now).Clear();
                        foreach (DictionaryEntry e in (Hashtable)pair.Value) ((IDictionary)now).Add(e.Key, e.Value);
                    }
                    else if (pair.Value is ArrayList && now is IList)
                    {
                        ((IList)now).Clear();
                        foreach (object o in (ArrayList)pair.Value) ((IList)now).Add(o);
                    }
                    else
                        pair.Key.SetValue(null, pair.Value);
                }
            }
        }

        public static readonly string Root;

        static TestEngine()
        {
            Root = Path.Combine(Path.GetTempPath(), "player-tests-" + Guid.NewGuid().ToString("N"));
            Host.SetPaths(Root);
        }

        /// <summary>
        /// Puts back the program's static state that one test's tour or settings leave behind (the
        /// engine keeps it for the whole run, as the program expects).
        /// </summary>
        public static void Init()
        {
            Settings.Restore();
            lanroLia_XML.CUSTOMFLAG = false;
            lanroLia_XML.CUSTOMTOURFOLDER = string.Empty;
            lanroLia_XML.SOFTRESTARTTRIGGER = false;
            lanroLia_XML.CHECKINPUTFOLDER = false;
            lanroLia_XML.RESCANDATAFODLER = false;
            lanroLia_StartParameters.syncMediaTour = string.Empty;
            lanroLia_XML.lanMode = false;
            lanroLia_XML.useHTTPProxy = false;
            lanroLia_XML.debugOutput = false;
            Input.allowInput = true;
            Scenes.phoneBuild = false;
            lanroLia_MenuManager.currentTypOfEditorList = lanroLia_MenuManager.TypeOfList.editorLocationlist;
            typeof(lanroLia_MenuManager).GetField("currentTypeOfList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                .SetValue(null, lanroLia_MenuManager.TypeOfList.editorLocationlist);
            lanroLia_SceneManager.currentId = null;
            lanroLia_NetworkMenu.isSingle = lanroLia_NetworkMenu.isServer = false;
            Network.Reset();
            AssetBundle.UnloadAllAssetBundles(true);
            // The headset's events keep the handlers of the run before (a new start has none).
            foreach (var name in new[] { "HMDMounted", "HMDUnmounted" })
                typeof(OVRManager).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            foreach (var name in new[] { "editorMode", "unlockedByPassword" })
                typeof(LANROLIA_Editor).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
        }

        /// <summary>
        /// Starts the tour from the main menu once the splash has handed over to it (StartSingle, or the
        /// button named): the network object comes, and the menu gesture is switched on.
        /// </summary>
        public static void StartTour(Host host, string button = "StartSingle")
        {
            Xunit.Assert.True(Run(host, () => UnityEngine.Object.FindObjectOfType<lanroLia_Splashbox>() == null, 20), "the splash hands over to the main menu");
            Send(host, "look app_folder/InfoPane/StartMenu/" + button, "wait 2", "key Mouse0", "look none");
        }

        /// <summary>Runs frames through the start's loop until the condition holds (at most the seconds given, in real time).</summary>
        public static bool Run(Host host, Func<bool> condition, double seconds)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (clock.Elapsed.TotalSeconds < seconds)
            {
                if (condition()) return true;
                host.Frame();
                System.Threading.Thread.Sleep(1);
            }
            return condition();
        }

        /// <summary>Queues the input commands and runs the loop until they are all carried out.</summary>
        public static void Send(Host host, params string[] commands)
        {
            foreach (string command in commands) host.Enqueue(command);
            Xunit.Assert.True(Run(host, () => host.Idle, 20));
        }

        /// <summary>Runs frames through the start's loop until the condition holds or the frames run out.</summary>
        public static bool RunUntil(Host host, Func<bool> condition, int maxFrames = 600)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                host.Frame();
            }
            return condition();
        }
    }
}
