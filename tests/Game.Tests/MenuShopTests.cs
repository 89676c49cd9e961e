/*
 * Drives the menu's shop screens through TestGame's host commands and checks each result twice: in
 * the saved PlayerData, and in the text dump that Screen returns, made of object names and quoted
 * labels. Every test boots a fresh save, putting its balances in Start's callback so the game
 * reads them at boot, then taps and waits, then asserts. In these saves GoldBest is the gold
 * balance and Gold is the silver one, as the label assertions show. Free-draw timing is read from
 * the shared server clock through Now.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The menu's shops from the tab bar: lottery and parts, silver, gold, options, tools.</summary>
    public class MenuShopTests
    {
        /// <summary>
        /// Read through the singleton on each use, so the assertions see the PlayerData of the
        /// latest boot.
        /// </summary>
        static PlayerData Data { get { return SingletonClass<PlayerData>.Instance; } }

        /// <summary>
        /// Whole seconds: the tests add 4 * 3600 for four hours and read the countdown labels
        /// against it.
        /// </summary>
        static long Now { get { return Singleton<GameServerTime>.Instance.CurTime; } }

        /// <summary>All weapon parts held.</summary>
        static int Parts()
        {
            // Casts 0 to 7 to DataType and sums fragmentCount over those eight entries, so parts
            // of any weapon whose DataType value lies outside that range are not counted.
            return Enumerable.Range(0, 8).Sum(i => Data.GetWeapData((DataType)i).fragmentCount);
        }

        [Fact]
        public void A200GoldDrawRevealsFourCardsThenTheirSumAndDrawsAgain()
        {
            TestGame.Start(save => save.SetData(DataType.GoldBest, 500));
            // The 200-gold draw: 500 - 200 leaves the 300 asserted next.
            TestGame.Do("tap TableBar_Btn_Lottery", "wait 1", "tap Lottery_Btn_20", "wait 0.5");
            Assert.Equal(300, Data.GetData(DataType.GoldBest));
            int parts = Parts();
            // Start seeds UnityEngine.Random, but the check still takes a range: four cards bring
            // 20 to 24 parts in all.
            Assert.InRange(parts, 20, 24);
            Assert.Contains("GetParts_Show", TestGame.Screen());
            // One tap per card; after the fourth, the card view gives way to the summary.
            TestGame.Do("tap Button_ShowNext", "tap Button_ShowNext", "tap Button_ShowNext", "tap Button_ShowNext");
            string summary = TestGame.Screen();
            Assert.DoesNotContain("GetParts_Show", summary);
            // Sums the per-card lines of the summary: a line ending Num "x 6" splits at 'x' into `
            // 6"`, which trims to 6. The total must equal the parts the save gained.
            Assert.Equal(parts, summary.Split('\n').Where(l => l.Contains("Num \"x ")).Sum(l => int.Parse(l.Split('x')[1].Trim(' ', '"', '\r'))));
            // The Again button is priced at the draw just made.
            Assert.Contains("Lottery_Btn_100_Num \"200\"", summary);
            // Again repeats the same draw: 300 - 200 = 100 gold, and another 20 to 24 parts. The
            // wait lets its cards play out.
            TestGame.Do("tap GetParts_Btn_Again", "wait 9");
            Assert.Equal(100, Data.GetData(DataType.GoldBest));
            Assert.InRange(Parts() - parts, 20, 24);
            TestGame.Do("tap GetParts_Btn_Back", "wait 0.5");
            // Back on the lottery screen, its balance label already shows the 100 that is left.
            Assert.Contains("Lottery_Gold_Num \"100\"", TestGame.Screen());
        }

        [Fact]
        public void An800GoldDrawGivesTwentyCardsAndTooLittleGoldOpensTheGoldShop()
        {
            // 900 - 800 = 100, and the twenty cards bring 100 to 120 parts.
            TestGame.Start(save => save.SetData(DataType.GoldBest, 900));
            TestGame.Do("tap TableBar_Btn_Lottery", "wait 1", "tap Lottery_Btn_100", "wait 0.5");
            Assert.Equal(100, Data.GetData(DataType.GoldBest));
            Assert.InRange(Parts(), 100, 120);
            // Once the cards have played out, Again needs 800 gold and only 100 is held, so the
            // gold shop opens and nothing is spent.
            TestGame.Do("wait 41", "tap GetParts_Btn_Again", "wait 0.5");
            Assert.Equal(100, Data.GetData(DataType.GoldBest));
            Assert.Contains("Pay_UI", TestGame.Screen());
            // The 200-gold draw with 100 held also falls through to the gold shop, which takes
            // Lottery_UI's place instead of opening over it.
            TestGame.Do("tap Pay_Btn_Back", "tap GetParts_Btn_Back", "tap Lottery_Btn_20", "wait 0.5");
            Assert.Contains("Pay_UI", TestGame.Screen());
            Assert.DoesNotContain("Lottery_UI", TestGame.Screen());
            // Leaving the gold shop brings the lottery back, with the balance untouched.
            TestGame.Do("tap Pay_Btn_Back", "wait 0.5");
            Assert.Contains("Lottery_UI", TestGame.Screen());
            Assert.Equal(100, Data.GetData(DataType.GoldBest));
        }

        [Fact]
        public void TheFirstFreeDrawPlaysAnAdGivesTwoCardsOneOfM16PartsAndStartsTheFourHours()
        {
            // A fresh save has no LastLotteryTime, so the free draw is open.
            TestGame.Start();
            TestGame.Do("tap TableBar_Btn_Lottery", "wait 1");
            Assert.Contains("Free draw ready", TestGame.Screen());
            TestGame.Do("tap Lottery_Btn_Free", "wait 0.5");
            // The parts come only once the ad has run, not on the tap.
            Assert.Equal(0, Parts());
            TestGame.Do("wait 1");
            // Two cards give 4 to 6 parts, at least 2 of them M16 parts.
            Assert.InRange(Parts(), 4, 6);
            Assert.True(Data.GetWeapData(DataType.M16).fragmentCount >= 2);
            // The four-hour timer starts from the server time of the draw; the 2 s slack covers
            // the waits between the tap and the check.
            Assert.InRange(Data.GetDataLong(DataType.LastLotteryTime), Now - 2, Now);
            Assert.True(Data.HasKey(DataType.FirstFreeBox.ToString()));
            // A second tap while the timer runs only shows the countdown: 4 * 3600 s, less the few
            // seconds passed, reads 03:59:5x, and the parts stay as they were.
            TestGame.Do("wait 4", "tap GetParts_Btn_Back", "wait 0.5", "tap Lottery_Btn_Free", "wait 2");
            Assert.Contains("Free in 03:59:5", TestGame.Screen());
            Assert.InRange(Parts(), 4, 6);
        }

        [Fact]
        public void TheFreeDrawOpensWhenFourHoursHavePassedOnTheServerClock()
        {
            TestGame.Start();
            long open = Now + 400;
            // Dates the last draw so that the four hours end exactly at open, 400 s ahead.
            Data.SetData(DataType.LastLotteryTime, open - 4 * 3600);
            TestGame.Do("tap TableBar_Btn_Lottery", "wait 1");
            // One second after the 400 s start, 399 s remain, which reads 00:06:39.
            Assert.Contains("Free in 00:06:3", TestGame.Screen());
            // A tap before the hours end plays no video; the 390 s wait then brings open within
            // about 9 s.
            Assert.DoesNotContain("rewarded video", TestGame.Do("tap Lottery_Btn_Free", "wait 390"));
            // The server clock runs with the device's real-time clock. A second has just begun with 4 to go; a frame
            // stalls 3.4 s: 3 are added and 0.4 kept, so 0.8 s later the fourth is there.
            while (Now < open - 4)
            {
                // Steps of about one frame, so the loop ends right after the second changes to
                // open - 4.
                TestGame.Do("wait 0.017");
            }
            Engine.Step(3.4);
            TestGame.Do("wait 0.8");
            // Four seconds counted after open - 4 reach open, so the label flips.
            Assert.Contains("Free draw ready", TestGame.Screen());
        }

        [Fact]
        public void SilverExchangeTradesGoldForTheChosenTier()
        {
            TestGame.Start(save => save.SetData(DataType.GoldBest, 120));
            // From the first tier, one step up buys the second tier: 50 gold for 6000 silver, so
            // 120 falls to 70.
            TestGame.Do("tap TableBar_Btn_Silver", "wait 1", "tap Silver_C_Gold_Plus", "tap Silver_C_Silver_C_Btn");
            Assert.Equal(70, Data.GetData(DataType.GoldBest));
            Assert.Equal(6000, Data.GetData(DataType.Gold));
            // The exchange screen's own silver label follows the save at once.
            Assert.Contains("Silver_Gold_Num_S \"6000\"", TestGame.Screen());
        }

        [Fact]
        public void TiersStopAtBothEndsAndTooLittleGoldOpensTheGoldShop()
        {
            TestGame.Start(save => save.SetData(DataType.GoldBest, 60));
            // Minus at the first tier stays there, at 1000 silver.
            TestGame.Do("tap TableBar_Btn_Silver", "wait 1", "tap Silver_C_Gold_Minus");
            Assert.Contains("Silver_C_Silver_Text \"1000\"", TestGame.Screen());
            // Three steps up reach the last tier, 100 gold for 15000 silver, and Plus turns off.
            TestGame.Do("tap Silver_C_Gold_Plus", "tap Silver_C_Gold_Plus", "tap Silver_C_Gold_Plus");
            string screen = TestGame.Screen();
            Assert.Contains("Silver_C_Gold_Text \"100\"", screen);
            Assert.Contains("Silver_C_Silver_Text \"15000\"", screen);
            Assert.Contains("Silver_C_Gold_Plus_OFF", screen);
            // 60 gold is short of 100, so the gold shop opens and both balances stay unchanged.
            TestGame.Do("tap Silver_C_Silver_C_Btn", "wait 0.5");
            Assert.Contains("Pay_UI", TestGame.Screen());
            Assert.Equal(60, Data.GetData(DataType.GoldBest));
            Assert.Equal(0, Data.GetData(DataType.Gold));
            // Reopened at the first tier, the arrows match it.
            TestGame.Do("tap TableBar_Btn_Silver", "wait 0.5");
            screen = TestGame.Screen();
            Assert.Contains("Silver_C_Silver_Text \"1000\"", screen);
            Assert.Contains("Silver_C_Gold_Minus_OFF", screen);
            Assert.DoesNotContain("Silver_C_Gold_Plus_OFF", screen);
        }

        [Fact]
        public void InGameExchangeWithTooLittleGoldOpensTheInGameGoldShop()
        {
            TestGame.Start();
            // Opened straight through UIManager, with the fresh save's balances.
            Singleton<UIManager>.Instance.OpenUI("Silver_Inside_UI");
            TestGame.Do("wait 0.5", "tap Silver_C_Gold_Plus", "tap Silver_C_Gold_Plus", "tap Silver_C_Gold_Plus");
            // Reopening returns it to the first tier, so Minus is off again.
            Singleton<UIManager>.Instance.OpenUI("Silver_Inside_UI");
            Assert.Contains("Silver_C_Gold_Minus_OFF", TestGame.Screen());
            // Too little gold here opens Pay_Inside_UI, not the menu's Pay_UI.
            TestGame.Do("tap Silver_C_Silver_C_Btn", "wait 0.5");
            Assert.Contains("Pay_Inside_UI", TestGame.Screen());
            Assert.DoesNotContain("Pay_UI", TestGame.Screen());
        }

        [Fact]
        public void TheGoldShopsVideoPaysFourHundredSilver()
        {
            TestGame.Start();
            // The wait covers the video; its reward is 400 silver, shown at once on the tab bar
            // label.
            TestGame.Do("tap TableBar_Btn_Gold", "wait 1", "tap Pay_AD_Btn", "wait 1.5");
            Assert.Equal(400, Data.GetData(DataType.Gold));
            Assert.Contains("Silver_Num \"400\"", TestGame.Screen());
        }

        [Fact]
        public void OptionsSwitchLanguageMusicSoundAndPushAndBackClosesThem()
        {
            TestGame.Start();
            try
            {
                // Each tap toggles the fresh save's setting: English to Chinese, and music, sound
                // and push from on to off.
                TestGame.Do("tap TableBar_Btn_Option", "wait 1", "tap Language_Select", "tap Music_Vol_Setting", "tap Sound_Vol_Setting", "tap Push_Setting");
                string screen = TestGame.Screen();
                Assert.Contains("Option_Back_Button \"返回\"", screen);
                Assert.Contains("Option_Language_Select_Text \"中文\"", screen);
                Assert.Contains("Music_OFF", screen);
                Assert.Contains("Sound_OFF", screen);
                Assert.Contains("Push_OFF", screen);
                Assert.Equal((int)LanguageType.chinese, Data.GetData(DataType.Language));
                // Two more language taps move on again, and the name button's label follows.
                Assert.Contains("Change_Name \"名前を変更\" [button]", TestGame.Do("tap Language_Select", "tap Language_Select", "show"));
                // Each read defaults to 1, so a sum of 0 means all three were saved as 0 rather
                // than left missing.
                Assert.Equal(0, Data.GetData(DataType.Music, 1) + Data.GetData(DataType.Sound, 1) + Data.GetData(DataType.PushOn, 1));
                TestGame.Do("tap Option_Back_Button", "wait 0.5");
                Assert.DoesNotContain("Option_UI", TestGame.Screen());
            }
            finally
            {
                // GameManager and the sound manager outlive the test, so language and volume are
                // put back even when an assertion fails, or the tests after it would start
                // changed.
                SingletonClass<GameManager>.Instance.curLanguageType = LanguageType.english;
                Singleton<SoundManager>.Instance.SetVolume_Sound(1);
            }
        }

        [Fact]
        public void ANameIsRefusedWhenEmptyTooLongOrOddAndAGoodOneIsSaved()
        {
            TestGame.Start();
            TestGame.Do("tap TableBar_Btn_Option", "wait 1", "tap Change_Name", "wait 0.5");
            // The box opens holding the current name.
            Assert.Contains("input=\"Michael\"", TestGame.Screen());
            // An empty name is refused with the character message.
            Assert.Contains("Please remove the unlawful characters", TestGame.Do("type InputField", "tap Button_OK_op", "show"));
            // Eleven characters are refused; the ten-character name below is saved.
            Assert.Contains("less than 10", TestGame.Do("type InputField Alexander12", "tap Button_OK_op", "show"));
            // After 2.5 s, a name with # is refused by the character check.
            Assert.Contains("Please remove the unlawful characters", TestGame.Do("wait 2.5", "type InputField Bob#", "tap Button_OK_op", "show"));
            // None of the refused names reached the save.
            Assert.False(Data.HasKey(DataType.MyName.ToString()));
            // Ten characters pass: the name is saved and the box closes.
            TestGame.Do("type InputField Alexander1", "tap Button_OK_op", "wait 0.5");
            Assert.Equal("Alexander1", Data.GetData(DataType.MyName.ToString(), ""));
            Assert.DoesNotContain("ChangeName_UI", TestGame.Screen());
        }

        [Fact]
        public void ToolsAddTheTypedNumberToPartsGoldOrSilver()
        {
            TestGame.Start();
            // The typed 25 is added once for each tapped entry, and each entry starts from 0 on
            // the fresh save.
            TestGame.Do("tap TableBar_Btn_Play", "wait 1", "tap Button_AddTools", "wait 0.5", "type InputField 25", "tap AK47", "tap GoldBest", "tap Gold");
            Assert.Equal(25, Data.GetWeapData(DataType.AK47).fragmentCount);
            Assert.Equal(25, Data.GetData(DataType.GoldBest));
            Assert.Equal(25, Data.GetData(DataType.Gold));
            Assert.Contains("Tips_Text \"+ 25\"", TestGame.Screen());
        }
    }
}
