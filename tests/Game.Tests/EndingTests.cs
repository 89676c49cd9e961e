/*
 * Plays runs through TestGame to their ends and checks what the game shows, pays and saves. The
 * ends covered are a level won at the house, death in a level or endless run, endless payouts with
 * the video bonus, the three reward cards, and pause. Each test seeds a save with TestGame.Start,
 * optionally picks a level with StartLVL, and enters a run with the Pistol and the Shotgun. It
 * then drives the game with tap and wait commands and reads the GameManager and PlayerData
 * singletons and the screen dump after each step. Dispose resets the run so the next test starts
 * from scratch.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>How a run ends: the level win, death, endless results, reward cards and pause.</summary>
    public class EndingTests : System.IDisposable
    {
        /// <summary>
        /// xUnit disposes each test's class instance after the test, so every test leaves through
        /// ResetRun.
        /// </summary>
        public void Dispose()
        {
            TestGame.ResetRun();
        }

        /// <summary>
        /// Reads the singleton on every use rather than holding one instance across steps.
        /// </summary>
        static GameManager Gm { get { return SingletonClass<GameManager>.Instance; } }
        static PlayerData Data { get { return SingletonClass<PlayerData>.Instance; } }

        /// <summary>Enters a level, 1-1 unless told, (Pistol and Shotgun) as Mission_UI and Choose_UI do and runs the load.</summary>
        static void EnterLevel(System.Action<PlayerData> save = null, int chapter = 0, int lvl = 0)
        {
            // The order matters: the save is prepared first, StartLVL then picks the chapter and
            // level, and only then is the run entered.
            TestGame.Start(save);
            Gm.StartLVL(chapter, lvl);
            Enter(GameModel.Lvl);
        }

        static void Enter(GameModel mode)
        {
            TestGame.EnterRun(mode, DataType.Pistol, DataType.Shotgun);
        }

        /// <summary>Runs until done; returns what was printed meanwhile.</summary>
        static string Until(System.Func<bool> done, int steps = 100)
        {
            // Advances in 0.1 s waits, so the default 100 steps is about 10 s and 300 steps about
            // 30 s. It stops as soon as done holds, so a condition already true returns an empty
            // log at once.
            string log = "";
            for (int i = 0; i < steps && !done(); i++)
            {
                log += TestGame.Do("wait 0.1");
            }
            Assert.True(done(), "timed out");
            return log;
        }

        static bool Shown(string name)
        {
            // GameObject.Find returns only active objects, and activeInHierarchy also rules out an
            // object under an inactive parent.
            var go = GameObject.Find(name);
            return go != null && go.activeInHierarchy;
        }

        /// <summary>Runs to the house and taps through what is said there, until the win panel offers Next; returns
        /// what was printed after the win.</summary>
        static string RunToTheHouse()
        {
            // The log of this first wait is dropped, so only what is printed after the win is
            // returned.
            Until(() => Gm.gameState == GameState.WinLVL, 300);
            // Each step taps both Di_0 and Di_1, then checks for the Next button.
            return Until(() => { TestGame.Do("tap Di_0", "tap Di_1"); return Shown("End_Next_Btn_LVL"); });
        }

        /// <summary>An enemy reaches the player: EnemyBase sends PlayerDied with its id (sent here, as whether and when
        /// a real enemy gets through is left to chance).</summary>
        static void EnemyReachesThePlayer()
        {
            // Sends the event directly, with "1" as the enemy id, then waits 1.5 s for the end
            // screen to appear.
            SingletonClass<EventMgr>.Instance.SendEvent(new GameEvent { eventName = EventNames.PlayerDied, data = "1" });
            TestGame.Do("wait 1.5");
        }

        static void Kill(int n)
        {
            // Counts kills through KillEnemy(1) without shooting, so the number is exact.
            for (int i = 0; i < n; i++) Gm.KillEnemy(1);
        }

        [Fact]
        public void ReachingTheHouseSaysTheEndStoryPaysAndSavesTheLevelThenNextOpensCards()
        {
            EnterLevel();
            TestGame.Do("tap Button_skip", "tap Window_Double_Btn_YES", "wait 1");
            // Two kills are too few for the kill challenge, so req_1 stays at 0 below while req_5
            // completes.
            Kill(2);
            Until(() => Gm.gameState == GameState.WinLVL, 300);
            TestGame.Do("wait 1");
            Assert.Contains("Name \"Captain\"", TestGame.Screen());
            Assert.DoesNotContain("Exception", RunToTheHouse());
            string win = TestGame.Screen();
            Assert.Contains("Story_Title_1_Text \"1-1 Farm Road\"", win);
            // From this save the win pays 10, which shows as silver and raises both Gold and
            // GoldBest to 10.
            Assert.Contains("Story_Sliver_Num \"10\"", win);
            Assert.Contains("New \"Reach the safe house with ammo left\"", win);
            Assert.Equal(10, Data.GetData(DataType.Gold));
            Assert.Equal(10, Data.GetData(DataType.GoldBest));
            Assert.True(Data.IsUnlockChapterLVL(0));
            Assert.Equal(1, Data.GetTaskProcess(0, RequrementType.req_5).complete);
            Assert.Equal(0, Data.GetTaskProcess(0, RequrementType.req_1).complete);
            TestGame.Do("tap End_Next_Btn_LVL", "wait 0.5");
            Assert.True(Shown("Card_UI"));
        }

        [Fact]
        public void ALevelWinCountsOneResultScreenForInterstitials()
        {
            EnterLevel(save => save.SaveChapterLVL(0));
            // loseGameTimes counts result screens; one win must add exactly 1.
            int before = Gm.loseGameTimes;
            RunToTheHouse();
            TestGame.Do("wait 1");
            Assert.Equal(before + 1, Gm.loseGameTimes);
        }

        [Fact]
        public void DyingInALevelShowsTheFailPanelAndHomeReturnsToTheMenu()
        {
            // Level 5 is chapter 1's first level, shown as "2-1"; saving it beforehand enters it
            // as already cleared.
            EnterLevel(save => save.SaveChapterLVL(5), 1, 5);
            TestGame.Do("wait 2");
            EnemyReachesThePlayer();
            Assert.Equal(GameState.End, Gm.gameState);
            string fail = TestGame.Screen();
            Assert.Contains("Fail_C_E \"2-1 Main Street\"", fail);
            // Captures each Fail_Tips_N_Text value; the next line requires three different tips.
            var tips = Regex.Matches(fail, "Fail_Tips_\\d_Text \"([^\"]+)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
            Assert.Equal(3, tips.Distinct().Count());
            Assert.Equal(0, Data.GetTaskProcess(5, RequrementType.req_5).complete);
            TestGame.Do("tap Fail_Home_Btn", "wait 2");
            // Build index 0 is the menu scene that Home returns to.
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
            Assert.True(Shown("Story_UI"));
            Assert.False(Shown("Mission_UI"));
        }

        [Fact]
        public void DyingInAnEndlessRunWithNoKillsOffersRestartWhichReopensChooseWeapons()
        {
            TestGame.Start(save => save.SetData(DataType.FirstClickStartBtn, 1));
            Enter(GameModel.Infinite);
            TestGame.Do("wait 2");
            EnemyReachesThePlayer();
            Assert.True(Shown("EndUI"));
            // With no kills the end screen offers no Next, only Restart.
            Assert.False(Shown("End_Next_Btn"));
            TestGame.Do("tap End_Restart_Btn", "wait 2");
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
            Assert.True(Shown("Choose_UI"));
        }

        [Fact]
        public void EndlessResultsPayFiveSilverAKillTheVideoTriplesItAndTheBestsAreSaved()
        {
            TestGame.Start();
            Enter(GameModel.Infinite);
            TestGame.Do("wait 3");
            Kill(3);
            EnemyReachesThePlayer();
            // The saved bests use the distance cut to an int, while the screen shows Score as it
            // is, followed by " m".
            int dis = (int)Gm.Score;
            string end = TestGame.Screen();
            Assert.Contains("End_Kill_Score \"3\"", end);
            // Three kills at 5 each pay 15.
            Assert.Contains("End_Num \"15\"", end);
            Assert.Contains("End_Distance_Num \"" + Gm.Score + " m\"", end);
            Assert.Equal(15, Data.GetData(DataType.Gold));
            Assert.Equal(3, Data.GetData(DataType.BestKillNum));
            Assert.Equal(dis, Data.GetData(DataType.BestDis));
            Assert.Equal(3, Data.GetDataLong(DataType.AllKillNum));
            Assert.Equal(dis, Data.GetDataLong(DataType.AllRunDis));

            // Half a second after the video is tapped the payout is still 15; 2 s later it is 45.
            // The video triples the payout rather than adding to it.
            TestGame.Do("tap End_AD_Btn", "wait 0.5");
            Assert.Equal(15, Data.GetData(DataType.Gold));
            TestGame.Do("wait 2");
            Assert.Equal(45, Data.GetData(DataType.Gold));
            Assert.Contains("End_Num \"45\"", TestGame.Screen());
            Assert.False(Shown("End_AD_Btn"));

            // Each currency button opens its shop panel; Silver_Btn_Done closes the first before
            // the gold one is tapped.
            TestGame.Do("tap End_Btn_Silver", "wait 0.2");
            Assert.True(Shown("Silver_Inside_UI"));
            TestGame.Do("tap Silver_Btn_Done", "tap End_Btn_Gold", "wait 0.2");
            Assert.True(Shown("Pay_Inside_UI"));
        }

        [Fact]
        public void AWorseRunKeepsTheBestsAndAddsToTheTotals()
        {
            // The seeded bests beat the coming run, and AllKillNum is a long.
            TestGame.Start(save =>
            {
                save.SetData(DataType.BestKillNum, 10);
                save.SetData(DataType.BestDis, 5000);
                save.SetData(DataType.AllKillNum, 100L);
            });
            Enter(GameModel.Infinite);
            TestGame.Do("wait 2");
            Kill(2);
            EnemyReachesThePlayer();
            Assert.Equal(10, Data.GetData(DataType.BestKillNum));
            Assert.Equal(5000, Data.GetData(DataType.BestDis));
            // Totals add: 100 + 2 = 102. Bests stay, and the two kills pay 2 × 5 = 10.
            Assert.Equal(102, Data.GetDataLong(DataType.AllKillNum));
            Assert.Equal(10, Data.GetData(DataType.Gold));
        }

        /// <summary>Enters an endless run with some kills, dies and opens the cards with Next.</summary>
        static void OpenCards(int kills, int gold)
        {
            // GoldBest is the currency the third card costs, so tests seed it here.
            TestGame.Start(save => save.SetData(DataType.GoldBest, gold));
            Enter(GameModel.Infinite);
            TestGame.Do("wait 1");
            Kill(kills);
            EnemyReachesThePlayer();
            TestGame.Do("tap End_Next_Btn", "wait 0.5");
            Assert.True(Shown("Card_UI"));
        }

        static int Flipped()
        {
            // Counts cards whose sign object is itself active, which is how a flipped card is told
            // apart.
            return Object.FindObjectsOfType<CardSignItem>().Count(s => s.sign.gameObject.activeSelf);
        }

        [Fact]
        public void OneCardIsFreeTheSecondComesAfterAVideoTheThirdForTwentyGold()
        {
            OpenCards(4, 30);
            // After the first flip, a tap on card 2 does nothing until the video; the dump must
            // show the endless run's Restart label.
            Assert.Contains("Care_Btn_Restart_Text \"Restart\"", TestGame.Do("tap Card_Bottom_1", "wait 1", "tap Card_Bottom_2", "tap Button_TAPCON", "wait 0.5", "show"));
            Assert.Equal(1, Flipped());
            Assert.True(Shown("Card_AD"));
            TestGame.Do("tap Card_Bottom_2", "wait 1");
            Assert.Equal(1, Flipped());
            TestGame.Do("tap Card_AD_Btn", "wait 1.5", "tap Card_Bottom_2", "wait 1", "tap Button_TAPCON", "wait 0.5");
            Assert.Equal(2, Flipped());
            Assert.True(Shown("Card_Pay"));
            int gold = Data.GetData(DataType.GoldBest);
            TestGame.Do("tap Card_Pay_Btn");
            // The third card costs 20 from GoldBest.
            Assert.Equal(gold - 20, Data.GetData(DataType.GoldBest));
            TestGame.Do("tap Card_Bottom_3", "wait 1");
            Assert.Equal(3, Flipped());
            TestGame.Do("tap Card_Btn_End", "wait 2");
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
            Assert.True(Shown("Menu_Start_UI"));
        }

        [Fact]
        public void WithTooLittleGoldTheThirdCardOpensTheShopAndStaysShut()
        {
            OpenCards(1, 0);
            TestGame.Do("tap Card_Bottom_1", "wait 1", "tap Button_TAPCON", "tap Card_AD_Btn", "wait 1.5",
                "tap Card_Bottom_2", "wait 1", "tap Button_TAPCON");
            // Set once the cards are open: 19 is one under the 20 price.
            Data.SetData(DataType.GoldBest, 19);
            TestGame.Do("tap Card_Pay_Btn", "wait 0.2");
            Assert.True(Shown("Pay_Inside_UI"));
            Assert.True(Shown("Card_Pay"));
            // Back from the shop, card 3 still does not flip and no gold is taken.
            TestGame.Do("tap Pay_Btn_Back", "tap Card_Bottom_3", "wait 1");
            Assert.Equal(2, Flipped());
            Assert.Equal(19, Data.GetData(DataType.GoldBest));
        }

        /// <summary>The shown rewards ("name x n") of the flipped cards.</summary>
        static List<string> CardsWon()
        {
            return Object.FindObjectsOfType<CardSignItem>().Where(s => s.sign.gameObject.activeSelf).Select(s => s.name.text).ToList();
        }

        static int Gold(List<string> won)
        {
            // Skips the seven characters of "Gold x " and sums the rest; for example, "Gold x 27"
            // counts 27.
            return won.Where(w => w.StartsWith("Gold x ")).Sum(w => int.Parse(w.Substring(7)));
        }

        [Fact]
        public void EachCardPaysWhatItShowsSilverByKillsGoldTwentyFiveToThirtyPartsTwoToFive()
        {
            // Twenty gold covers exactly the third card's price.
            OpenCards(6, 20);
            int silver = Data.GetData(DataType.Gold), gold = Data.GetData(DataType.GoldBest);
            // Records each weapon's fragment count before the flips, casting 0 to 7 to DataType.
            var parts = Enumerable.Range(0, 8).ToDictionary(w => w, w => Data.GetWeapData((DataType)w).fragmentCount);
            TestGame.Do("tap Card_Bottom_1", "wait 1", "tap Button_TAPCON", "tap Card_AD_Btn", "wait 1.5",
                "tap Card_Bottom_2", "wait 1", "tap Button_TAPCON", "tap Card_Pay_Btn", "tap Card_Bottom_3", "wait 1");
            var won = CardsWon();
            Assert.Equal(3, won.Count);
            int wonSilver = 0, wonParts = 0;
            foreach (string w in won)
            {
                // The amount is the number after the last space of "name x n".
                int n = int.Parse(w.Substring(w.LastIndexOf(' ') + 1));
                // At six kills a silver card shows 45, 30 or 15; gold shows 25 to 30, and any
                // other card is weapon parts from 2 to 5.
                if (w.StartsWith("Silver x ")) { Assert.Contains(n, new[] { 45, 30, 15 }); wonSilver += n; }
                else if (w.StartsWith("Gold x ")) Assert.InRange(n, 25, 30);
                else { Assert.InRange(n, 2, 5); wonParts += n; }
            }
            Assert.Equal(silver + wonSilver, Data.GetData(DataType.Gold));
            // GoldBest loses the 20 price and gains any gold cards.
            Assert.Equal(gold - 20 + Gold(won), Data.GetData(DataType.GoldBest));
            Assert.Equal(parts.Values.Sum() + wonParts, Enumerable.Range(0, 8).Sum(w => Data.GetWeapData((DataType)w).fragmentCount));
        }

        [Fact]
        public void RestartFromTheCardsAfterAWinReopensTheNextLevelsMission()
        {
            EnterLevel(save => save.SaveChapterLVL(0));
            RunToTheHouse();
            // After a level win, the restart label reads "Replay level" instead of "Restart".
            Assert.Contains("Care_Btn_Restart_Text \"Replay level\"", TestGame.Do("tap End_Next_Btn_LVL", "tap Card_Bottom_1", "wait 1", "tap Button_TAPCON", "show"));
            TestGame.Do("tap Care_Btn_Restart", "wait 2");
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
            // After 1-1 is won, Restart opens the mission panel on the next level, shown as
            // "Chapter 1 - 2".
            Assert.Contains("Mission_Ch \"Chapter 1 - 2\"", TestGame.Screen());
        }

        [Fact]
        public void PauseStopsTheRunItsSwitchesAreSavedResumeGoesOnBackLeaves()
        {
            EnterLevel(save => save.SaveChapterLVL(0));
            TestGame.Do("tap button_zanting");
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(GameState.Pause, Gm.gameState);
            // The player's z must not change across a 1 s wait while paused.
            float z = PlayerControl.Instance.transform.position.z;
            TestGame.Do("wait 1", "tap Music_Vol_Setting", "tap Sound_Vol_Setting");
            Assert.Equal(z, PlayerControl.Instance.transform.position.z);
            // The switches start on (read as 1 by default), so one tap each turns them to 0; a
            // second tap on sound restores 1.
            Assert.Equal(0, Data.GetData(DataType.Music, 1));
            Assert.Equal(0, Data.GetData(DataType.Sound, 1));
            Assert.True(Shown("Music_OFF") && Shown("Sound_OFF") && !Shown("Music_Pic"));
            TestGame.Do("tap Sound_Vol_Setting");
            Assert.Equal(1, Data.GetData(DataType.Sound, 1));
            TestGame.Do("tap PLAY_Button", "wait 1");
            Assert.Equal(1f, Time.timeScale);
            Assert.False(Shown("Pause_UI"));
            // One second after resuming, the player has run about 10 units.
            Assert.InRange(PlayerControl.Instance.transform.position.z - z, 9, 11);
            Gm.ChangeWeapNum(DataType.MachineGun, 1);
            string back = TestGame.Do("tap button_zanting", "tap Pause_Back", "wait 2");
            // Leaving from pause must restore timeScale to 1 before the menu runs.
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
            // The menu's second StoreKitManager and UmengManager destroy themselves in Awake and never start.
            Assert.DoesNotContain("[Billing] init", back);
            Assert.DoesNotContain("[Umeng] start", back);
            // Left during the machine-gun time, the next run still starts with its chosen weapons.
            Gm.StartLVL(0, 0);
            Enter(GameModel.Lvl);
            Assert.Equal(PersonType.Pistol, PlayerControl.Instance.personType);
        }
    }
}
