/*
 * Row of a per-map enemy table that also picks a weighted random entry from enemyIds. enemyIds and
 * enemyP are '|'-separated lists in the same order. The first GetEnemyName call parses the weights
 * and their sum once, and GetTarget draws below that sum and walks the running total.
 */
using UnityEngine;

public class MapEnemy
{
    [CSVColumnAttributer("mapId")]
    public int mapId;

    /// <summary>
    /// 敌人刷新地点ids
    /// </summary>
    [CSVColumnAttributer("enemyIds")]
    public string enemyIds;


    /// <summary>
    /// 各自生成的概率
    /// </summary>
    [CSVColumnAttributer("enemyP")]
    public string enemyP;


    /// <summary>
    /// 敌人刷新最小数量
    /// </summary>
    [CSVColumnAttributer("minEnemyNum")]
    public int minEnemyNum;


    /// <summary>
    /// 刷新敌人最多数量
    /// </summary>
    [CSVColumnAttributer("maxEnemyNum")]
    public int maxEnemyNum;

    /// <summary>
    /// 最近的生成敌人距离
    /// </summary>

    [CSVColumnAttributer("minEnemyDis")]
    public float minEnemyDis;

    /// <summary>
    /// 最大生成敌人距离
    /// </summary>

    [CSVColumnAttributer("maxEnemyDis")]
    public float maxEnemyDis;

    /// <summary>
    /// 生成敌人间隔
    /// </summary>
    [CSVColumnAttributer("produceTimeOfInteral")]
    public float produceTimeOfInteral;

    /// <summary>
    /// 生成敌人角度
    /// </summary>
    [CSVColumnAttributer("produceEnemyAngle")]
    public float produceEnemyAngle;


    [CSVColumnAttributer("moveSpeed")]
    public float moveSpeed;



    /// <summary>
    /// 衍生变量
    /// </summary>
    string[] enemyIdsArr;
    int[] enemyPArr;//计算每个敌人生成的几率
    int sumEMP;
    int lengthEMp;
    /// <summary>
    /// Set before parsing, so Init's work runs at most once per object.
    /// </summary>
    bool isInit;

    /// <summary>
    /// 衍生方法
    /// </summary>
    private void Init()
    {
        if (isInit)
        {
            return;
        }
        isInit = true;

        // Split always returns at least one piece, so lengthEMp is at least 1 and the length check
        // in GetTarget does not return "1" on this path.
        enemyIdsArr = enemyIds.Split(new char[] { '|' });
        string[] opArr = enemyP.Split('|');
        // The count comes from enemyP, so enemyIds needs at least as many entries.
        lengthEMp = opArr.Length;
        enemyPArr = new int[lengthEMp];
        for (int i = 0; i < lengthEMp; i++)
        {
            enemyPArr[i] = int.Parse(opArr[i]);
            sumEMP += enemyPArr[i];
        }
    }

    public string GetEnemyName()
    {
        Init();
        return GetTarget(sumEMP, lengthEMp, enemyPArr, enemyIdsArr, "1");
    }

    string GetTarget(int sum, int length, int[] pArr, string[] tars, string defaultV)
    {
        if (length == 0)
        {
            return defaultV;
        }
        else
        {
            // The draw is in 0..sum-1. Example: weights {1, 1, 2} give sum 4; rand 3 is not below
            // 1 or 2 but is below 4, so the third id is returned.
            int rand = UnityEngine.Random.Range(0, sum);//0~总和随机数
            int p = 0;
            for (int i = 0; i < length; i++)
            {
                p += pArr[i];//每次随机出来的几率增加

                if (rand < p)
                {
                    return tars[i];
                }
            }
            // Returned only when the running total never exceeds rand, for example when every
            // weight is 0.
            return defaultV;
        }
    }
}
