/*
 * Defines row types that CSVReader fills from CSV files, binding each public field to a column
 * through its CSVColumnAttributer name. MapGroup and Map also turn their pipe-separated id and
 * weight strings into arrays and make weighted random picks from them. Each of these two classes
 * parses lazily in its own Init, guarded by isInit, so the query methods can be called in any
 * order and each row object parses only once.
 */
using System;


public class CSVItem {
	
}

/// <summary>
/// A plain column-bound row; dropItems and dropRates stay as raw strings.
/// </summary>
public class UserInfoItem
{
    [CSVColumnAttributer("level")]
    public int level;
    [CSVColumnAttributer("maxExp")]
    public int maxExp;
    [CSVColumnAttributer("maxScore")]
    public int maxScore;
    [CSVColumnAttributer("gold")]
    public int gold;
    [CSVColumnAttributer("dropItems")]
    public string dropItems;
    [CSVColumnAttributer("dropRates")]
    public string dropRates;
}

//全局属性
public class GloData {
    /// <summary>
    /// Each field maps to one column of the single row that CSVDataInfo.GetGloData returns.
    /// </summary>
    [CSVColumnAttributer("data")]
    public string data;
    [CSVColumnAttributer("rotateSpeed")]
    public float rotateSpeed;
    [CSVColumnAttributer("offsetRotate")]
    public float offsetRotate;
    [CSVColumnAttributer("runningFireTime")]
    public float runningFireTime;
    [CSVColumnAttributer("powerTotal")]
    public int powerTotal;
    [CSVColumnAttributer("box_min_dis")]
    public float box_min_dis;
    [CSVColumnAttributer("box_max_dis")]
    public float box_max_dis;
    [CSVColumnAttributer("box_jiatelin_max_dis")]
    public float box_jiatelin_max_dis;
    [CSVColumnAttributer("box_show_minDis")]
    public float box_show_minDis;
    [CSVColumnAttributer("box_show_maxDis")]
    public float box_show_maxDis;
    [CSVColumnAttributer("kill_allEnemyDis")]
    public float kill_allEnemyDis;
    [CSVColumnAttributer("kill_allEnemyHigh")]
    public float kill_allEnemyHigh;
    [CSVColumnAttributer("shoot_null_dis_z")]
    public float shoot_null_dis_z;
    [CSVColumnAttributer("shoot_null_dis_y")]
    public float shoot_null_dis_y;
    [CSVColumnAttributer("shoot_null_dis_x")]
    public float shoot_null_dis_x;
    [CSVColumnAttributer("RecoveryMovingOnHit")]
    public float RecoveryMovingOnHit;
    [CSVColumnAttributer("fragmentTrunSilverP")]
    public float fragmentTrunSilverP;
}

/// <summary>
/// Covers a range of map group indexes [startIndex, endIndex) and holds weighted pools of map ids,
/// enemy map ids and obstacle types; each pool is an ids string and a weights string, both split on
/// '|' and paired by position.
/// </summary>
[Serializable]
public class MapGroup{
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
    [CSVColumnAttributer("hpTimes")]
    public float hpTimes;
    /// <summary>
    /// Parse results cached by Init, holding the split ids, int weights, weight sum and weight
    /// count for each pool.
    /// </summary>
    private string[] obsIdsArr;
    private int[] opArr;
    private int sumOp;
    private int lengthOp;

    private string[] enemyIdsArr;
    private int[] enemyPArr;
    private int sumEMP;
    private int lengthEMp;

    private string[] mapIdsArr;
    private int[] mapPArr;
    private int sumMapP;
    private int lengthMapp;
    private bool isInit;

    /// <summary>
    /// isInit is set before parsing, so later calls go straight to the cached arrays; the obstacle
    /// pool is optional and an empty obsIds leaves lengthOp at 0, while the map and enemy pools are
    /// always parsed and need non-null strings.
    /// </summary>
    private void Init () {
        if (isInit) {
            return;
        }
        isInit = true;
        if (string.IsNullOrEmpty(obsIds)) {
            lengthOp = 0;
        }
        else {
            obsIdsArr = obsIds.Split('|');
            string[] _op = obsP.Split('|');
            // The pool length comes from the weights string, so every weight needs an id at the
            // same position.
            lengthOp = _op.Length;
            opArr = new int[lengthOp];
            for (int i = 0; i < lengthOp; i++) {
                opArr[i] = int.Parse(_op[i]);
                sumOp += opArr[i];
            }
        }

        mapIdsArr = mapIds.Split('|');
        string[] _mp = mapP.Split('|');
        lengthMapp = _mp.Length;
        mapPArr = new int[lengthMapp];
        for (int i = 0; i < lengthMapp; i++) {
            mapPArr[i] = int.Parse(_mp[i]);
            sumMapP += mapPArr[i];
        }

        enemyIdsArr = enemyMapIds.Split('|');
        string[] _ep = enemyMapP.Split('|');
        lengthEMp = _ep.Length;
        enemyPArr = new int[lengthEMp];
        for (int i = 0; i < lengthEMp; i++) {
            enemyPArr[i] = int.Parse(_ep[i]);
            sumEMP += enemyPArr[i];
        }
    }

