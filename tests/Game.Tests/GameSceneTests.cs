/*
 * Drives scene 1 through the TestGame harness and checks what it reports. Each test boots a save,
 * then enters a story level or an endless run with the Pistol and Shotgun. It sends scripted taps,
 * waits, joystick and touch commands through TestGame.Do. It then checks the text from
 * TestGame.Screen together with the GameManager and PlayerControl singletons. Colour, fog and
 * dialogue checks read their expected values from the live scene, resource assets and GameManager
 * texts, not from copies kept in the tests.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>Scene 1: entering a level or an endless run, running and steering, dialogue, lighting.</summary>
    public class GameSceneTests : System.IDisposable
    {
        public void Dispose()
        {
            // xUnit builds a new instance for each test and disposes it afterwards, so ResetRun
            // runs once after every test in this class.
            TestGame.ResetRun();
        }

        /// <summary>
        /// Both accessors read the singleton on each use, so they see whatever instance the latest
        /// TestGame.Start produced.
        /// </summary>
        static GameManager Gm { get { return SingletonClass<GameManager>.Instance; } }
        static PlayerControl Player { get { return PlayerControl.Instance; } }

        /// <summary>Enters a level as Mission_UI and Choose_UI do (Pistol and Shotgun), and runs the load.</summary>
        static void EnterLevel(int lvl, GameEnvironment env = GameEnvironment.Day, System.Action<PlayerData> save = null)
        {
            TestGame.Start(save);
            // The chapter is the integer quotient of the level by five, so level 2 gives chapter 0
            // and level 7 gives chapter 1.
            Gm.StartLVL(lvl / 5, lvl);
            // The environment is set between StartLVL and EnterRun, so it is in place before the
            // run is loaded; the night-sky test depends on this order.
            Gm.gameEnvironment = env;
            TestGame.EnterRun(GameModel.Lvl, DataType.Pistol, DataType.Shotgun);
        }

        [Fact]
        public void ALevelsFirstEntryLoadsItsMapThenTheStartDialogueThenTheHud()
        {
            EnterLevel(0);
            Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
            Assert.Contains(Object.FindObjectsOfType<MapT1>(), m => m.name == "Ground_Map_1_1");
            Assert.Contains("Name \"Captain\"", TestGame.Screen());
            // While the start dialogue is up, the game state is not yet Start.
            Assert.NotEqual(GameState.Start, Gm.gameState);

            // Skipping takes two taps: the skip button, then YES in the confirmation window. The
            // wait gives the HUD time to come up.
            TestGame.Do("tap Button_skip", "tap Window_Double_Btn_YES", "wait 2");
            string hud = TestGame.Screen();
            Assert.DoesNotContain("Dialogue_UI", hud);
            Assert.Contains("Panel_StartMenu_2", hud);
            // Only the leading digit of the score is checked, because the score changes with the
            // distance run during the wait.
            Assert.Contains("Text_Score \"1", hud);
            Assert.Equal(GameState.Start, Gm.gameState);
            Assert.Equal(PersonType.Pistol, Player.personType);
        }

        [Fact]
        public void AClearedLevelStartsWithoutItsDialogue()
        {
            // The save callback runs SaveChapterLVL(0) before boot, so level 0 counts as cleared
            // and its dialogue is left out.
            EnterLevel(0, GameEnvironment.Day, save => save.SaveChapterLVL(0));
            string screen = TestGame.Screen();
            Assert.DoesNotContain("Dialogue_UI", screen);
            Assert.Contains("Panel_StartMenu_2", screen);
        }

        [Fact]
        public void EndlessTerrainStreamsAheadAndIsRemovedBehind()
        {
            TestGame.Start();
            TestGame.EnterRun(GameModel.Infinite, DataType.Pistol, DataType.Shotgun);
            // Eight seconds of running gives the endless terrain time to add tiles ahead and drop
            // tiles behind.
            TestGame.Do("wait 8");
            float z = Player.transform.position.z;
            var tiles = Object.FindObjectsOfType<TerrainBase>().Where(t => t.gameObject.activeInHierarchy).ToList();
            // A tile counts as ahead when its far edge is more than 20 units past the player. It
            // counts as left behind when its far edge is more than 5 units back.
            Assert.Contains(tiles, t => t.right_foward_point.position.z > z + 20);
            Assert.DoesNotContain(tiles, t => t.right_foward_point.position.z < z - 5);
            // Single throws unless exactly one active tile spans the player's z, from
            // left_back_point inclusive to right_foward_point exclusive. Overlapping or gapped
            // tiles therefore fail, as does a curTerrain that is not that tile.
            Assert.Same(Gm.curTerrain, tiles.Single(t => t.left_back_point.position.z <= z && t.right_foward_point.position.z > z));
        }

        [Fact]
        public void ThePlayerRunsAtTheMapSpeedAndTheJoystickSteers()
        {
            EnterLevel(2);
            Vector3 a = Player.transform.position;
            TestGame.Do("wait 1");
            Vector3 b = Player.transform.position;
            // One second must cover 9.5 to 10.5 units of z. With no input, x must match to three
            // decimals.
            Assert.InRange(b.z - a.z, 9.5f, 10.5f);
            Assert.Equal(a.x, b.x, 3);
            // The HUD counts down from the level's 300 m by the distance run from z 0.
            Assert.Contains("Text_Score \"" + (300 - (int)b.z) + "\"", TestGame.Screen());

            TestGame.Do("joy -1", "wait 1");
            Vector3 c = Player.transform.position;
            // A full left push held for one second must move 5.5 to 6.5 units in x.
            Assert.InRange(b.x - c.x, 5.5f, 6.5f);
            // Each joy 0 recentres the stick. The distance over the 0.8 push and the following
            // idle second must still land in the same 5.5 to 6.5 range as the full push.
            TestGame.Do("joy 0", "joy 0.8", "wait 1", "joy 0", "wait 1");
            Assert.InRange(Player.transform.position.x - c.x, 5.5f, 6.5f);
        }

        [Fact]
        public void InTouchModeTheScreenEdgesSteerAndTheMiddleRunsStraight()
        {
            EnterLevel(2);
            // Touch mode is switched on only after the level is entered, and applies for the rest
            // of the run.
            Player.operateType = PlayerOperateType.Touch;
            float x0 = Player.transform.position.x;
            // x1 is read as soon as the touch moves from the left edge to the middle, so x0 - x1
            // covers one second of left steering. x2 must then equal x1 after a further second
            // held in the middle.
            TestGame.Do("touch 100 360", "wait 1", "touch 640 360");
            float x1 = Player.transform.position.x;
            TestGame.Do("wait 1", "touch 1200 360");
            float x2 = Player.transform.position.x;
            TestGame.Do("wait 1", "release");
            Assert.InRange(x0 - x1, 5.5f, 6.5f);
            Assert.Equal(x1, x2, 3);
            Assert.InRange(Player.transform.position.x - x2, 5.5f, 6.5f);
        }

        [Fact]
        public void ANightLevelTakesTheNightSkyColours()
        {
            EnterLevel(2, GameEnvironment.Night);
            // The expected values come from the Sky_Night asset loaded through Resources, so the
            // test follows any edit to that asset.
            var sky = Resources.Load<SkyColorData>("ColorData/Sky_Night");
            var c = Player.colorObj;
            Assert.Equal(sky.camColor, c.cam.backgroundColor);
            Assert.Equal(sky.fogColor, RenderSettings.fogColor);
            Assert.Equal(sky.endFog, RenderSettings.fogEndDistance);
            Assert.False(c.light.gameObject.activeSelf);
            Assert.True(c.Night_Mode_Light.activeSelf);
            Assert.True(c.cameraOverlay.activeSelf);
            Assert.Equal(0.6f, c.cameraOverlay.GetComponent<Renderer>().material.GetFloat("_AlphaPower"), 3);
        }

        [Fact]
        public void ADayLevelTakesTheDaySkyColours()
        {
            EnterLevel(2);
            var sky = Resources.Load<SkyColorData>("ColorData/Sky_Day");
            var c = Player.colorObj;
            Assert.Equal(sky.camColor, c.cam.backgroundColor);
            Assert.Equal(sky.lightColor, c.light.color);
            Assert.Equal(sky.startFog, RenderSettings.fogStartDistance);
            Assert.True(c.light.gameObject.activeSelf);
            Assert.False(c.Night_Mode_Light.activeSelf);
            // skyBGDis in the day data must match the sky background's local z, so the sky data
            // also sets how far away that background sits.
            Assert.Equal(sky.skyBGDis, c.skyBG.localPosition.z);
        }

        [Fact]
        public void ALineIsTypedOutATapFinishesItAndTheNextTapGoesOn()
        {
            EnterLevel(0);
            // Half a second in, the typewriter must have written only a leading part of text 230.
            TestGame.Do("wait 0.5");
            string full = Gm.GetText(230);
            // Single fails if there is no DialogueItem named Di_0, or more than one.
            var line = Object.FindObjectsOfType<DialogueItem>().Single(d => d.name == "Di_0").typeWriter_Desc.GetComponent<UnityEngine.UI.Text>();
            Assert.True(line.text.Length < full.Length && full.StartsWith(line.text), "typed so far: " + line.text);
            // The first tap completes the line at once instead of moving on.
            TestGame.Do("tap Di_0");
            Assert.Equal(full, line.text);
            Assert.Contains("Next", TestGame.Screen());
            // The second tap moves to the next speaker, whose line is text 231.
            TestGame.Do("tap Di_0", "wait 3");
            string screen = TestGame.Screen();
            Assert.Contains("Name \"You\"", screen);
            Assert.Contains(Gm.GetText(231), screen);
        }

        [Fact]
        public void StoryThreeAsksTheNameAndGreetsWithIt()
        {
            EnterLevel(1);
            for (int i = 0; i < 3; i++)
            {
                // i % 2 gives the taps Di_0, Di_1, Di_0. Each gets two taps, one to finish typing
                // and one to advance, so three lines pass before the name prompt.
                TestGame.Do("tap Di_" + i % 2, "tap Di_" + i % 2);
            }
            Assert.Contains("ChangeName_UI", TestGame.Screen());
            TestGame.Do("type InputField Rex", "tap Button_OK", "wait 2");
            // The name typed in is expected back in the greeting shown after OK.
            Assert.Contains("Rex", TestGame.Screen());
        }

        [Fact]
        public void SkipAsksFirstCancelKeepsTheStoryConfirmEndsIt()
        {
            EnterLevel(0);
            TestGame.Do("tap Button_skip");
            Assert.Contains("Window_Dialog \"" + Gm.GetText(271) + "\"", TestGame.Screen());
            // The skip confirmation pauses the game with timeScale 0, and both NO and YES must
            // restore it to 1.
            Assert.Equal(0f, Time.timeScale);
            TestGame.Do("tap Window_Double_Btn_NO", "wait 1");
            Assert.Equal(1f, Time.timeScale);
            Assert.Contains("Dialogue_UI", TestGame.Screen());
            Assert.NotEqual(GameState.Start, Gm.gameState);

            TestGame.Do("tap Button_skip", "tap Window_Double_Btn_YES", "wait 2");
            Assert.Equal(1f, Time.timeScale);
            Assert.DoesNotContain("Dialogue_UI", TestGame.Screen());
            Assert.Equal(GameState.Start, Gm.gameState);
        }
    }
}
