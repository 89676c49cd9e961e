using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>Scene 1, the fight: shooting, reloading, weapons, enemies, crates, obstacles and challenges.</summary>
    public class FightTests : IDisposable
    {
        public FightTests()
        {
            Dispose();
        }

        public void Dispose()
        {
            TestGame.ResetRun();
        }

        static GameManager Gm { get { return SingletonClass<GameManager>.Instance; } }
        static PlayerControl Player { get { return PlayerControl.Instance; } }

        /// <summary>Enters a level already cleared once (so no start dialogue) with these start weapons.</summary>
        static void EnterLevel(int lvl, params DataType[] weaps)
        {
            TestGame.Start(save => save.SaveChapterLVL(lvl));
            Gm.StartLVL(lvl / 5, lvl);
            Enter(GameModel.Lvl, weaps);
        }

        /// <summary>Enters an endless run with the Pistol and the Shotgun; enemy waves off when asked.</summary>
        static void EnterEndless(bool enemies)
        {
            TestGame.Start();
            Enter(GameModel.Infinite, DataType.Pistol, DataType.Shotgun);
            Player.isProduceEnemy = enemies;
        }

        static void Enter(GameModel mode, params DataType[] weaps)
        {
            TestGame.EnterRun(mode, weaps);
            TestGame.Do("wait 0.6");
        }

        /// <summary>Runs frame by frame until done (false after the time).</summary>
        static bool Until(Func<bool> done, float seconds)
        {
            for (int i = 0; i < seconds * 60 && !done(); i++)
            {
                TestGame.Do("wait 0.017");
            }
            return done();
        }

        /// <summary>Plays as a player would: a tap whenever the held weapon can hurt an enemy, until done.</summary>
        static bool FightUntil(Func<bool> done, float seconds)
        {
            return Until(() =>
            {
                if (done())
                {
                    return true;
                }
                if (Gm.gameState == GameState.Start && Player.IsCanHurtEnemy())
                {
                    Tap();
                }
                return done();
            }, seconds);
        }

        static void Tap()
        {
            TestGame.Do("touch 900 360", "release");
        }

        static int Mag(DataType t) { return Gm.GetWeapWalletBulletNum(t); }

        static int Carried(DataType t) { return Gm.GetWeapNum(t); }

        static List<EnemyBase> Enemies()
        {
            return UnityEngine.Object.FindObjectsOfType<EnemyBase>().Where(e => e.gameObject.activeInHierarchy).ToList();
        }

        static string ArmsState(PersonType pt)
        {
            var ar = Player.person[(int)pt].ar;
            return new[] { "Run", "Aim", "Fire", "Change001", "Change002", "Change003", "Change01_001", "Change01_002", "Start", "Start01", "Jump" }
                .FirstOrDefault(s => ar.GetCurrentAnimatorStateInfo(0).IsName(s));
        }

        static float Z { get { return Player.transform.position.z; } }

        /// <summary>A map's Enemy1 trigger at pos, entered by the player where its 4 x 4 box sits (center, from pos).</summary>
        static MapObject PlaceEnemy1Trigger(Vector3 pos, Vector3 center)
        {
            var trigger = new GameObject("Trigger");
            trigger.transform.position = pos;
            var box = trigger.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.center = center;
            box.size = new Vector3(4, 4, 1);
            var mo = trigger.AddComponent<MapObject>();
            mo.objName = ObjName.Enemy1;
            return mo;
        }

        [Fact]
        public void ATapShootsTheAimedEnemyWithThePistolsAttackAndTheRoundLeavesTheMagazine()
        {
            EnterLevel(0, DataType.Pistol, DataType.Shotgun);
            Assert.True(Until(() => Enemies().Count == 1, 3));
            var enemy = Enemies()[0];
            Assert.True(Until(() => enemy.aimAR.gameObject.activeSelf, 1));
            Assert.True(enemy.aimAR.GetCurrentAnimatorStateInfo(0).IsName("Aim_Mark"));

            Tap();
            Assert.True(enemy.IsDied);
            Assert.Equal(0f, enemy.mHp);
            Assert.False(enemy.aimAR.gameObject.activeSelf);
            Assert.NotNull(enemy.hurtPoint.Find("Blood_Myst_Cone"));
            Assert.Equal(11, Mag(DataType.Pistol));
            Assert.Equal(1, Gm.killEnemyNum);
            Assert.Contains("weapNum1 \"11\"", TestGame.Screen());
        }

        [Fact]
        public void TapsInsideThePistolsFireIntervalAreIgnored()
        {
            EnterEndless(false);
            Tap();
            Tap();
            Assert.Equal(11, Mag(DataType.Pistol));
            TestGame.Do("wait 0.3");
            Tap();
            Assert.Equal(10, Mag(DataType.Pistol));
        }

        [Fact]
        public void AHitTakesTheWeaponLevelsAttackFromTheEnemysHp()
        {
            // Level 1-4: the Enemy3 at 170 (hp 150) stands on the player's line; the pistol takes 50 a shot.
            EnterLevel(3, DataType.Pistol, DataType.Shotgun);
            Assert.True(FightUntil(() => Enemies().Any(e => e.name == "Enemy3" && !e.IsDied && e.transform.position.z > 160), 20));
            var enemy = Enemies().Single(e => e.name == "Enemy3" && e.transform.position.z > 160);
            Assert.Equal(150f, enemy.mHp);
            int kills = Gm.killEnemyNum;
            Assert.True(Until(() => Player.IsCanHurtEnemy(), 1));
            Tap();
            Assert.Equal(100f, enemy.mHp);
            Assert.True(enemy.ar.GetCurrentAnimatorStateInfo(0).IsName("Hit01"));
            TestGame.Do("wait 0.3");
            Tap();
            Assert.Equal(50f, enemy.mHp);
            TestGame.Do("wait 0.3");
            Tap();
            Assert.True(enemy.IsDied);
            Assert.Equal(kills + 1, Gm.killEnemyNum);
        }

        [Fact]
        public void TheShotgunsConeHitsEnemiesBesideTheLineThatThePistolMisses()
        {
            // Level 1-3: Enemy2 (hp 100) walks 2 left of the line, Enemy3 (hp 150) 2 right.
            EnterLevel(2, DataType.Pistol, DataType.Shotgun);
            TestGame.Do("tap Button_switch");
            Assert.Equal(PersonType.Shotgun, Player.personType);
            Assert.True(FightUntil(() => Enemies().Any(e => e.name == "Enemy2"), 8));
            var enemy2 = Enemies().Single(e => e.name == "Enemy2");
            Assert.True(FightUntil(() => enemy2.IsDied || !enemy2.gameObject.activeSelf, 4));
            Assert.True(enemy2.IsDied);
            Assert.True(FightUntil(() => Enemies().Any(e => e.name == "Enemy3" && e.mHp < 150), 6));
            var enemy3 = Enemies().Single(e => e.name == "Enemy3");
            Assert.Equal(50f, enemy3.mHp);
            Assert.True(FightUntil(() => enemy3.IsDied, 2));
            Assert.Equal(2, Mag(DataType.Shotgun));
        }

        [Fact]
        public void TheHudButtonAndAnEmptyMagazineReloadFromTheCarriedRoundsThroughTheArmsReloadStates()
        {
            // The pistol's 60 start rounds: a full magazine of 12, the rest carried.
            EnterLevel(0, DataType.Pistol);
            Assert.Equal(12, Mag(DataType.Pistol));
            Assert.Equal(48, Carried(DataType.Pistol));
            Assert.Contains("weapNum1_Left \"/48\"", TestGame.Screen());
            Assert.DoesNotContain("Button_Reload", TestGame.Screen());
            Tap();

            TestGame.Do("tap Button_Reload");
            Assert.Equal("Change01_001", ArmsState(PersonType.Pistol));
            Assert.True(Until(() => Mag(DataType.Pistol) == 12, 1.2f));
            Assert.Equal(47, Carried(DataType.Pistol));
            Assert.Contains("weapNum1 \"12\"", TestGame.Screen());
            Assert.DoesNotContain("Button_Reload", TestGame.Screen());

            for (int i = 0; i < 12; i++)
            {
                TestGame.Do("wait 0.3");
                Tap();
            }
            Assert.Equal(0, Mag(DataType.Pistol));
            Assert.StartsWith("Change00", ArmsState(PersonType.Pistol));
            Tap();
            Assert.Equal(0, Mag(DataType.Pistol));
            Assert.True(Until(() => Mag(DataType.Pistol) == 12, 1.5f));
            Assert.Equal(35, Carried(DataType.Pistol));
            Assert.Contains("weapNum1_Left \"/35\"", TestGame.Screen());
        }

        [Fact]
        public void APartShotgunReloadLoadsShellByShellAsManyAsAreCarried()
        {
            EnterEndless(false);
            TestGame.Do("tap Button_switch");
            for (int i = 0; i < 3; i++)
            {
                TestGame.Do("wait 0.8");
                Tap();
            }
            Assert.Equal(3, Mag(DataType.Shotgun));
            // Two shells are left carried; three would fit: Change01_001, then a shell at each Change002 event.
            Gm.ChangeWeapNum(DataType.Shotgun, 2 - Carried(DataType.Shotgun));
            TestGame.Do("wait 0.1", "tap Button_Reload", "wait 0.7");
            Assert.Equal(4, Mag(DataType.Shotgun));
            TestGame.Do("wait 1.5");
            Assert.Equal(5, Mag(DataType.Shotgun));
            Assert.Equal(0, Carried(DataType.Shotgun));
        }

        [Fact]
        public void TheSwitchButtonSwapsWeaponsOnceEveryHalfSecondAndAnEmptyWeaponSwitchesByItself()
        {
            EnterEndless(false);
            TestGame.Do("tap Button_switch");
            Assert.Equal(PersonType.Shotgun, Player.personType);
            Assert.Contains("WeapNum2_BG_ON", TestGame.Screen());
            TestGame.Do("tap Button_switch");
            Assert.Equal(PersonType.Shotgun, Player.personType);
            TestGame.Do("wait 0.5", "tap Button_switch");
            Assert.Equal(PersonType.Pistol, Player.personType);
            Assert.True(Player.person[(int)PersonType.Pistol].obj.activeSelf);
            Assert.False(Player.person[(int)PersonType.Shotgun].obj.activeSelf);

            // With no rounds carried, the emptied pistol gives way to the shotgun.
            Gm.ChangeWeapNum(DataType.Pistol, -Carried(DataType.Pistol));
            for (int i = 0; i < 12; i++)
            {
                TestGame.Do("wait 0.3");
                Tap();
            }
            Assert.Equal(0, Mag(DataType.Pistol));
            Assert.Equal(PersonType.Shotgun, Player.personType);
            string hud = TestGame.Screen();
            Assert.Contains("WeapNum1_BG_Empty", hud);
            Assert.DoesNotContain("Button_switch", hud);
        }

        [Fact]
        public void ASlotButtonTakesThatWeaponAndTheHudHighlightsIt()
        {
            EnterEndless(false);
            TestGame.Do("tap weapItem2_Btn");
            Assert.Equal(PersonType.Shotgun, Player.personType);
            string hud = TestGame.Screen();
            Assert.Contains("WeapNum2_BG_ON", hud);
            Assert.Contains("WeapNum1_BG_OFF", hud);
            Assert.DoesNotContain("WeapNum1_BG_ON", hud);
        }

        [Fact]
        public void MapTriggersBringEachKindWithItsHpTheyComeAtThePlayerAndArePooledOncePassed()
        {
            // Level 1-5's triggers: Enemy1 50-70, Enemy5 90, Enemy3 120, Enemy4 170, Enemy2 210 (35 past each trigger),
            // Enemy1s between them, the machine-gun crate at 140.
            EnterLevel(4, DataType.Pistol, DataType.Shotgun);
            // Per appearance (a pooled enemy comes back further on): hp and distance ahead when it appears, where it
            // appeared, where it was last seen, x off the player's line, whether it died.
            var now = new Dictionary<EnemyBase, float[]>();
            var seen = new List<KeyValuePair<string, float[]>>();
            Assert.True(FightUntil(() =>
            {
                foreach (var e in Enemies())
                {
                    float[] r;
                    if (!now.TryGetValue(e, out r) || e.transform.position.z > r[3] + 5)
                    {
                        r = now[e] = new[] { e.mHp, e.transform.position.z - Z, e.transform.position.z, 0, e.transform.position.x - Player.transform.position.x, 0 };
                        seen.Add(new KeyValuePair<string, float[]>(e.name, r));
                    }
                    r[3] = e.transform.position.z;
                    r[5] = e.IsDied ? 1 : 0;
                }
                return Z > 212;
            }, 30));
            var info = new Dictionary<string, float> { { "Enemy1", 50 }, { "Enemy2", 100 }, { "Enemy3", 150 }, { "Enemy4", 200 }, { "Enemy5", 50 } };
            Assert.Equal(info.Keys, seen.Select(kv => kv.Key).Distinct().OrderBy(n => n));
            Assert.True(seen.Count > now.Count, "no enemy came back from the pool");
            foreach (var kv in seen)
            {
                Assert.Equal(info[kv.Key], kv.Value[0]);
                Assert.InRange(kv.Value[1], 35, 37);
            }
            // Those on the line were shot as they came; the others walked at the player.
            var line = seen.Where(kv => Mathf.Abs(kv.Value[4]) < 0.5f).ToList();
            Assert.All(line, kv => Assert.Equal(1, kv.Value[5]));
            Assert.Equal(line.Count, Gm.killEnemyNum);
            Assert.All(seen.Except(line).Where(kv => kv.Value[2] < 200), kv => Assert.True(kv.Value[3] < kv.Value[2] - 2, kv.Key));
            // Each passed enemy went into the pool once: two draws give two objects.
            Assert.NotSame(Gm.LoadObj("Prefabs/Enemy/", "Enemy4"), Gm.LoadObj("Prefabs/Enemy/", "Enemy4"));
        }

        [Fact]
        public void WavesComeAheadWithTheirMapGroupsHpTimesAndWalkAtTheirSpeed()
        {
            // Level 2-1 (streamed): waves from MapEnemy row 1 (Enemy1-3), hp times its map group's 1.2.
            EnterLevel(5, DataType.Pistol, DataType.Shotgun);
            Assert.True(Until(() => Enemies().Count > 0, 4));
            TestGame.Do("wait 0.2");
            var hp = new Dictionary<string, float> { { "Enemy1", 60 }, { "Enemy2", 120 }, { "Enemy3", 180 } };
            var wave = Enemies();
            var z = wave.Select(e => e.transform.position.z).ToList();
            foreach (var e in wave)
            {
                Assert.Equal(hp[e.name], e.mHp, 3);
                Assert.InRange(e.transform.position.z - Z, 32, 45);
                Assert.InRange(Mathf.Abs(e.transform.position.x - Player.transform.position.x), 0, 3.2f);
            }
            TestGame.Do("wait 0.4");
            for (int i = 0; i < wave.Count; i++)
            {
                Assert.Equal(z[i] - 1, wave[i].transform.position.z, 1);
            }
        }

        [Fact]
        public void AnEnemyPassedOnItsPathWalksAgainWhenAWaveTakesItFromThePool()
        {
            // Level 2-1 with its waves held back: a map trigger sends an Enemy1 along a path to the side, and the
            // player passes it while it walks there.
            EnterLevel(5, DataType.Pistol, DataType.Shotgun);
            Player.isProduceEnemy = false;
            var mo = PlaceEnemy1Trigger(new Vector3(Player.transform.position.x + 6, 0, Z + 15), new Vector3(-6, 1, -13));
            mo.isRun_H = true;
            var point = new GameObject("Point");
            point.transform.SetParent(mo.transform);
            point.transform.position = mo.transform.position + Vector3.right * 30;
            Assert.True(Until(() => Enemies().Count == 1, 2));
            var enemy = Enemies()[0];
            Assert.True(Until(() => !enemy.gameObject.activeSelf, 5));

            // The waves' first Enemy1 is that one, from the pool: it walks at the player.
            Player.isProduceEnemy = true;
            Assert.True(Until(() => enemy.gameObject.activeSelf, 20));
            float z = enemy.transform.position.z;
            TestGame.Do("wait 0.4");
            Assert.True(enemy.transform.position.z < z - 0.5f, "the enemy stands still");
        }

        [Fact]
        public void TwoKillsInsideTheComboWindowCountACombo()
        {
            // Level 1-1 brings its first Enemy1 to 50; a second trigger beside it brings one to 47, as a map places a pair.
            EnterLevel(0, DataType.Pistol, DataType.Shotgun);
            PlaceEnemy1Trigger(new Vector3(Player.transform.position.x, 0, 47), new Vector3(0, 1, -35));
            Assert.True(Until(() => Enemies().Count == 2, 2));
            Tap();
            Assert.Equal(1, Gm.killEnemyNum);
            Assert.DoesNotContain("combObj", TestGame.Screen());
            TestGame.Do("wait 0.3");
            Tap();
            Assert.Equal(2, Gm.killEnemyNum);
            Assert.Equal(1 + 2, Gm.powerNow);
            Assert.Contains("combText \"2\"", TestGame.Screen());
            TestGame.Do("wait 2.6");
            Assert.DoesNotContain("combObj", TestGame.Screen());
            Assert.Equal(0, Gm.killEnemyNumContinue);
        }

        [Fact]
        public void ACrateOnTheWayAddsItsRoundsToOneOfTheRunsWeaponsAndTheSlotGlows()
        {
            // Level 1-1's crate at 95 lies on the player's line: pistol (24) or shotgun (12) rounds, on top of the
            // carried start rounds (48 and 24).
            EnterLevel(0, DataType.Pistol, DataType.Shotgun);
            Assert.True(FightUntil(() => Carried(DataType.Pistol) + Carried(DataType.Shotgun) > 72, 12));
            bool pistol = Carried(DataType.Pistol) > 48;
            Assert.Equal(pistol ? 72 : 36, pistol ? Carried(DataType.Pistol) : Carried(DataType.Shotgun));
            Assert.Equal(pistol ? 24 : 48, pistol ? Carried(DataType.Shotgun) : Carried(DataType.Pistol));
            string hud = TestGame.Screen();
            Assert.Contains(pistol ? "weapNum1_Left \"/72\"" : "weapNum2_Left \"/36\"", hud);
            Assert.Contains("eff_point_" + (pistol ? 1 : 2) + "\n" + new string(' ', 10) + "Eff_CollectAmmo", hud);
            var box = UnityEngine.Object.FindObjectsOfType<BoxBase>().Single();
            TestGame.Do("wait 1.2");
            Assert.False(box.gameObject.activeSelf);
            Assert.DoesNotContain("Eff_CollectAmmo", TestGame.Screen());
        }

        [Fact]
        public void TheMachineGunCrateGivesTheMachineGunForItsTimeThenThePistolReturns()
        {
            // Level 1-5's machine-gun crate lies on the line at 140.
            EnterLevel(4, DataType.Pistol, DataType.Shotgun);
            Assert.True(FightUntil(() => Player.personType == PersonType.MachineGun, 16));
            string hud = TestGame.Screen();
            Assert.Contains("weapItem3", hud);
            Assert.DoesNotContain("weapItem1", hud);
            Assert.DoesNotContain("Button_switch", hud);
            TestGame.Do("touch 900 360", "wait 1", "release");
            Assert.True(Player.person[(int)PersonType.MachineGun].fireEffect.gameObject.activeSelf);
            Assert.True(FightUntil(() => Player.personType != PersonType.MachineGun, 10));
            Assert.InRange(Z, 140 + 95, 140 + 110);
            Assert.Equal(PersonType.Pistol, Player.personType);
            hud = TestGame.Screen();
            Assert.DoesNotContain("weapItem3", hud);
            Assert.Contains("WeapNum1_BG_ON", hud);
        }

        [Fact]
        public void AJumpPlaysABlockShakesAndPushesASideWallForcesASidestep()
        {
            EnterEndless(false);
            // The first tile's three obstacle variants, all switched on: Jump at 19, Block at 43, Side at 51.
            foreach (var obs in Gm.curTerrain.allObs)
            {
                obs.obj.SetActive(true);
            }
            Assert.True(Until(() => Z > 19.5f, 3));
            Assert.True(Player.camAR.GetCurrentAnimatorStateInfo(0).IsName("Jump"));
            Assert.Equal("Jump", ArmsState(PersonType.Pistol));

            float x0 = Player.transform.position.x;
            Assert.True(Until(() => Player.camAR.GetCurrentAnimatorStateInfo(0).IsName("Left"), 3));
            TestGame.Do("joy 1", "wait 0.4");
            Assert.InRange(x0 - Player.transform.position.x, 1.2f, 1.6f);
            TestGame.Do("joy 0");

            // The wall (6 wide, from 50.1) stops the run at its edge and moves the player left until clear of it.
            Assert.True(Until(() => Z > 49.5f, 1));
            TestGame.Do("wait 0.15");
            Assert.InRange(Z, 49.6f, 49.8f);
            Assert.True(Player.transform.position.x < -37.5f);
            Assert.True(Until(() => Z > 51, 1));
            Assert.True(Player.transform.position.x < -38.7f);
        }

        [Fact]
        public void ChallengeRowsCountTheTasksAndACompletedOneIsPromptedAndSigned()
        {
            // Level 1-1's challenges: keep ammo (req 5), kill 5 (req 1), switch weapons twice (req 10).
            EnterLevel(0, DataType.Pistol, DataType.Shotgun);
            Assert.True(FightUntil(() => Gm.killEnemyNum == 1, 4));
            TestGame.Do("wait 0.3");
            Assert.Contains("Num \"1/5\"", TestGame.Screen());

            TestGame.Do("tap Button_switch", "wait 0.6");
            Assert.Contains("Num \"1/2\"", TestGame.Screen());
            TestGame.Do("tap Button_switch", "wait 0.1");
            Assert.Equal(1, Gm.curC_Req[10].complete);
            string hud = TestGame.Screen();
            Assert.Contains("Inside_Clg_Type_0", hud);
            Assert.Contains("Desc \"Switches 2\"\n        Num \"2/2\"", hud.Substring(hud.IndexOf("Inside_Clg_Type_0")));
            Assert.Contains("Done\n            Num \"2/2\"", hud);
            Assert.Contains("Inside_Clg_Total_Icon_3\n          On", hud);
            Assert.Contains("Inside_Clg_Total_Icon_2\n          Off", hud);

            TestGame.Do("tap Inside_Clg_Total_Btn");
            Assert.Equal(0f, Time.timeScale);
            hud = TestGame.Screen();
            Assert.Contains("Desc \"Kill 5 enemies\"", hud);
            Assert.Contains("Desc \"Switch weapons 2 times\"\n            Num \"2/2\"", hud);
            TestGame.Do("tap Button_Continue_Detail");
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(GameState.Start, Gm.gameState);

            // Level 1-2's "Kills 10" is prompted every 5 kills, with the count that raised it.
            EnterLevel(1, DataType.Shotgun);
            Assert.True(FightUntil(() => Gm.killEnemyNum == 5, 20));
            hud = TestGame.Screen();
            Assert.Contains("Desc \"Kills 10\"\n        Num \"5/10\"", hud.Substring(hud.IndexOf("Inside_Clg_Type_0")));
        }

        [Fact]
        public void TheNoShotDistanceIsMeasuredFromTheRunsStart()
        {
            // Level 1-4's "No shots 100 m": a run with a longer gap first, then one whose first shot comes after 105 m.
            EnterLevel(3, DataType.Pistol);
            Assert.True(Until(() => Gm.Score > 125, 20));
            Tap();
            EnterLevel(3, DataType.Pistol);
            Assert.True(Until(() => Gm.Score > 105, 20));
            Tap();
            Assert.Contains("Desc \"No shots 100 m\"\n          Done\n            Num \"100/100\"", TestGame.Screen());
        }

        [Fact]
        public void RunningStraightOnMovesTheEndlessRunToTheNextMapGroup()
        {
            EnterEndless(false);
            // Tile 3 starts map group 1 (tiles 3-7), whose waves come from MapEnemy row 1: a pooled tile placed
            // there takes its waves from its own group, not from the one it last served.
            Assert.True(Until(() => TestGame.Screen().Contains("MapGroupIndexText \"3\""), 25));
            Assert.Same(CSVDataInfo.GetGroupMapIndex(3), Gm.curTerrain.mMapGroup);
            Assert.Same(CSVDataInfo.GetCurMapEnemy(1), Gm.nextMapEnemy);
        }
    }
}