    /// <summary>
    /// Picks an enemy map id by weight and parses it as an int, falling back to "0" when no pick is
    /// made.
    /// </summary>
    public int GetEnemyMapIndex () {
        Init();
        string enId = GetTarget(sumEMP, lengthEMp, enemyPArr, enemyIdsArr, "0");
        return int.Parse(enId);
    }

    /// <summary>
    /// Returns an empty string when no obstacle pool is configured, and TerrainBase.Init then
    /// leaves its obstacles as they are.
    /// </summary>
    public string GetObsType () {
        Init();
        return GetTarget(sumOp, lengthOp, opArr, obsIdsArr, string.Empty);
    }

    /// <summary>
    /// A weighted pick from the map id pool, parsed to an int index.
    /// </summary>
    public int GetGroupMapIndex () {
        Init();
        string index = GetTarget(sumMapP, lengthMapp, mapPArr, mapIdsArr, "0");
        return int.Parse(index);
    }

    /// <summary>
    /// Draws rate in [0, sum) and walks a running total until rate falls below it; with weights
    /// "3|1" and sum 4, rates 0 to 2 return the first id and 3 returns the second, so each id wins
    /// in proportion to its weight, and when every weight is 0 no total passes the draw and
    /// defaultV is returned.
    /// </summary>
    private string GetTarget (int sum, int length, int[] pArr, string[] tars, string defaultV) {
        if (length == 0) {
            return defaultV;
        }
        int rate = UnityEngine.Random.Range(0, sum);
        int hasAdd = 0;
        for (int i = 0; i < length; i++) {
            hasAdd += pArr[i];
            if (rate < hasAdd) {
                return tars[i];
            }
        }
        return defaultV;
    }



}

/// <summary>
/// A map row with a weighted pool of ground model names, parsed lazily the same way as MapGroup.
/// </summary>
public class Map {
    [CSVColumnAttributer("mapId")]
    public int mapId;
    [CSVColumnAttributer("modelIds")]
    public string modelIds;
    [CSVColumnAttributer("modelP")]
    public string modelP;
    [CSVColumnAttributer("move_forwardSpeed")]
    public float move_forwardSpeed;
    [CSVColumnAttributer("move_sideSpeed")]
    public float move_sideSpeed;
    private string[] modelsArr;
    private int[] mpArr;
    private int sumMP;
    private int lengthMp;

    private string[] obsIdsArr;
    private int[] opArr;
    private int sumOp;
    private int lengthOp;
    private bool isInit;

    /// <summary>
    /// Splits modelIds and modelP on '|' once, and the pool size follows the weight count.
    /// </summary>
    private void Init () {
        if (isInit) {
            return;
        }
        isInit = true;
        modelsArr = modelIds.Split('|');
        string[] _mp = modelP.Split('|');
        lengthMp = _mp.Length;
        mpArr = new int[lengthMp];
        for (int i = 0; i < lengthMp; i++) {
            mpArr[i] = int.Parse(_mp[i]);
            sumMP += mpArr[i];
        }
    }

    /// <summary>
    /// "Ground_1" is returned only when the running total never passes the draw, such as when every
    /// weight is 0.
    /// </summary>
    public string GetModelName () {
        Init();
        return GetTarget(sumMP, lengthMp, mpArr, modelsArr, "Ground_1");
    }

    /// <summary>
    /// Makes the same weighted pick as MapGroup.GetTarget.
    /// </summary>
    private string GetTarget (int sum, int length, int[] pArr, string[] tars, string defaultV) {
        if (length == 0) {
            return defaultV;
        }
        int rate = UnityEngine.Random.Range(0, sum);
        int hasAdd = 0;
        for (int i = 0; i < length; i++) {
            hasAdd += pArr[i];
            if (rate < hasAdd) {
                return tars[i];
            }
        }
        return defaultV;
    }
}
