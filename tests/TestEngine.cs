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

        public static void Init() { }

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
