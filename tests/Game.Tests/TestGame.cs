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
        /// <summary>Boots scene 0 on a new empty save file, with the random draws seeded, and runs the start (3 s).</summary>
        public static void Start(Action<PlayerData> save = null)
        {
            string file = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N") + ".json");
            Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", file);
            GameHost.Echo = false;
            UnityEngine.Random.InitState(7);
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

        static GameManager Gm { get { return SingletonClass<GameManager>.Instance; } }

        /// <summary>GameManager and Time live for the whole test process: a run test leaves the menu's defaults
        /// behind (a run left paused stops time; one left in the machine-gun time would start the next with it).</summary>
        public static void ResetRun()
        {
            Gm.gameModel = GameModel.Lvl;
            Gm.gameEnvironment = GameEnvironment.Day;
            Gm.gameState = GameState.None;
            Gm.IsRestartGame = false;
            Gm.IsRunningFireTime = false;
            Time.timeScale = 1;
        }

        /// <summary>Enters a run with these start weapons as Choose_UI does, and runs the load until the run or its
        /// start dialogue begins.</summary>
        public static void EnterRun(GameModel mode, params DataType[] weaps)
        {
            Gm.gameModel = mode;
            Gm.AddStartWeap(new System.Collections.Generic.List<DataType>(weaps));
            Gm.gameState = GameState.None;
            UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("SceneAgent");
            for (int i = 0; i < 100 && !Entered(); i++)
            {
                Do("wait 0.05");
            }
            Assert.True(Entered(), "the run did not start");
        }

        static bool Entered()
        {
            var dialogue = GameObject.Find("Dialogue_UI");
            return PlayerControl.Instance != null && (Gm.gameState == GameState.Start || dialogue != null && dialogue.activeInHierarchy);
        }
    }
}
