using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Starts the game as the host does, from a save file of the test's own.</summary>
    public static class TestGame
    {
        /// <summary>Boots scene 0 on a new empty save file and runs the start (3 s).</summary>
        public static void Start(Action<PlayerData> save = null)
        {
            string file = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N") + ".json");
            Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", file);
            GameHost.Echo = false;
            PlayerPrefs.Reload();
            if (save != null)
            {
                save(SingletonClass<PlayerData>.Instance);
            }
            GameHost.Boot();
            Engine.Run(3);
            GameHost.TakeOutput();
        }

        /// <summary>Runs host command lines; returns what they printed.</summary>
        public static string Do(params string[] lines)
        {
            foreach (var l in lines)
            {
                GameHost.Execute(l);
            }
            return GameHost.TakeOutput();
        }

        public static string Screen()
        {
            return GameHost.Show();
        }
    }
}
