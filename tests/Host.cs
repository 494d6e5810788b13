using System;
using System.IO;
using UnityEngine;
using Xunit;

// Plays the host for the tests. The plug-in's state is static and built once a process, and its
// log goes to standard output, so tests run one at a time and read the log they cause.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MoreCosmetics.Tests
{
    internal static class Host
    {
        public static readonly string StartLog;

        // The mod loader adds the plug-in once, before any test touches the game.
        static Host() => StartLog = Capture(() => new GameObject().AddComponent<Plugin>());

        // Does nothing itself: calling it runs the static constructor, for tests that reach the
        // plug-in's code without another call through Host.
        public static void Start() { }

        public static string Capture(Action action)
        {
            var stdout = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            try { action(); }
            finally { Console.SetOut(stdout); }
            return log.ToString();
        }

        public static string WakeSkinManager() => Capture(() => new GameObject().AddComponent<SkinManager>());
    }
}
