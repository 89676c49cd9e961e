using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The data tables the jobs rest on: they load through CSVDataInfo and their cross references resolve.</summary>
    public class DataTests
    {
        static IEnumerable<int> Ids(string list)
        {
            return string.IsNullOrEmpty(list) ? new int[0] : list.Split('|').Select(int.Parse);
        }

        static void Text(int id)
        {
            Assert.False(string.IsNullOrEmpty(CSVDataInfo.GetText(LanguageType.english, id)), "language " + id);
        }

        [Fact]
        public void WeaponsLevelsAndEnemiesSitAtTheirIdsPositions()
        {
            for (int id = 0; id < 8; id++)
            {
                Assert.Equal(id, CSVDataInfo.GetWeapInfo(id).id);
                Text(CSVDataInfo.GetWeapInfo(id).nameIndex);
                List<WeapLevel> levels = CSVDataInfo.GetWPInfos(id);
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
                foreach (int d in new[] { lvl.dialogueStart, lvl.dialogueEnd }.Where(d => d > 0))
                {
                    Assert.NotEmpty(CSVDataInfo.GetC_Dialogue(d));
                }
                Assert.NotNull(Resources.Load<SkyColorData>("ColorData/" + lvl.colorData));
                Assert.NotNull(Resources.Load<SkyColorData>("ColorData/" + lvl.colorNightData));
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
        public void EndlessAndStreamedMapGroupsNameTerrainsAndEnemiesThatExist()
        {
            var groups = CSVDataInfo.MapGroup.Select(g => new { g.mapIds, g.enemyMapIds })
                .Concat(CSVDataInfo.MC_MapGroup.Select(g => new { g.mapIds, g.enemyMapIds }));
            foreach (var g in groups)
            {
                foreach (int m in Ids(g.mapIds))
                {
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
