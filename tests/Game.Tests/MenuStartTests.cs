/*
 * Boots the menu from saves shaped like the one the first start leaves, in the chosen mode, and
 * checks the panel stack, balances, badges, tutorial and weapon choice. Boot's callback writes the
 * save and sets GameManager before TestGame.Start boots the game, and a test's own callback runs
 * last, so it can overwrite those defaults. Panels reads the Canvas's direct children from the
 * screen dump, while Shown asks the live scene whether an object is active. Badges are checked
 * right after a save write, with no wait between.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The start, the tab bar, the endless start screen, the tutorial and the weapon choice.</summary>
    public class MenuStartTests
    {
        /// <summary>
        /// Read through the singleton each time, so it follows the save of the latest boot.
        /// </summary>
        static PlayerData Data { get { return SingletonClass<PlayerData>.Instance; } }

        /// <summary>A save as the first start leaves it (pistol and shotgun owned), in the given mode.</summary>
        static void Boot(GameModel mode, Action<PlayerData> more = null)
        {
            // Runs before the game boots. GameManager outlives each test, so mode and restart flag
            // are set on every boot, or the last test's values would stay.
            TestGame.Start(p =>
            {
                p.SetData(DataType.oldUseWeapData, 1);
                p.SetWeapData(new WeapData { key = "Pistol", lvl = 1 });
                p.SetWeapData(new WeapData { key = "Shotgun", lvl = 1 });
                SingletonClass<GameManager>.Instance.gameModel = mode;
                SingletonClass<GameManager>.Instance.IsRestartGame = false;
                // Runs last, so a test's entries replace these defaults, as the Pistol with parts
                // does further down.
                if (more != null) more(p);
            });
        }

        /// <summary>The screens open under the Canvas, bottom first.</summary>
        static List<string> Panels()
        {
            // Keeps lines indented exactly two spaces: "  Story_UI" stays, while "    Story_Btn"
            // is dropped because its third character is a space.
            return TestGame.Screen().Split('\n').Where(l => l.StartsWith("  ") && l[2] != ' ').Select(l => l.Trim()).ToList();
        }

        static bool Shown(string name)
        {
            // GameObject.Find returns only active objects, so false covers both a missing object
            // and a hidden one.
            GameObject go = GameObject.Find(name);
            return go != null && go.activeInHierarchy;
        }

        [Fact]
        public void StartFillsTheLoadingBarThenOpensTheTabBarAndTheStoryMap()
        {
            Boot(GameModel.Lvl);
            // After Start's 3 s run the loading bar is full and hidden.
            Assert.Equal(1f, Loading.Instance.imageProcess.Process);
            Assert.False(Loading.Instance.gameObject.activeSelf);
            Assert.DoesNotContain("Loading_Fill", TestGame.Screen());
            // Story mode opens the story map under the tab bar.
            Assert.Equal(new[] { "Story_UI", "TableBar_UI" }, Panels());
        }

        [Fact]
        public void TabsOpenTheirScreensAndTheBarShowsBalances()
        {
            // Silver is saved as Gold and gold as GoldBest, hence 250 and 40 on the crossed
            // labels.
            Boot(GameModel.Lvl, p => { p.SetData(DataType.Gold, 250); p.SetData(DataType.GoldBest, 40); });
            string screen = TestGame.Screen();
            Assert.Contains("Gold_Num \"40\"", screen);
            Assert.Contains("Silver_Num \"250\"", screen);
            // Pairs of a tab and the screen it opens, in tap order.
            var tabs = new[] { "Gold", "Pay_UI", "Silver", "Silver_UI", "Weapon", "NewArmory_UI", "Lottery", "Lottery_UI",
                "Play", "Menu_Start_UI", "Option", "Option_UI", "Story", "Story_UI" };
            for (int i = 0; i < tabs.Length; i += 2)
            {
                TestGame.Do("tap TableBar_Btn_" + tabs[i], "wait 0.5");
                // Each tab replaces the screen before it: only its own screen and the bar remain.
                Assert.Equal(new[] { tabs[i + 1], "TableBar_UI" }, Panels());
                // The chosen tab's marker rises to y = 12.
                Assert.Equal(12f, GameObject.Find(tabs[i] + "_Yes").transform.localPosition.y, 3);
                // i == 8 is Play, which switches to endless mode.
                if (i == 8) Assert.Equal(GameModel.Infinite, SingletonClass<GameManager>.Instance.gameModel);
            }
            // After Story, Play's marker is back down and Story has restored story mode.
            Assert.Equal(0f, GameObject.Find("Play_Yes").transform.localPosition.y, 3);
            Assert.Equal(GameModel.Lvl, SingletonClass<GameManager>.Instance.gameModel);
        }

        [Fact]
        public void WeaponBadgeLightsWhenALockedWeaponHasItsPartsButNeverForTheMachineGun()
        {
            Boot(GameModel.Lvl, p =>
            {
                p.SetWeapData(new WeapData { key = "M16", fragmentCount = 9 });
                p.SetWeapData(new WeapData { key = "MachineGun", fragmentCount = 100 });
            });
            // Nine M16 parts light nothing, and neither do 100 machine-gun parts.
            Assert.False(Shown("Weapon_Badge"));
            // Ten M16 parts light it at once, without a frame passing.
            Data.SetWeapData(new WeapData { key = "M16", fragmentCount = 10 });
            Assert.True(Shown("Weapon_Badge"));
        }

        [Fact]
        public void UpgradeBadgeNeedsPartsAndSilverAndPartsNotYetSeen()
        {
            Boot(GameModel.Lvl, p =>
            {
                p.SetData(DataType.Gold, 500);
                p.SetWeapData(new WeapData { key = "Pistol", lvl = 1, fragmentCount = 10, clickFragmentCount = 0 });
            });
            // Pistol at level 1 with 10 unseen parts and 500 silver lights it.
            Assert.True(Shown("Weapon_Badge"));
            // Marking all 10 parts as seen turns it off.
            Data.SetWeapData(new WeapData { key = "Pistol", lvl = 1, fragmentCount = 10, clickFragmentCount = 10 });
            Assert.False(Shown("Weapon_Badge"));
            // 499 silver is one short, so unseen parts alone don't light it.
            Data.SetData(DataType.Gold, 499);
            Data.SetWeapData(new WeapData { key = "Pistol", lvl = 1, fragmentCount = 10, clickFragmentCount = 0 });
            Assert.False(Shown("Weapon_Badge"));
            Data.SetData(DataType.Gold, 5000);
            // At level 3, even 50 parts and 5000 silver leave it off.
            Data.SetWeapData(new WeapData { key = "Pistol", lvl = 3, fragmentCount = 50 });
            Assert.False(Shown("Weapon_Badge"));
        }

        [Fact]
        public void FreeDrawBadgeWaitsFourHoursAfterTheLastDraw()
        {
            Boot(GameModel.Lvl);
            // The first boot only reads the server time.
            long now = Singleton<GameServerTime>.Instance.CurTime;
            Assert.True(now > 0);
            // Ten seconds remain at now; the second Start runs 3 s and the wait 8 more, and 11 >
            // 10 opens the draw.
            Boot(GameModel.Lvl, p => p.SetData(DataType.LastLotteryTime, now - 14400 + 10));
            Assert.False(Shown("Lottery_Badge"));
            TestGame.Do("wait 8");
            Assert.True(Shown("Lottery_Badge"));
        }

        [Fact]
        public void EndlessStartScreenShowsBalancesAndStatsAndOpensItsScreens()
        {
            Boot(GameModel.Infinite, p =>
            {
                p.SetData(DataType.Gold, 120);
                p.SetData(DataType.GoldBest, 35);
                p.SetData(DataType.AllRunDis, 4321L);
                p.SetData(DataType.AllKillNum, 87L);
            });
            // Endless mode opens the start screen instead of the story map.
            Assert.Equal(new[] { "Menu_Start_UI", "TableBar_UI" }, Panels());
            string screen = TestGame.Screen();
            Assert.Contains("Silver_Num \"120\"", screen);
            // Gold comes from GoldBest and silver from Gold; the totals come from AllRunDis and
            // AllKillNum.
            Assert.Contains("Gold Num \"35\"", screen);
            Assert.Contains("Total Distance Num \"4321\"", screen);
            Assert.Contains("Total Kills Num \"87\"", screen);
            // Tools_UI is an overlay left under the tabs: the Play tab still reopens the start screen, whose shop button binds once.
            TestGame.Do("tap Button_AddTools", "wait 0.5", "tap TableBar_Btn_Story", "wait 0.5", "tap TableBar_Btn_Play", "wait 0.5");
            Assert.Equal(new[] { "Tools_UI", "Menu_Start_UI", "TableBar_UI" }, Panels());
            // Counts the gold-shop events before the taps below.
            int shown = ServiceLog.Recorded.Count(r => r == "Umeng event Show_Gold_out");
            // Armory, silver shop, gold shop and tools all open over one another.
            TestGame.Do("tap Armory Button", "tap Btn_addSilver", "tap Button_addGold", "tap Button_AddTools", "wait 0.5");
            List<string> panels = Panels();
            foreach (string ui in new[] { "NewArmory_UI", "Silver_UI", "Pay_UI", "Tools_UI" }) Assert.Contains(ui, panels);
            // One tap on the gold button after the reopen logs once; a listener added again on
            // reopen would log twice.
            Assert.Equal(shown + 1, ServiceLog.Recorded.Count(r => r == "Umeng event Show_Gold_out"));
        }

        [Fact]
        public void FirstPlayGivesPistolAndShotgunAndTheTutorialThenLaterPlaysChooseWeapons()
        {
            Boot(GameModel.Infinite);
            // First Play tap in a save without FirstClickStartBtn.
            TestGame.Do("tap Play Button_notfirst", "wait 0.5");
            Assert.Equal(1, Data.GetData(DataType.FirstClickStartBtn));
            // Start weapons 0 and 2: the choice test below saves 2 for Shotgun and 0 for Pistol.
            Assert.Equal(new List<int> { 0, 2 }, SingletonClass<GameManager>.Instance.GetStartWeap());
            Assert.Equal("Tutorial_UI", Panels().Last());
            // With the flag saved, the same tap opens the weapon choice instead.
            Boot(GameModel.Infinite, p => p.SetData(DataType.FirstClickStartBtn, 1));
            TestGame.Do("tap Play Button_notfirst", "wait 0.5");
            Assert.Contains("Choose_UI", Panels());
            Assert.DoesNotContain("Tutorial_UI", Panels());
        }

        [Fact]
        public void TutorialWalksFiveStepsThenPlayLoadsTheGame()
        {
            Boot(GameModel.Infinite);
            TestGame.Do("tap Play Button_notfirst", "wait 0.5");
            Assert.Contains("Tutorial_Progress \"1/5\"", TestGame.Screen());
            // Three Next taps reach step 4, where Play is still hidden.
            TestGame.Do("tap Tutorial_Btn_Next", "tap Tutorial_Btn_Next", "tap Tutorial_Btn_Next");
            Assert.False(Shown("Tutorial_Btn_Play"));
            // The fourth reaches 5/5: Next hides and Play shows.
            TestGame.Do("tap Tutorial_Btn_Next");
            string screen = TestGame.Screen();
            Assert.Contains("Tutorial_Progress \"5/5\"", screen);
            Assert.Contains("Tutorial_2_Step_3", screen);
            Assert.Contains("Tutorial_2_BG_Small", screen);
            Assert.False(Shown("Tutorial_Btn_Next"));
            TestGame.Do("tap Tutorial_Btn_Play", "wait 0.1");
            Assert.Equal("SceneAgent", Engine.CurrentSceneName);
        }

        [Fact]
        public void ChooseMainAndBackupThenNextSavesThemAndLoadsTheGame()
        {
            Boot(GameModel.Infinite, p => p.SetData(DataType.FirstClickStartBtn, 1));
            // The first tapped weapon fills the main slot, the second the backup.
            TestGame.Do("tap Play Button_notfirst", "wait 0.5", "tap Shotgun", "tap Pistol");
            string screen = TestGame.Screen();
            Assert.Contains("Choose_Btn_Main_ON_WPName \"Shotgun\"", screen);
            Assert.Contains("Choose_Btn_Backup_ON_WPName \"Pistol\"", screen);
            TestGame.Do("tap Choose_Next_Btn", "wait 0.1");
            // Saved indices: 2 for the Shotgun main and 0 for the Pistol backup, and the start
            // weapons keep that order.
            Assert.Equal(2, Data.GetData(DataType.SelectWeap1));
            Assert.Equal(0, Data.GetData(DataType.SelectWeap2));
            Assert.Equal(new List<int> { 2, 0 }, SingletonClass<GameManager>.Instance.GetStartWeap());
            Assert.Equal("SceneAgent", Engine.CurrentSceneName);
        }

        [Fact]
        public void ChooseListsUnlockedWeaponsTogglesSlotsAndWantsTwoBeforeNext()
        {
            Boot(GameModel.Infinite, p =>
            {
                p.SetData(DataType.FirstClickStartBtn, 1);
                p.SetWeapData(new WeapData { key = "AK47", lvl = 1 });
            });
            TestGame.Do("tap Play Button_notfirst", "wait 0.5");
            string screen = TestGame.Screen();
            // Pistol, Shotgun and AK47 are unlocked, so three names show; M16 is locked and not
            // listed.
            Assert.Equal(3, screen.Split('\n').Count(l => l.Contains("WP_Name ")));
            Assert.DoesNotContain("WP_Name \"M16\"", screen);
            Assert.False(Shown("Choose_Btn_Backup_OFF"));
            // Main takes Pistol and backup AK47; a third weapon with both slots full leaves them
            // as they are.
            TestGame.Do("tap Pistol", "tap AK47", "tap Shotgun");
            Assert.Contains("Choose_Btn_Backup_ON_WPName \"AK47\"", TestGame.Screen());
            // Tapping a slotted weapon again empties its slot.
            TestGame.Do("tap Pistol");
            Assert.False(Shown("Choose_Btn_Main_ON"));
            // With one slot empty, Next only shows a tip, saves nothing and stays in the menu.
            string tip = TestGame.Do("tap Choose_Next_Btn", "show");
            Assert.Contains("Tips_Text \"Choose two weapons first\"", tip);
            Assert.False(Data.HasKey(DataType.SelectWeap1.ToString()));
            Assert.Equal("Menu", Engine.CurrentSceneName);
        }

        [Fact]
        public void ChooseFramesOpenTheShopsAndTheVideoUnlocksTheLastLockedWeapon()
        {
            Boot(GameModel.Infinite, p =>
            {
                p.SetData(DataType.FirstClickStartBtn, 1);
                // Unlocks all of these, so TangMu is the one the video unlocks.
                foreach (string w in new[] { "M16", "G_1911", "G_zuolun", "AK47" }) p.SetWeapData(new WeapData { key = w, lvl = 1 });
            });
            // Slots Pistol and Shotgun, then watches the video.
            TestGame.Do("tap Play Button_notfirst", "wait 0.5", "tap Pistol", "tap Shotgun", "tap Pay_AD_Btn", "wait 1.5");
            Assert.Equal(1, Data.GetWeapData(DataType.TangMu).lvl);
            // The slotted weapons keep the equipped look in the refreshed grid.
            Assert.Equal(2, TestGame.Screen().Split('\n').Count(l => l.Trim() == "WP_Equipped"));
            // The center panel stays up after the video; tapping the background closes it and
            // hides its video button.
            Assert.True(Shown("Center_Obj"));
            TestGame.Do("tap Image_BG_Btn");
            Assert.False(Shown("Center_Obj"));
            Assert.False(Shown("Pay_AD_Btn"));
            // The three frames open the gold shop, the silver shop and the lottery.
            TestGame.Do("tap Choose_Btn_Gold_Frame", "tap Choose_Btn_Silver_Frame", "tap Choose_Btn_GetParts", "wait 0.5");
            List<string> panels = Panels();
            foreach (string ui in new[] { "Pay_UI", "Silver_UI", "Lottery_UI" }) Assert.Contains(ui, panels);
        }
    }
}
