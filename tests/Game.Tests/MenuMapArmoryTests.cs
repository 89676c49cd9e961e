/*
 * Checks the story map, the level briefing, the armory and the weapon detail screen. Each test
 * boots a save shaped in StartStory's callback, taps through the menus with TestGame.Do, and reads
 * either the screen text or the PlayerData singleton. Weap writes one weapon record and can also
 * set the silver balance, which is stored as DataType.Gold. Block and Cell cut the indented
 * subtree of one element out of the screen text, so an assertion about one weapon or map flag
 * cannot match text from a neighbour. The expected numbers follow the costs the tests assert: 10
 * parts and 500 silver to reach level 2, 20 parts and 1000 silver to reach level 3, and a
 * per-weapon part count to unlock.
 */
using System;
using System.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>Story map, briefing, armory, weapon detail and the upgrade guide.</summary>
    public class MenuMapArmoryTests
    {
        /// <summary>
        /// The property is read fresh on each use, so it returns the PlayerData of the latest boot.
        /// </summary>
        static PlayerData Save { get { return SingletonClass<PlayerData>.Instance; } }

        /// <summary>Boots in story mode by day after the save callback (weapons as saved: the first start's upgrade of
        /// old weapon records is marked done).</summary>
        static void StartStory(Action<PlayerData> save = null)
        {
            // The whole callback runs on the save before the game boots. The caller's save runs
            // last, so it can replace the default Pistol and Shotgun records written just above
            // it.
            TestGame.Start(p =>
            {
                SingletonClass<GameManager>.Instance.gameModel = GameModel.Lvl;
                SingletonClass<GameManager>.Instance.gameEnvironment = GameEnvironment.Day;
                SingletonClass<GameManager>.Instance.IsRestartGame = false;
                p.SetData(DataType.oldUseWeapData, 1);
                Weap(p, DataType.Pistol, 1, 0);
                Weap(p, DataType.Shotgun, 1, 0);
                if (save != null) save(p);
            });
        }

        static void Weap(PlayerData p, DataType w, int lvl, int parts, int silver = -1)
        {
            // The record key is the enum name, so DataType.G_1911 is stored under G_1911 even
            // though the armory cell is tapped as M1911.
            p.SetWeapData(new WeapData { key = w.ToString(), lvl = lvl, fragmentCount = parts });
            // The default silver of -1 leaves the balance untouched; zero or any positive value
            // replaces it.
            if (silver >= 0) p.SetData(DataType.Gold, silver);
        }

        /// <summary>The first screen line holding text (for a cell's Name line: its cell) and the lines below it.</summary>
        static string Block(string screen, string text)
        {
            var ls = screen.Split('\n');
            int i = Array.FindIndex(ls, l => l.Contains(text));
            // With no match the result is empty, so DoesNotContain on it passes and Contains
            // fails.
            if (i < 0) return "";
            // A match on a cell's Name line moves one line up to the cell itself, so the Name
            // line's siblings such as Sign or Lv are included.
            if (ls[i].TrimStart().StartsWith("Name ")) i--;
            int ind = ls[i].Length - ls[i].TrimStart().Length;
            // The result is the start line plus every following line indented deeper than it,
            // stopping at the first line that is not. k == 0 keeps the start line, whose own
            // indent would otherwise end the run at once. For example, given Cell, then two-space
            // Name "M16" and Sign, then Cell, a search for Name "M16" starts at the first Cell and
            // returns three lines.
            return string.Join("\n", ls.Skip(i).TakeWhile((l, k) => k == 0 || l.Length - l.TrimStart().Length > ind));
        }

        /// <summary>
        /// Each call takes a fresh screen and matches the quoted name exactly.
        /// </summary>
        static string Cell(string name) { return Block(TestGame.Screen(), "Name \"" + name + "\""); }

        [Fact]
        public void StoryMapMovesByArrowsAndDragSwitchesToNightAndAFlagOpensTheBriefing()
        {
            StartStory(p => { p.SaveChapterLVL(0); p.SaveChapterLVL(1); });
            Assert.Contains("Story_CPT_Num \"Chapter 1\"", TestGame.Screen());
            // The right arrow steps one chapter, and a leftward drag of 200 steps one more,
            // reaching chapter 3. Two left arrows then bring the map back to chapter 1, where
            // level 1-3 is the next flag after the two cleared levels.
            TestGame.Do("tap Story_CPT_Right", "wait 1");
            Assert.Contains("Story_CPT_Name \"The City\"", TestGame.Screen());
            TestGame.Do("drag Story_UI -200 0", "wait 2");
            Assert.Contains("Story_CPT_Num \"Chapter 3\"", TestGame.Screen());
            TestGame.Do("tap Story_CPT_Left", "tap Story_CPT_Left", "wait 1", "tap Story_Night_Btn", "wait 1");
            Assert.Equal(GameEnvironment.Night, SingletonClass<GameManager>.Instance.gameEnvironment);
            Assert.Contains("Story_Night_Btn_Yes_BG_ON", TestGame.Screen());
            TestGame.Do("tap Story_Map_BG_C_1_3", "wait 1");
            Assert.Contains("Mission_Ch \"Chapter 1 - 3\"", TestGame.Screen());
        }

        [Fact]
        public void ClearedLevelsAndTheNextOneHaveFlagsWithTheirDoneTasks()
        {
            StartStory(p =>
            {
                p.SaveChapterLVL(0);
                p.SetTaskProcess(new TaskProcess { lvl = 0, id = 5, complete = 1 });
            });
            string s = TestGame.Screen();
            // The trailing space keeps 1_1 from matching any longer element name that begins with
            // Story_Map_BG_C_1_1. Only 1-1, which is cleared, and the next level 1-2 get flags.
            Assert.Contains("Done \"1\"", Block(s, "Story_Map_BG_C_1_1 "));
            Assert.Contains("Done \"0\"", Block(s, "Story_Map_BG_C_1_2 "));
            Assert.DoesNotContain("Story_Map_BG_C_1_3", s);
            Assert.DoesNotContain("Story_Map_BG_C_2_1", s);
        }

        [Fact]
        public void NightNeedsTheFirstLevelClearedAndTappingItAgainDoesNotReplayTheSwitch()
        {
            StartStory();
            TestGame.Do("tap Story_Night_Btn");
            // Without level 0 cleared, the night button only shows the tip and the environment
            // stays Day.
            Assert.Contains("Clear level 1-1 to unlock night mode", TestGame.Screen());
            Assert.Equal(GameEnvironment.Day, SingletonClass<GameManager>.Instance.gameEnvironment);

            // StartStory boots again within the same test, this time with level 0 cleared.
            StartStory(p => p.SaveChapterLVL(0));
            string log = TestGame.Do("tap Story_Night_Btn", "wait 1", "tap Story_Night_Btn", "wait 1");
            // Do returns its log one event per line. Tap_Nightmare appearing once over two taps
            // shows that the second tap on an active night button does not replay the switch.
            Assert.Single(log.Split('\n'), l => l.Contains("Tap_Nightmare"));
            TestGame.Do("tap Story_Normal_Btn");
            Assert.Equal(GameEnvironment.Day, SingletonClass<GameManager>.Instance.gameEnvironment);
        }

        [Fact]
        public void BriefingShowsTasksAndProgressNextStartsTheLevelBackReturnsToTheMap()
        {
            StartStory(p =>
            {
                p.SaveChapterLVL(0);
                p.SetTaskProcess(new TaskProcess { lvl = 1, id = 1, complete = 1 });
            });
            TestGame.Do("tap Story_Map_BG_C_1_2", "wait 1");
            string s = TestGame.Screen();
            Assert.Contains("Mission_Safe_Num \"250m\"", s);
            Assert.Contains("Kill 5 enemies", s);
            // Exactly two lines may show Gold "10", so a missing or extra reward line fails.
            Assert.Equal(2, s.Split('\n').Count(l => l.Contains("Gold \"10\"")));
            TestGame.Do("tap Mission_Btn_Back", "wait 1");
            Assert.DoesNotContain("Mission_UI", TestGame.Screen());
            Assert.Contains("Story_UI", TestGame.Screen());
            TestGame.Do("tap Story_Map_BG_C_1_2", "wait 1", "tap Mission_Btn_Next", "wait 1");
            // Flag 1-2 maps to level id 1 in chapter 0, both counted from zero.
            Assert.Equal(1, SingletonClass<GameManager>.Instance.curLvlId);
            Assert.Equal(0, SingletonClass<GameManager>.Instance.curChapterId);
            Assert.Contains("Choose_UI", TestGame.Screen());
        }

        [Fact]
        public void ArmoryShowsLockedUnlockableAndUpgradableWeaponsAndACellOpensItsDetail()
        {
            StartStory(p =>
            {
                // M16 at level 0 with 10 parts shows locked but unlockable. Pistol at level 1 with
                // 10 parts and 500 silver can upgrade. AK47 gets no record here and shows 0 of its
                // 30 parts, with no Sign.
                Weap(p, DataType.M16, 0, 10);
                Weap(p, DataType.Pistol, 1, 10, 500);
            });
            TestGame.Do("tap TableBar_Btn_Weapon", "wait 1");
            Assert.Contains("Sign", Cell("M16"));
            Assert.Contains("Lock", Cell("M16"));
            Assert.Contains("Sign", Cell("Pistol"));
            Assert.Contains("Lv \"1\"", Cell("Pistol"));
            Assert.DoesNotContain("Sign", Cell("AK47"));
            Assert.Contains("Parts \"0/30\"", Cell("AK47"));
            TestGame.Do("tap M16", "wait 1");
            Assert.Contains("WPDetail_Title \"M16\"", TestGame.Screen());
            Assert.Contains("WPDetail_Btn_UL", TestGame.Screen());
            // Opening the detail stores the parts currently held, 10 here, in clickFragmentCount.
            Assert.Equal(10, Save.GetWeapData(DataType.M16).clickFragmentCount);
        }

        [Fact]
        public void UnlockAndUpgradeSpendPartsAndSilverAndShowThePopup()
        {
            StartStory(p =>
            {
                // Unlocking M16 uses 10 of its 12 parts, leaving 2. Pistol going from level 1 to 2
                // uses its 10 parts and 500 of 600 silver, leaving 100.
                Weap(p, DataType.M16, 0, 12);
                Weap(p, DataType.Pistol, 1, 10, 600);
            });
            TestGame.Do("tap TableBar_Btn_Weapon", "wait 1", "tap M16", "wait 1", "tap WPDetail_Btn_UL", "wait 1");
            Assert.Equal(1, Save.GetWeapData(DataType.M16).lvl);
            Assert.Equal(2, Save.GetWeapData(DataType.M16).fragmentCount);
            Assert.Contains("GETWP_Title_LvUP \"M16\"", TestGame.Screen());
            TestGame.Do("tap GETWP_Btn_Back", "wait 1", "tap WPDetail_Btn_Back", "wait 1", "tap Pistol", "wait 1", "tap WPDetail_Btn_UP", "wait 1");
            Assert.Equal(2, Save.GetWeapData(DataType.Pistol).lvl);
            Assert.Equal(0, Save.GetWeapData(DataType.Pistol).fragmentCount);
            Assert.Equal(100, Save.GetData(DataType.Gold));
            string popup = Block(TestGame.Screen(), "GETWP_UI");
            Assert.Contains("GETWP_Lv_Num_start \"1\"", popup);
            Assert.Contains("GETWP_Progress_1_NumUP \"+10\"", popup);
            TestGame.Do("tap GETWP_Btn_Back", "wait 1");
            Assert.Contains("WPDetail_Lv_Num \"2\"", TestGame.Screen());
        }

        [Fact]
        public void UnlockNeedsTheWeapsUnlockPartsElseTheButtonLeadsToTheLottery()
        {
            // At 14 parts G_1911 is one short of its 15, so tapping the unlock button finds none
            // and only the get-parts button leads on.
            StartStory(p => Weap(p, DataType.G_1911, 0, 14));
            TestGame.Do("tap TableBar_Btn_Weapon", "wait 1", "tap M1911", "wait 1");
            Assert.Contains("WPDetail_Progress_UL_Num \"14 / 15\"", TestGame.Screen());
            Assert.Contains("no button", TestGame.Do("tap WPDetail_Btn_UL"));
            TestGame.Do("tap WPDetail_Btn_UL_GetParts", "wait 1");
            Assert.Contains("Lottery_UI", TestGame.Screen());
            Assert.DoesNotContain("WPDetail_UI", TestGame.Screen());
            Assert.Equal(0, Save.GetWeapData(DataType.G_1911).lvl);
        }

        [Fact]
        public void LevelThreeCostsTwentyPartsAndAThousandSilverAndIsTheMax()
        {
            // Going from level 2 to 3 takes 20 of 25 parts and 1000 of 1200 silver, leaving 5 and
            // 200. Level 3 is the top, so WPDetail_Max replaces the upgrade button.
            StartStory(p => Weap(p, DataType.Pistol, 2, 25, 1200));
            TestGame.Do("tap TableBar_Btn_Weapon", "wait 1", "tap Pistol", "wait 1");
            Assert.Contains("WPDetail_Btn_UP_Num \"1000\"", TestGame.Screen());
            TestGame.Do("tap WPDetail_Btn_UP", "wait 1", "tap GETWP_Btn_Back", "wait 1");
            Assert.Equal(3, Save.GetWeapData(DataType.Pistol).lvl);
            Assert.Equal(5, Save.GetWeapData(DataType.Pistol).fragmentCount);
            Assert.Equal(200, Save.GetData(DataType.Gold));
            Assert.Contains("WPDetail_Max", TestGame.Screen());
            Assert.DoesNotContain("WPDetail_Btn_UP", TestGame.Screen());
        }

        [Fact]
        public void TooLittleSilverGivesTheTipAndTooFewPartsOpenTheLottery()
        {
            // 499 silver is one short of 500, so the tip shows and nothing is spent. Shotgun's 9
            // parts are one short of 10, so its get-parts button is the one that opens the
            // lottery.
            StartStory(p => { Weap(p, DataType.Pistol, 1, 10, 499); Weap(p, DataType.Shotgun, 1, 9); });
            TestGame.Do("tap TableBar_Btn_Weapon", "wait 1", "tap Pistol", "wait 1", "tap WPDetail_Btn_UP", "wait 0.2");
            Assert.Contains("gold is not enough", TestGame.Screen());
            Assert.Equal(1, Save.GetWeapData(DataType.Pistol).lvl);
            Assert.Equal(499, Save.GetData(DataType.Gold));
            TestGame.Do("wait 2", "tap WPDetail_Btn_Back", "wait 1", "tap Shotgun", "wait 1", "tap WPDetail_Btn_UP_GetParts", "wait 1");
            Assert.Contains("Lottery_UI", TestGame.Screen());
            Assert.Equal(1, Save.GetWeapData(DataType.Shotgun).lvl);
        }

        [Fact]
        public void AtMaxLevelSparePartsTurnIntoTenSilverEach()
        {
            // AK47 at level 3 is at the top, so its 7 spare parts convert at 10 silver each into
            // 70. A second convert with 0 parts only shows the tip.
            StartStory(p => Weap(p, DataType.AK47, 3, 7));
            TestGame.Do("tap TableBar_Btn_Weapon", "wait 1", "tap AK47", "wait 1");
            Assert.Contains("WPDetail_Progress_Trans_SilverNum \"70\"", TestGame.Screen());
            TestGame.Do("tap WPDetail_Btn_Trans", "wait 1");
            Assert.Equal(70, Save.GetData(DataType.Gold));
            Assert.Equal(0, Save.GetWeapData(DataType.AK47).fragmentCount);
            Assert.Contains("fragment is not enough", TestGame.Do("tap WPDetail_Btn_Trans", "show"));
            Assert.Equal(70, Save.GetData(DataType.Gold));
        }

        [Fact]
        public void GuideLeadsFromTheTabBarThroughTheArmoryToTheUpgrade()
        {
            // GuidWeap at 1 starts the weapon guide, which follows the tab, the Pistol cell and
            // the upgrade through steps 1 to 3. It then closes and stores 2.
            StartStory(p => { Weap(p, DataType.Pistol, 1, 10, 500); p.SetData(DataType.GuidWeap, 1); });
            Assert.Contains("Guide_1_Step_1", TestGame.Screen());
            TestGame.Do("tap TableBar_Btn_Weapon", "wait 1");
            Assert.Contains("Guide_1_Step_2", TestGame.Screen());
            TestGame.Do("tap Pistol", "wait 1");
            Assert.Contains("Guide_1_Step_3", TestGame.Screen());
            TestGame.Do("tap WPDetail_Btn_UP", "wait 1");
            Assert.DoesNotContain("Guide_UI", TestGame.Screen());
            Assert.Equal(2, Save.GetData(DataType.GuidWeap));
            Assert.Equal(2, Save.GetWeapData(DataType.Pistol).lvl);
        }
    }
}
