using System;
using System.IO;
using Player;
using UnityEngine;

namespace Tests
{
    /// <summary>One folder for the whole run, laid out by the start's own SetPaths, before any class reads a path.</summary>
    public static class TestEngine
    {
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
            lanroLia_XML.CUSTOMFLAG = false;
            lanroLia_XML.CUSTOMTOURFOLDER = string.Empty;
            lanroLia_XML.SOFTRESTARTTRIGGER = false;
            lanroLia_XML.CHECKINPUTFOLDER = false;
            lanroLia_XML.RESCANDATAFODLER = false;
            lanroLia_XML.lanMode = false;
            lanroLia_XML.useHTTPProxy = false;
            lanroLia_XML.debugOutput = false;
            Input.allowInput = true;
            lanroLia_MenuManager.currentTypOfEditorList = lanroLia_MenuManager.TypeOfList.editorLocationlist;
            typeof(lanroLia_MenuManager).GetField("currentTypeOfList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                .SetValue(null, lanroLia_MenuManager.TypeOfList.editorLocationlist);
            lanroLia_SceneManager.currentId = null;
            foreach (var name in new[] { "editorMode", "unlockedByPassword" })
                typeof(LANROLIA_Editor).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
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
