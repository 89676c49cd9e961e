/*
 * Checks that the CSV tables read through CSVDataInfo, and the Resources assets they name, agree
 * with each other. Weapons, levels, tasks, dialogues, sky colour data, map groups, terrain prefabs
 * and enemies are looked up by the ids the tables hold. Texts must exist in every language, and no
 * view may carry inline words. On the first five levels, the enemies placed in the map prefabs
 * must be enough to meet each kill challenge.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The data tables the game rests on: they load through CSVDataInfo and their cross references resolve.</summary>
    public class DataTests
    {
        /// <summary>
        /// Splits a '|' list into ints, for example "0|1|2" gives 0, 1, 2. A null or empty list
        /// gives nothing, so int.Parse never sees an empty string.
        /// </summary>
        static IEnumerable<int> Ids(string list)
        {
            return string.IsNullOrEmpty(list) ? new int[0] : list.Split('|').Select(int.Parse);
        }

        /// <summary>
        /// Fails with the text id in the message when the English text for that id is null or
        /// empty.
        /// </summary>
        static void Text(int id)
        {
            Assert.False(string.IsNullOrEmpty(CSVDataInfo.GetText(LanguageType.english, id)), "language " + id);
        }

        [Fact]
        public void WeaponsLevelsAndEnemiesSitAtTheirIdsPositions()
        {
            // Weapons 0 to 7 must each report their own id, so a lookup by id finds the matching
            // row.
            for (int id = 0; id < 8; id++)
            {
                Assert.Equal(id, CSVDataInfo.GetWeapInfo(id).id);
                Text(CSVDataInfo.GetWeapInfo(id).nameIndex);
                List<WeapLevel> levels = CSVDataInfo.GetWPInfos(id);
                // A weapon's level rows must be numbered 1 to Count in order with no gap; for
                // example, four rows must read 1, 2, 3, 4.
                Assert.Equal(Enumerable.Range(1, levels.Count), levels.Select(l => l.lvl));
                Assert.True(levels.Count >= 3);
            }
            for (int i = 1; i <= 5; i++)
            {
                Assert.Equal("Enemy" + i, CSVDataInfo.GetEnemyInfo(i.ToString()).name);
                Assert.NotNull(Resources.Load<GameObject>("Prefabs/Enemy/Enemy" + i));
            }
        }

        [Fact]
        public void EveryLevelsTasksDialoguesMapsAndSkiesResolve()
        {
            // Flattens every chapter's level list in chapter order. The next assert then requires
            // exactly 0 to Count-1, so each level belongs to one chapter, once, in order.
            var levels = CSVDataInfo.MC_Chapter.SelectMany(c => Ids(c.lvl)).ToList();
            Assert.True(CSVDataInfo.MC_Chapter.Count >= 3);
            Assert.Equal(Enumerable.Range(0, CSVDataInfo.MC_LVL.Count), levels);
            foreach (C_LVL lvl in CSVDataInfo.MC_LVL)
            {
                Text(lvl.nameIndex);
                List<C_TaskGroup> tasks = CSVDataInfo.GetTaskGroups(lvl.taskGroupID);
                Assert.InRange(tasks.Count, 1, 3);
                foreach (C_TaskGroup t in tasks)
                {
                    Text(CSVDataInfo.GetC_Require(t.requireID).nameIndex);
                }
                // A dialogue id of 0 or below means none and is skipped; a positive id needs at
                // least one dialogue row.
                foreach (int d in new[] { lvl.dialogueStart, lvl.dialogueEnd }.Where(d => d > 0))
                {
                    Assert.NotEmpty(CSVDataInfo.GetC_Dialogue(d));
                }
                Assert.NotNull(Resources.Load<SkyColorData>("ColorData/" + lvl.colorData));
                Assert.NotNull(Resources.Load<SkyColorData>("ColorData/" + lvl.colorNightData));
                // Levels 0 to 4 run on map views, which the kill-challenge test checks, so only
                // later levels need a non-empty map group.
                if (lvl.id >= 5)
                {
                    Assert.NotEmpty(CSVDataInfo.GetC_MapGroup(lvl.mapGroupID));
                }
            }
            Assert.Contains(CSVDataInfo.GetC_Dialogue(3), d => CSVDataInfo.GetText(LanguageType.english, d.conIndex).Contains("%n"));
        }

        [Fact]
        public void EveryTextHasAllSevenLanguagesAndNoViewHoldsAFixedWord()
        {
            // Rows with empty English are skipped; any other row needs all six other languages
            // filled in.
            foreach (LanguageText t in CSVDataInfo.LanguageMode.Where(t => t.english != ""))
            {
                Assert.DoesNotContain("", new[] { t.chinese, t.tra_chinese, t.Japanese, t.Portuguese, t.Spanish, t.Russia });
            }
            foreach (string view in Directory.GetFiles(Path.Combine(Resources.Root, "Prefabs"), "*.view", SearchOption.AllDirectories))
            {
                Assert.DoesNotContain("Text(text=", File.ReadAllText(view));
            }
        }

        [Fact]
        public void EachMapLevelsViewHoldsTheEnemiesItsKillChallengesAsk()
        {
            // Levels 1-1 to 1-5 run on their map views at map 0's speed; an enemy can be shot as it appears, so the
            // kills of a combo come at most a combo window apart and N kills in T seconds within T seconds' run.
            float speed = CSVDataInfo.GetCurMap(0).move_forwardSpeed;
            foreach (C_LVL lvl in CSVDataInfo.MC_LVL.Where(l => l.id <= 4))
            {
                // For example, id 2 gives "1_3", which loads Ground_Map_1_3 and
                // Map3/Ground_Map_1_3_Enemy; a prefab that fails to load is dropped.
                string n = "1_" + (lvl.id + 1);
                // Collects the local z of every enemy MapObject in those prefabs, inactive ones
                // included, sorted ascending.
                List<float> z = new[] { "Ground_Map_" + n, "Map" + (lvl.id + 1) + "/Ground_Map_" + n + "_Enemy" }
                    .Select(v => Resources.Load<GameObject>("Prefabs/Terrain/" + v)).Where(v => v != null)
                    .SelectMany(v => v.GetComponentsInChildren<MapObject>(true)).Where(m => m.objName.ToString().StartsWith("Enemy"))
                    .Select(m => m.transform.localPosition.z).OrderBy(d => d).ToList();
                foreach (C_TaskGroup t in CSVDataInfo.GetTaskGroups(lvl.taskGroupID).Where(t => new[] { 1, 4, 7, 8, 9, 14 }.Contains(t.requireID)))
                {
                    // For require 4 the span is targetTime times speed; for example, 10 s at speed
                    // 10 allows 100 units. Require 14 uses kill-enemy row 1's time instead, and
                    // every other require gets 1e6, so only the count matters.
                    float span = t.requireID == 4 ? t.targetTime * speed : t.requireID == 14 ? CSVDataInfo.GetKillEnemy(1).time * speed : 1e6f;
                    // Looks for targetNum sorted enemies starting at index i. For require 14 each
                    // neighbouring gap must fit the span; for the others each enemy must lie
                    // within the span of the first. With fewer enemies than targetNum, the range
                    // is empty and the check fails.
                    bool met = Enumerable.Range(0, Mathf.Max(0, z.Count - t.targetNum + 1)).Any(i =>
                        Enumerable.Range(i + 1, t.targetNum - 1).All(j => (t.requireID == 14 ? z[j] - z[j - 1] : z[j] - z[i]) <= span));
                    Assert.True(met, "level " + lvl.id + " require " + t.requireID + ": " + t.targetNum + " of " + z.Count);
                }
            }
        }

        [Fact]
        public void EndlessAndStreamedMapGroupsNameTerrainsAndEnemiesThatExist()
        {
            // Projects endless and streamed map groups onto the same anonymous type so one loop
            // checks both.
            var groups = CSVDataInfo.MapGroup.Select(g => new { g.mapIds, g.enemyMapIds })
                .Concat(CSVDataInfo.MC_MapGroup.Select(g => new { g.mapIds, g.enemyMapIds }));
            foreach (var g in groups)
            {
                foreach (int m in Ids(g.mapIds))
                {
                    // A map's modelIds is a '|' list of prefab names under Prefabs/Terrain.
                    foreach (string terrain in CSVDataInfo.GetCurMap(m).modelIds.Split('|'))
                    {
                        Assert.NotNull(Resources.Load<GameObject>("Prefabs/Terrain/" + terrain));
                    }
                }
                foreach (int e in Ids(g.enemyMapIds))
                {
                    foreach (int enemy in Ids(CSVDataInfo.GetCurMapEnemy(e).enemyIds))
                    {
                        Assert.StartsWith("Enemy", CSVDataInfo.GetEnemyInfo(enemy.ToString()).name);
                    }
                }
            }
        }
    }
}
