/*
 * Row of a map-group table that also picks weighted random entries. mapIds, enemyMapIds and obsIds
 * are '|'-separated id lists, and mapP, enemyMapP and obsP give each entry an integer weight in
 * the same order. The first call to any Get method runs Init, which splits the lists and sums the
 * weights once; later calls reuse those arrays. GetTarget then draws a number below the weight sum
 * and returns the first id whose running total passes it.
 */
using UnityEngine;

public class C_MapGroup
{
    [CSVColumnAttributer("id")]
    public int id;

    [CSVColumnAttributer("mapGroup")]
    public int mapGroup;

    [CSVColumnAttributer("startIndex")]
    public int startIndex;

    [CSVColumnAttributer("endIndex")]
    public int endIndex;

    [CSVColumnAttributer("mapIds")]
    public string mapIds;


    [CSVColumnAttributer("mapP")]
    public string mapP;



    [CSVColumnAttributer("enemyMapIds")]
    public string enemyMapIds;



    [CSVColumnAttributer("enemyMapP")]
    public string enemyMapP;



    [CSVColumnAttributer("obsIds")]
    public string obsIds;



    [CSVColumnAttributer("obsP")]
    public string obsP;

    /// <summary>
    /// 显示地图、敌人血量的比倍
    /// </summary>

    [CSVColumnAttributer("hpTimes")]
    public float hpTimes;




    //衍生变量
    string[] obsIdsArr;
    /// <summary>
    /// opArr, sumOp and lengthOp hold the parsed obstacle weights, their sum and their count, and
    /// they feed GetTarget in GetObsType.
    /// </summary>
    int[] opArr;//计算每个障碍物生成的几率
    int sumOp;
    int lengthOp;

    string[] enemyIdsArr;
    int[] enemyPArr;
    int sumEMP;
    int lengthEMp;

    string[] mapIdsArr;
    int[] mapPArr;
    int sumMapP;
    int lengthMapp;

    /// <summary>
    /// Set at the start of Init, before any parsing, so Init does its work at most once per object.
    /// </summary>
    bool isInit;

    private void Init()
    {
        if (isInit)
        {
            return;
        }
        isInit = true;
        //初始化几率
        if (string.IsNullOrEmpty(obsIds))
        {
            lengthOp = 0;
        }
        else
        {
            obsIdsArr = obsIds.Split(new char[] { '|' });
            string[] opStrs = obsP.Split('|');
            // The count comes from the weight list, not the id list, so obsP and obsIds need the
            // same number of entries.
            lengthOp = opStrs.Length;
            this.opArr = new int[lengthOp];
            for (int i = 0; i < lengthOp; i++)
            {
                this.opArr[i] = int.Parse(opStrs[i]);
                sumOp += this.opArr[i];
            }
        }


        mapIdsArr = mapIds.Split(new char[] { '|' });
        string[] mapPStrs = mapP.Split('|');
        lengthMapp = mapPStrs.Length;
        this.mapPArr = new int[lengthMapp];
        for (int i = 0; i < lengthMapp; i++)
        {
            this.mapPArr[i] = int.Parse(mapPStrs[i]);
            sumMapP += this.mapPArr[i];
        }



        enemyIdsArr = enemyMapIds.Split(new char[] { '|' });
        string[] enemyPStrs = enemyMapP.Split('|');
        lengthEMp = enemyPStrs.Length;
        this.enemyPArr = new int[lengthEMp];
        for (int i = 0; i < lengthEMp; i++)
        {
            this.enemyPArr[i] = int.Parse(enemyPStrs[i]);
            sumEMP += this.enemyPArr[i];
        }
    }



    public int GetEnemyMapIndex()
    {
        Init();

        string str = GetTarget(sumEMP, lengthEMp, enemyPArr, enemyIdsArr, "0");
        // int.Parse throws if the chosen enemy map id is not an integer.
        return int.Parse(str);
    }

    public string GetObsType()
    {
        Init();

        // Returns string.Empty when there are no obstacles or no weight is reached.
        return GetTarget(sumOp, lengthOp, opArr, obsIdsArr, string.Empty);
    }

    public int GetGroupMapIndex()
    {
        Init();
        //地图
        string mapId = GetTarget(sumMapP, lengthMapp, mapPArr, mapIdsArr, "0");
        // The fallback "0" parses to map index 0.
        return int.Parse(mapId);
    }


    string GetTarget(int sum, int length, int[] pArr, string[] tars, string defaultV)
    {
        if (length == 0)
        {
            return defaultV;
        }
        else
        {
            // The int overload of Random.Range excludes its upper bound, so rate is in 0..sum-1.
            // Example: weights {2, 3, 5} give sum 10; rate 4 is not below 2 but is below 5, so the
            // second id is returned.
            int rate = UnityEngine.Random.Range(0, sum);//0~总和随机数
            int p = 0;
            for (int i = 0; i < length; i++)
            {
                p += pArr[i];//每次随机出来的几率增加
                 
                if (rate < p)
                {
                    return tars[i];
                }
            }
            // Reached only if the running total never exceeds rate, for example when every weight
            // is 0.
            return defaultV;
        }
    }



}
