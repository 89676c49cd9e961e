/*
 * Drives ads, billing, server time and analytics, and checks the rewards they pay and the log they
 * leave. ServiceLog.Recorded holds each service call as a text line, in order. Billing answers
 * unpaid unless BuyTheGiftPaid switches it to paid for a single purchase.
 */
using System.Linq;
using System;
using System.Diagnostics;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The outside services through their stand-ins: ads (S1), billing (S2), server time (S3), analytics (S4).</summary>
    public class ServiceTests
    {
        static PlayerData Data { get { return SingletonClass<PlayerData>.Instance; } }

        [Fact]
        public void ARewardedVideoPaysItsCallersRewardOnceItCompletes()
        {
            TestGame.Start();
            Singleton<UIManager>.Instance.OpenUI("Pay_Inside_UI");
            // The video starts after the tap, and its reward waits for completion.
            string started = TestGame.Do("wait 0.5", "tap Pay_AD_Btn", "wait 0.5");
            Assert.Contains("rewarded video started", started);
            Assert.Equal(0, Data.GetData(DataType.Gold));
            // A few seconds later it completes and pays the shop's 400 silver.
            Assert.Contains("rewarded video completed", TestGame.Do("wait 1", "wait 3"));
            Assert.Equal(400, Data.GetData(DataType.Gold));
        }

        [Fact]
        public void BuyAnswersUnpaidAndGrantsNothing()
        {
            TestGame.Start();
            Singleton<UIManager>.Instance.OpenUI("1stCharge_UI");
            // An unpaid answer shows PayBackError, and the screen stays open.
            Assert.Contains("PayBackError", TestGame.Do("wait 0.5", "tap 1stCharge_Buy_Btn", "wait 0.5"));
            Assert.False(Data.IsUnLockWeap(DataType.AK47));
            Assert.False(Data.HasKey(DataType.Gift.ToString()));
            Assert.Contains("1stCharge_UI", TestGame.Screen());
        }

        /// <summary>Buys the first-charge gift on its screen with billing answering paid (this test's own call).</summary>
        static void BuyTheGiftPaid()
        {
            Singleton<UIManager>.Instance.OpenUI("1stCharge_UI");
            // Reset in finally, so a failed tap can't leave paid answers in place for the tests
            // after it.
            NativeCaller.AnswerPaidForTest(true);
            try
            {
                TestGame.Do("wait 0.5", "tap 1stCharge_Buy_Btn", "wait 0.5");
            }
            finally
            {
                NativeCaller.AnswerPaidForTest(false);
            }
        }

        [Fact]
        public void APaidAnswerGrantsTheFirstChargeGiftTheAK47()
        {
            TestGame.Start();
            BuyTheGiftPaid();
            // A paid answer unlocks AK47 at level 1, saves Gift as 1 and closes the screen.
            Assert.Equal(1, Data.GetWeapData(DataType.AK47).lvl);
            Assert.Equal(1, Data.GetData(DataType.Gift));
            Assert.DoesNotContain("1stCharge_UI", TestGame.Screen());
        }

        [Fact]
        public void APaidGiftWhenTheAK47IsOwnedGivesGoldAndParts()
        {
            TestGame.Start(save => save.SetWeapData(new WeapData { key = DataType.AK47.ToString(), lvl = 1 }));
            BuyTheGiftPaid();
            // With AK47 already owned, the gift pays 300 gold and 30 AK47 parts instead, and the
            // level stays 1.
            Assert.Equal(300, Data.GetData(DataType.GoldBest));
            Assert.Equal(30, Data.GetWeapData(DataType.AK47).fragmentCount);
            Assert.Equal(1, Data.GetWeapData(DataType.AK47).lvl);
        }

        [Fact]
        public void TheServerTimeArrivesFromTheTimeServerAndAdvances()
        {
            TestGame.Start();
            long start = Singleton<GameServerTime>.Instance.CurTime;
            // Set once from the server's answer (the wall clock when it was asked), then run with the device clock.
            long asked = start - (long)Time.realtimeSinceStartup;
            // Subtracting the seconds since start gives the moment the time was asked. That moment
            // lies between the process start, less 5 s slack, and now.
            Assert.InRange(asked, Seconds(Process.GetCurrentProcess().StartTime) - 5, Seconds(DateTime.Now));
            int refreshes = 0;
            Action<GameEvent> count = e => refreshes++;
            // Counts refresh events over 10 s: one a second, so 9 to 11, in step with the clock's
            // advance.
            SingletonClass<EventMgr>.Instance.OnRegister("RefreshSeverTime", count);
            TestGame.Do("wait 10");
            // Unregistered so the counter doesn't outlive the test in the shared EventMgr.
            SingletonClass<EventMgr>.Instance.OnUnRegister("RefreshSeverTime", count);
            Assert.InRange(Singleton<GameServerTime>.Instance.CurTime - start, 9, 11);
            Assert.InRange(refreshes, 9, 11);
        }

        static long Seconds(DateTime t)
        {
            // Whole seconds of DateTime ticks, the scale CurTime is checked against above.
            return t.Ticks / TimeSpan.TicksPerSecond;
        }

        [Fact]
        public void AnalyticsEventsAndTheInterstitialAreRecorded()
        {
            TestGame.Start();
            // One interstitial is ready at start, and showing it uses it up.
            Assert.True(SingletonClass<ADManager>.Instance.IsReadyInterstitial());
            SingletonClass<ADManager>.Instance.ShowInterstitial();
            Assert.False(SingletonClass<ADManager>.Instance.IsReadyInterstitial());
            TestGame.Do("tap TableBar_Btn_Option", "wait 0.5");
            // The show, then the options tap and its screen, are the last three entries, in that
            // order.
            Assert.Equal(new[] { "AdMob interstitial shown", "Umeng event Tap_Option", "Umeng event Show_Option" }, ServiceLog.Recorded.GetRange(ServiceLog.Recorded.Count - 3, 3));
            // An error log reaches analytics as an error event carrying its text.
            UnityEngine.Debug.LogError("boom");
            Assert.StartsWith("Umeng event Error = condition = Error: boom", ServiceLog.Recorded.Last());
        }
    }
}
