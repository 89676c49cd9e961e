/*
 * Keeps one run's state in a single object: the ammo each weapon carries, kill combos, power,
 * level task progress, the grid of terrain tiles around the player, and a pool of reused
 * GameObjects. StartLVL loads the chapter, level, map groups and task targets. StartGame then
 * resets the run counters. During play, KillEnemy, ChangeWeapNum, ChangeWeapWalletBulletNum and
 * InsTerrain update that state and announce changes through EventMgr events. EndGame empties the
 * weapon tables, and SaveGameData writes back only the tasks that have newly become complete.
 * Terrain tiles and effects come from LoadObj and go back to the pool through PushObj, both keyed
 * by object name.
 */
using UnityEngine;
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.UI;
using Facebook.Unity;

/// <summary>
/// 游戏管理类，管理游戏中的流程、系统资源等
/// </summary>
public class GameManager : SingletonClass<GameManager>
{
    /// <summary>
    /// 交通工具进入循环动画的起始时间（航空母舰上，徒步不一样）
    /// </summary>
    public const float interphoneStartTime = 0.8f;

    /// <summary>
    /// 交通工具起飞动画的结束时间（航空母舰上，徒步不一样）
    /// </summary>
    public const float interphoneEndTime = 0.8f;



    /// <summary>
    /// 语言类型
    /// </summary>
    private LanguageType _curLanguageType = LanguageType.english;

    /// <summary>
    /// 当前语言
    /// </summary>
    public LanguageType curLanguageType
    {
        get
        {
            // Returns the value held in memory only; the stored player data is written by the
            // setter and not read back here.
            return _curLanguageType;
        }
        set
        {
            // The setter does three things in order: it keeps the value, saves it as an int under
            // DataType.Language, then sends OnRefreshLanguage so listeners redraw text in the new
            // language.
            _curLanguageType = value;
            PlayerData.Instance.SetData(DataType.Language, (int)value);
            EventMgr.Instance.SendEvent(new GameEvent { eventName = "OnRefreshLanguage" });
        }
    }

    /// <summary>
    /// 当前游戏状态
    /// </summary>
    public GameState gameState;

    /// <summary>
    /// 游戏环境
    /// </summary>
    public GameEnvironment gameEnvironment;
    /// <summary>
    /// 分数
    /// </summary>
    float score;
    /// <summary>
    /// 玩家分数
    /// </summary>
    public float Score
    {
        get
        {
            // The getter returns the stored score cut to a whole number. For example, a stored
            // 10.7 reads as 10.
            return (int)score;
        }
        set
        {
            // Writing Score stores the raw value and then raises RefreshScore.
            score = value;
            EventMgr.Instance.SendEvent(new GameEvent { eventName = "RefreshScore" });
        }
    }
    /// <summary>
    /// 玩家位置
    /// </summary>
    public Vector3 playerPos;

    /// <summary>
    /// 玩家transform
    /// </summary>
    public Transform playerTran;

    /// <summary>
    /// 玩家触发位置
    /// </summary>
    public Vector3 playerTrggerPos;

    /// <summary>
    /// 游戏游戏模式
    /// </summary>
    public GameModel gameModel = GameModel.Lvl;

    /// <summary>
    /// 容器
    /// </summary>
    Dictionary<string, List<GameObject>> pools = new Dictionary<string, List<GameObject>>();
    /// <summary>
    /// 容器
    /// </summary>
    Dictionary<string, GameObject> loadedPreObjDic = new Dictionary<string, GameObject>();

    /// <summary>
    /// 杀死敌人数量
    /// </summary>
    public int killEnemyNum = 0;
    /// <summary>
    /// 杀死敌人连击数量
    /// </summary>
    public int killEnemyNumContinue = 0;

    /// <summary>
    /// 当前杀死敌人获得武器的数量（获得的武器战斗后位移，用于获得武器的成就）
    /// </summary>
    public int mshootWeapNum = 0;

    /// <summary>
    /// 当前获得武器的数量
    /// </summary>
    public int mpickUpWeapNum = 0;


    /// <summary>
    /// 当前能量
    /// </summary>
    public int powerNow = 0;

    public bool isShowPowerIcon;

    public DataType curPersonDataType;

    public bool IsRestartGame;


    /// <summary>
    /// 能量总量
    /// </summary>
    public int powerTotal { get { return CSVDataInfo.GetGloData().powerTotal; } }

    /// <summary>
    /// 当前地形
    /// </summary>
    public TerrainBase curTerrain;

    /// <summary>
    /// 当前地形允许生成Enemy的索引
    /// </summary>
    public MapEnemy curMapEnemy
    {
        get
        {
            // Reads through curTerrain with no null check, so it needs a tile to have been entered
            // or inserted first.
            return curTerrain.mMapEnemy;
        }
    }

    /// <summary>
    /// 当前地形允许生成Enemy的索引
    /// </summary>
    public MapEnemy nextMapEnemy
    {
        get
        {
            // Infinite mode reads the table that CloneTerrain stored on the current tile for the
            // tile that follows it.
            if (gameModel == GameModel.Infinite)
            {
                // Falls back to the current tile's own enemy table until a forward tile has been
                // cloned from it.
                return curTerrain.nextMapEnemy != null ? curTerrain.nextMapEnemy : curTerrain.mMapEnemy;
            }
            else
            {
                // This branch runs only when the mode is not Infinite, so the result comes from
                // the level's C_MapGroup that covers the next group index, and StartLVL must have
                // filled CurAllC_MapGroup.
                return gameModel == GameModel.Infinite ? CSVDataInfo.GetCurMapEnemy(nextMapGroup.GetEnemyMapIndex()) : CSVDataInfo.GetCurMapEnemy(c_nextMapGroup.GetEnemyMapIndex());
            }
        }
    }

    /// <summary>
    /// 当前地形下一个地形允许生成的地形组
    /// </summary>
    public MapGroup nextMapGroup
    {
        get
        {
            // Looks up the group one index past the current tile's group, or group 1 when there is
            // no current tile.
            return CSVDataInfo.GetGroupMapIndex(curMapGroupIndex + 1);
        }
    }

    /// <summary>
    /// 当前地形下一个地形允许生成的地形组
    /// </summary>
    public C_MapGroup c_nextMapGroup
    {
        get
        {
            // Same index rule as nextMapGroup, but resolved against the level's group ranges
            // through GetCur_C_MapGroup.
            return GetCur_C_MapGroup(curMapGroupIndex + 1);
        }
    }

    /// <summary>
    /// 当前地形允许生成的地形
    /// </summary>
    public Map curMap
    {
        get
        {
            // With no current tile this falls back to map 0 from the table data, so map lookups
            // still work before the first tile is entered.
            return curTerrain != null ? curTerrain.mMap : CSVDataInfo.GetCurMap(0);
        }
    }

    /// <summary>
    /// 是否是静态（提示）关卡
    /// </summary>
    public bool IsStaticLvl
    {
        get
        {
            // Only Lvl mode counts here. Level ids 0 through 4 return true; id 5 or any mode other
            // than Lvl returns false.
            if (gameModel == GameModel.Lvl && curLvlId <= 4)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// 丛林中经过的地形组的起始索引
    /// </summary>
    public int curMapGroupIndex
    {
        get
        {
            // Gives 0 before any tile exists. CloneTerrain adds 1 to this for each forward step.
            return curTerrain != null ? curTerrain.mapGroupIndex : 0;
        }
    }

    /// <summary>
    /// 对应障碍物的类型
    /// </summary>
    public string curObsType { get { return curTerrain.mObsType; } }

    /// <summary>
    /// 所有存活的敌人
    /// </summary>
    List<EnemyBase> allEnemyObjs = new List<EnemyBase>();

    /// <summary>
    /// 所有地形
    /// </summary>
    List<TerrainBase> mTerrains = new List<TerrainBase>();



    /// <summary>
    /// 上一次经过的出口
    /// </summary>
    TerrainBase.TerrainSide lastExitSide = TerrainBase.TerrainSide.Forward;

    /// <summary>
    /// 所有地形
    /// </summary>
    public Dictionary<string, TerrainBase> allTerrianDic = new Dictionary<string, TerrainBase>();

    public void RestartGame()
    {
        // The flag is raised before the scene load, so code in the reloaded scene can check it.
        IsRestartGame = true;
        // Only the enemy list, terrain map and pool lists are emptied; cached prefabs and weapon
        // state stay as they are.
        Clear();
        // Reloads scene build index 0 without blocking.
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(0);
    }

    /// <summary>
    /// 当前武器数量
    /// </summary>
    Dictionary<DataType, int> weapNumDic = new Dictionary<DataType, int>();

    /// <summary>
    /// 当前武器钱包内子弹数量
    /// </summary>
    Dictionary<DataType, int> weapWalletBulletNumDic = new Dictionary<DataType, int>();

    /// <summary>
    /// 当前武器等级数量
    /// </summary>
    Dictionary<int, WeapLevel> curWeapLvlsDic = new Dictionary<int, WeapLevel>();

    /// <summary>
    /// 能否免费领取补给箱
    /// </summary>
    /// <returns></returns>
	public bool IsCanFreeGetBox()
    {
        // Compares the last lottery time saved in player data with the current server time from
        // GameServerTime.
        long Last = PlayerData.Instance.GetDataLong(DataType.LastLotteryTime);
        long SpaceTime = Singleton<GameServerTime>.Instance.CurTime - Last;
        // True once the elapsed time reaches PlayerData.timeInteral, in the units that both clocks
        // share. An elapsed time exactly equal to the interval already counts as allowed.
        if (SpaceTime >= PlayerData.timeInteral)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 初始化武器
    /// </summary>
	public void InitWeap()
    {
        // Rebuilds the level table from scratch. It must run before GetCurWeapLvl, ammo clamping
        // or any of the wallet methods, because those index this table directly.
        curWeapLvlsDic.Clear();
        foreach (var item in CSVDataInfo.MweapL)
        {
            WeapData wd = PlayerData.Instance.GetWeapData((DataType)item.Key);
            // A saved level of 0 or below is treated as level 1. For example, a never-upgraded
            // weapon with lvl 0 gets its level 1 stats.
            int curLvl = wd.lvl > 0 ? wd.lvl : 1;
            curWeapLvlsDic[item.Key] = CSVDataInfo.GetWPInfo(item.Key, curLvl);
        }
    }

    /// <summary>
    /// 获取当前武器等级
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
	public WeapLevel GetCurWeapLvl(int id)
    {
        // Reads with the indexer, so an id missing from the table built by InitWeap throws instead
        // of returning a default.
        return curWeapLvlsDic[id];
    }



    #region 武器相关数据

    /// <summary>
    /// 初始武器列表（初始选择给用户的三种武器）
    /// </summary>
    List<int> startWeapId = new List<int>();

    /// <summary>
    /// 存储武器图片
    /// </summary>
    Dictionary<string, Sprite> texDic = new Dictionary<string, Sprite>();

    public void AddStartWeap(List<DataType> dts)
    {
        // Replaces the previous start set rather than adding to it. The ids are stored as ints, so
        // GetLowBoxWeap can compare them with WeapInfo.id.
        startWeapId.Clear();
        for (int i = 0; i < dts.Count; i++)
        {
            startWeapId.Add((int)dts[i]);
        }
    }

    /// <summary>
    /// 取初始武器列表
    /// </summary>
    /// <returns></returns>
    public List<int> GetStartWeap()
    {
        // Returns the live list, so changes the caller makes show up in GetLowBoxWeap.
        return startWeapId;
    }

    /// <summary>
    /// 加载武器图片
    /// </summary>
    /// <param name="path"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public Sprite LoadTex(string path, string name)
    {
        // The cache is keyed by name only: two paths that end in the same name share one sprite. A
        // failed load is stored as null, and later calls return that null without trying the load
        // again.
        if (!texDic.ContainsKey(name))
        {
            texDic[name] = Resources.Load<Sprite>(path + name);
        }
        return texDic[name];
    }
    /// <summary>
    /// 初始化
    /// </summary>
    public void ClearPower()
    {
        // Resets only the current power; powerTotal always comes from the global table.
        powerNow = 0;
    }
    /// <summary>
    /// 取能量进度描述
    /// </summary>
    /// <returns></returns>
	public string GetPowerProcessDesc()
    {
        // The shown count is capped at the total, while GetPowerProcess is not capped. For
        // example, powerNow 120 with a total of 100 shows "100/100".
        return string.Format("{0}/{1}", powerNow < powerTotal ? powerNow : powerTotal, powerTotal);
    }
    /// <summary>
    /// 取能量进度
    /// </summary>
    /// <returns></returns>
	public float GetPowerProcess()
    {
        // Not clamped: 120 of 100 gives 1.2. A total of 0 makes the float division give Infinity,
        // or NaN when powerNow is also 0.
        return (float)powerNow / (float)powerTotal;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void ClearWeap()
    {
        // Empties both the carried ammo and the loaded wallet ammo. Level data and the shot and
        // pickup counters are kept.
        weapNumDic.Clear();
        weapWalletBulletNumDic.Clear();
    }

    /// <summary>
    /// 得到所有武器是否过解锁
    /// </summary>
    /// <returns></returns>
    public List<WeapLevel> GetUnLockWeaps()
    {
        // Each unlocked weapon is looked up at its saved level as it is, with none of the level 1
        // fallback that InitWeap applies.
        List<WeapLevel> wls = new List<WeapLevel>();
        foreach (var item in CSVDataInfo.MweapL)
        {
            if (IsUnLockWeap((DataType)item.Key))
            {
                WeapData wd = PlayerData.Instance.GetWeapData((DataType)item.Key);
                wls.Add(CSVDataInfo.GetWPInfo(item.Key, wd.lvl));
            }
        }
        return wls;
    }

    /// <summary>
    /// 得到没有解锁的武器
    /// </summary>
    /// <returns></returns>
	public List<WeapLevel> GetLockWeaps()
    {
        List<WeapLevel> wls = new List<WeapLevel>();
        foreach (var item in CSVDataInfo.MweapL)
        {
            // MachineGun is never offered as a locked weapon, even when player data reports it
            // locked.
            if (!IsUnLockWeap((DataType)item.Key) && item.Key != (int)DataType.MachineGun)
            {
                // Locked weapons are always shown with their level 1 stats.
                wls.Add(CSVDataInfo.GetWPInfo(item.Key, 1));
            }
        }
        return wls;
    }

    /// <summary>
    /// 是否解锁武器
    /// </summary>
    /// <param name="dt"></param>
    /// <returns></returns>
	public bool IsUnLockWeap(DataType dt)
    {
        // Delegates to the unlock state saved in player data; nothing is cached here.
        return PlayerData.Instance.IsUnLockWeap(dt);
    }
    /// <summary>
    /// 取低级箱子武器
    /// </summary>
    /// <returns></returns>
    public List<WeapInfo> GetLowBoxWeap()
    {
        // Keeps only the weapon entries whose id is in the start set from AddStartWeap, minus
        // MachineGun. The result is empty until AddStartWeap has been called.
        return CSVDataInfo.MWeapInfo.FindAll(it => startWeapId.Contains(it.id) && it.id != (int)DataType.MachineGun);//匕首武器除外
    }

    #endregion

    /// <summary>
    /// 是否新模型武器
    /// </summary>
    /// <param name="dt"></param>
    /// <returns></returns>
    public bool IsNewWeapModel(DataType dt)
    {
        // The enum's default value is listed here as well, so an unset DataType also counts as the
        // new model.
        if (dt == default(DataType) || dt == DataType.AK47 || dt == DataType.M16 || dt == DataType.TangMu || dt == DataType.Shotgun || dt == DataType.G_1911 || dt == DataType.G_zuolun)//机枪、ak、m16、唐穆、shot_gun、G_1911、G_zuolun
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 将身上的子弹装填到武器钱包中
    /// </summary>
    public void ToEquWeapWalletBullet()
    {
        // Works on a copy of the entries because each reload calls ChangeWeapNum, which writes to
        // weapNumDic; writing to the dictionary while enumerating it directly would throw.
        var list = weapNumDic.ToList();
        int count = list.Count;
        for (int i = 0; i < count; i++)
        {
            ToEquWeapWalletBullet(list[i].Key);//将子弹装填到武器钱包中
        }
    }

    /// <summary>
    /// 将武器num装填到武器钱包中
    /// </summary>
    public void ToEquWeapWalletBulletNum(DataType dt, int num = 1)
    {
        // A missing wallet entry starts at 0 so the addition below has something to add to.
        if (!weapWalletBulletNumDic.ContainsKey(dt))
        {
            weapWalletBulletNumDic[dt] = 0;
        }
        var newNum = weapWalletBulletNumDic[dt] + num;
        // The wallet is capped at the weapon's showBullet. For example, with showBullet 10, wallet
        // 8 and num 5, the wallet ends at 10, yet all 5 are still taken from the carried ammo on
        // the next line.
        weapWalletBulletNumDic[dt] = Mathf.Clamp(newNum, 0, GetCurWeapLvl((int)dt).showBullet);
        // Takes the same amount from the carried ammo, so together the two tables act as reserve
        // plus loaded ammo.
        ChangeWeapNum(dt, -num);
    }

    /// <summary>
    /// 将武器装填到武器钱包中
    /// </summary>
    public void ToEquWeapWalletBullet(DataType dt)
    {
        // Weapons with no carried entry have nothing to reload from.
        if (!weapNumDic.ContainsKey(dt))
        {
            return;
        }
        var bulletNum = weapNumDic[dt];
        var walletNum = GetWeapWalletBulletNum(dt);
        var showbullet = GetCurWeapLvl((int)dt).showBullet;
        // Room left in the wallet. With showBullet 10 and 3 already loaded, the room is 7.
        var maxCanToAddNum = showbullet - walletNum;
        // Moves the smaller of room and carried ammo. For example, room 7 with 20 carried moves 7,
        // leaving 10 loaded and 13 carried; room 7 with 4 carried moves 4.
        var isToNum = Mathf.Min(maxCanToAddNum, bulletNum);
        // Zero or negative amounts are skipped, so a full wallet or an empty reserve never changes
        // either table.
        if (isToNum > 0)
        {
            ToEquWeapWalletBulletNum(dt, isToNum);
        }
    }



    /// <summary>
    /// 能否添加到武器钱包中
    /// </summary>
    /// <returns></returns>
    public int GetCanAddBulletNum(DataType type)
    {
        // Same sum as ToEquWeapWalletBullet but without moving anything, so callers can show or
        // test the amount first.
        var walletNum = GetWeapWalletBulletNum(type);
        var showbullet = GetCurWeapLvl((int)type).showBullet;
        var maxCanToAddNum = showbullet - walletNum;
        // Takes the smaller of the wallet's free room and the carried count (kept apart from the
        // wallet), and never goes below 0.
        var maxCanWeapNum = GetWeapNum(type);
        var isToNum = Mathf.Min(maxCanToAddNum, maxCanWeapNum);
        // A wallet already over its cap, for example after showBullet dropped, would give negative
        // room; this keeps the result at 0.
        if (isToNum < 0)
        {
            isToNum = 0;
        }
        return isToNum;
    }

    /// <summary>
    /// 得到武器钱包里子弹的数量
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
	public int GetWeapWalletBulletNum(DataType type)
    {
        // Absent weapons read as 0 loaded rounds instead of throwing.
        return weapWalletBulletNumDic.ContainsKey(type) ? weapWalletBulletNumDic[type] : 0;
    }

    /// <summary>
    /// 改变钱包里的武器数量
    /// </summary>
    /// <param name="type"></param>
    /// <param name="num"></param>
	public void ChangeWeapWalletBulletNum(DataType type, int num)
    {
        // MachineGun does not use the wallet here; its firing is covered by IsRunningFireTime.
        if (type == DataType.MachineGun)
        {
            return;
        }
        if (weapWalletBulletNumDic.ContainsKey(type))
        {
            weapWalletBulletNumDic[type] += num;
        }
        else
        {
            weapWalletBulletNumDic[type] = num;
        }
        // After the change, the wallet is clamped between 0 and showBullet. For example, firing 3
        // rounds with 2 loaded leaves 0, not -2.
        weapWalletBulletNumDic[type] = Mathf.Clamp(weapWalletBulletNumDic[type], 0, GetCurWeapLvl((int)type).showBullet);
        SingletonClass<EventMgr>.Instance.SendEvent(new GameEvent { eventName = "ChangeWeapBulletNum" });
        // When the wallet runs dry, one of two events follows: ToEquWeapWalletBullet if reserve
        // ammo is left, otherwise ChangeWeap so another weapon can be chosen.
        if(weapWalletBulletNumDic[type] == 0)
        {
            // Reads weapNumDic with the indexer, so this path expects the weapon to already have a
            // carried entry.
            if(weapNumDic[type] != 0)
            {
                SingletonClass<EventMgr>.Instance.SendEvent(new GameEvent { eventName = "ToEquWeapWalletBullet" });
            }
            else
            {
                SingletonClass<EventMgr>.Instance.SendEvent(new GameEvent { eventName = "ChangeWeap" });
            }
        }
        // A negative change counts as shots fired. The shots add to the shot counter, and the
        // current whole score goes to the req_13 distance check.
        if (num < 0)
        {
            ShootBulletNum(-num);
            ChangeTaskState(RequrementType.req_13, (int)Score, false);
        }
    }

    /// <summary>
    /// 是否武器钱包中还存在子弹
    /// </summary>
    /// <returns></returns>
	public bool IsEnoughBulletInWallet(DataType type)
    {
        // During the running-fire window the MachineGun always counts as loaded, whatever its
        // wallet entry holds.
        if (IsRunningFireTime && type == DataType.MachineGun)
        {
            return true;
        }

        // A weapon with no wallet entry counts as empty.
        return weapWalletBulletNumDic.ContainsKey(type) ? weapWalletBulletNumDic[type] > 0 : false;
    }

    /// <summary>
    /// 是否拥有武器（至少有一把其他武器、连射时间除外、当前武器钱包中含有子弹）
    /// </summary>
    /// <returns></returns>
    public bool HasWeap()
    {
        // True when any weapon has reserve ammo, any wallet holds rounds, or the running-fire
        // window is active.
        return weapNumDic.Any(it => it.Value > 0) || IsRunningFireTime || weapWalletBulletNumDic.Any(it => it.Value > 0);
    }

    /// <summary>
    /// 拥有的武器数量
    /// </summary>
    /// <returns></returns>
    public int GetWeapNum(DataType type)
    {
        // Absent weapons read as 0 carried rounds.
        return weapNumDic.ContainsKey(type) ? weapNumDic[type] : 0;
    }

    /// <summary>
    /// 拥有的武器
    /// </summary>
    /// <returns></returns>
	public bool IsEnoughWeap(DataType type)
    {
        // Same running-fire exception as IsEnoughBulletInWallet.
        if (IsRunningFireTime && type == DataType.MachineGun)
        {
            return true;
        }
        // Reserve ammo alone is enough, even with an empty wallet, because it can still be
        // reloaded.
        return GetWeapNum(type) > 0 || IsEnoughBulletInWallet(type);
    }

    public void ChangeWeapNum(DataType type, int num)
    {
        // For MachineGun the count is never stored: a change starts the running-fire window
        // instead, whatever the value of num.
        if (type == DataType.MachineGun)
        {
            // While the window is active a further pickup does nothing; it neither extends nor
            // restarts the timer.
            if (IsRunningFireTime)
            {
                return;
            }
            else
            {
                timer_RunningFire = Timer.createTimer("RunningFire");
                // The window's length comes from runningFireTime in the global table.
                // OnFireTimingEnd closes the window, and OnFireTimingUpdate passes progress on to
                // listeners.
                timer_RunningFire.startTiming(CSVDataInfo.GetGloData().runningFireTime, OnFireTimingEnd, OnFireTimingUpdate);
                IsRunningFireTime = true;
                // ChangeWeap is sent so listeners can switch to the machine gun straight away.
                SingletonClass<EventMgr>.Instance.SendEvent(new GameEvent { eventName = "ChangeWeap" });
            }
            return;
        }
        if (weapNumDic.ContainsKey(type))
        {
            weapNumDic[type] += num;
        }
        else
        {
            weapNumDic[type] = num;
        }
        // Reserve ammo is clamped between 0 and the level's maxBullet, so a large pickup fills up
        // to the cap and a large deduction stops at 0.
        weapNumDic[type] = Mathf.Clamp(weapNumDic[type], 0, GetCurWeapLvl((int)type).maxBullet);
        SingletonClass<EventMgr>.Instance.SendEvent(new GameEvent { eventName = "ChangeWeapBulletNum" });
        // Only gains count toward the pickup counter, and they count the amount asked for rather
        // than the clamped amount actually stored.
        if (num > 0)
        {
            PickUpBulletNum(num);
        }
    }

    /// <summary>
    /// 杀死武器多少的敌人
    /// </summary>
    /// <param name="num"></param>
    public void ShootBulletNum(int num)
    {
        // Grows with each shot reported by ChangeWeapWalletBulletNum. ClearWeapNum resets it.
        mshootWeapNum += num;
    }

    /// <summary>
    /// 获得多少武器
    /// </summary>
    public void PickUpBulletNum(int num)
    {
        mpickUpWeapNum += num;
    }


    /// <summary>
    /// Ratio of rounds shot to rounds picked up. For example, 3 shot of 6 picked up gives 0.5. With
    /// no pickups it returns 0 to avoid dividing by zero.
    /// </summary>
    public float GetShootByPickUpWeap()
    {
        if(mpickUpWeapNum == 0)
        {
            return 0;
        }
        return (float)mshootWeapNum / mpickUpWeapNum;
    }

    /// <summary>
    /// 是否处于武器增益状态
    /// </summary>
    public bool isOnBuffing = false;

    /// <summary>
    /// Multiplier for weapon effects: 1.5 while isOnBuffing is set, otherwise 1.
    /// </summary>
    public float WeapBuffP()
    {
        if(isOnBuffing)
        {
            return 1.5f;
        }
        return 1f;
    }

    /// <summary>
    /// Ends the running-fire window, so the MachineGun exceptions in IsEnoughWeap and HasWeap no
    /// longer apply.
    /// </summary>
    void OnFireTimingEnd()
    {
        IsRunningFireTime = false;
        SingletonClass<EventMgr>.Instance.SendEvent(new GameEvent { eventName = "OnFireTimeEnd" });
    }
    /// <summary>
    /// Passes the timer's progress value on unchanged as the event data.
    /// </summary>
    void OnFireTimingUpdate(float p)
    {
        SingletonClass<EventMgr>.Instance.SendEvent(new GameEvent { eventName = "OnFireTimeRefresh", data = p });
    }


    /// <summary>
    /// 添加地形
    /// </summary>
    /// <param name="tb"></param>
    public void AddTerrian(TerrainBase tb)
    {
        // Tiles are keyed by their position string, so a second tile at the same position replaces
        // the first in the map.
        allTerrianDic[GetMapID(tb.GetSelfPos())] = tb;
    }

    /// <summary>
    /// 进入地形
    /// </summary>
    /// <param name="tb"></param>
    public void EnterTerrian(TerrainBase tb)
    {
        // Only sets the current tile; no neighbours are cloned here, unlike InsTerrain.
        curTerrain = tb;
        //刷新地形组
        SingletonClass<EventMgr>.Instance.SendEvent(new GameEvent { eventName = "RefreshMapGroupIndex" });
    }

    /// <summary>
    /// 是否已经存在地形
    /// </summary>
    /// <param name="posIndex"></param>
    /// <returns></returns>
    public bool IsExistTerrain(Vector3 posIndex)
    {
        // A key that is present but holds null counts as free. GetMapID is called twice with the
        // same vector and gives the same key.
        return allTerrianDic.ContainsKey(GetMapID(posIndex)) && allTerrianDic[GetMapID(posIndex)] != null;
    }

    /// <summary>
    /// 清除获取的武器
    /// </summary>
    public void ClearWeapNum()
    {
        // Resets the counters used by GetShootByPickUpWeap; the ammo tables are not touched.
        mshootWeapNum = 0;
        mpickUpWeapNum = 0;
    }

    /// <summary>
    /// 开始游戏
    /// </summary>
    public void StartGame()
    {
        // Resets the exit side, combo, power, the req_13 distance tracking and running fire for a
        // new run. Weapons and task progress are left as they are, because StartLVL and ClearWeap
        // handle those.
        lastExitSide = TerrainBase.TerrainSide.Forward;
        killEnemyNum = 0;
        killEnemyNumContinue = 0;
        runMaxDis_notShoot_temp = 0;
        runMaxDis_notShoot = 0;
        powerNow = 0;
        IsRunningFireTime = false;

        gameState = GameState.Start;
        // Writes the field directly rather than through Score, so no RefreshScore event is sent on
        // reset.
        score = 0;
        SetEasyJoyState(true);
    }

    /// <summary>
    /// 结束游戏
    /// </summary>
    public void EndGame()
    {
        // Only the flag is cleared; the running-fire timer is not stopped here.
        IsRunningFireTime = false;
        gameState = GameState.End;
        SetEasyJoyState(false);
        // Reports req_5 once, with value 1, if any weapon still has reserve ammo at the end, then
        // stops looking.
        foreach (var item in weapNumDic)
        {
            if (item.Value != 0)
            {
                ChangeTaskState(RequrementType.req_5, 1, false);
                break;
            }
        }
        // Weapons are cleared after the check above, which needs their counts.
        ClearWeap();
    }
    public EasyJoystick easyJoy;

    /// <summary>
    /// 设置轮盘状态
    /// </summary>
    /// <param name="state"></param>
    public void SetEasyJoyState(bool state)
    {
        // The joystick reference is optional; with none assigned the call does nothing.
        if (easyJoy != null)
        {
            easyJoy.visible = state;
        }
    }

    /// <summary>
    /// 清除场景数据
    /// </summary>
    public void Clear()
    {
        // Only the lists are emptied: the enemies, tiles and pooled objects themselves are not
        // destroyed here.
        allEnemyObjs.Clear();
        allTerrianDic.Clear();
        pools.Clear();
    }

    /// <summary>
    /// 能量增加
    /// </summary>
    /// <param name="num"></param>
    public void AddPower(int num)
    {
        // Power is not capped here; the cap appears only in the text from GetPowerProcessDesc.
        powerNow += num;
    }

    /// <summary>
    /// 增加杀死敌人数量
    /// </summary>
    /// <param name="num"></param>
	public void KillEnemy(int num)
    {
        killEnemyNum += num;
        // The combo counter keeps rising until the combo timer runs out without a new kill.
        killEnemyNumContinue += num;
        // The first kill creates the combo timer. Later kills restart it, with a duration looked
        // up for the new combo count, so a longer combo can have a different window.
        if (timer_KillEnemyContinue == null)
        {
            timer_KillEnemyContinue = Timer.createTimer("KillEnemyContinue");
            timer_KillEnemyContinue.startTiming(CSVDataInfo.GetKillEnemy(killEnemyNumContinue).time, OnkillEnemyNumContinueTimerEnd);
        }
        else
        {
            timer_KillEnemyContinue.reStartTimer(CSVDataInfo.GetKillEnemy(killEnemyNumContinue).time);
        }
        // The power gained also depends on the combo count. For example, the third kill in a combo
        // uses the third entry's power.
        AddPower(CSVDataInfo.GetKillEnemy(killEnemyNumContinue).power);
        SingletonClass<EventMgr>.Instance.SendEvent(new GameEvent { eventName = "OnKillEnemy" });
        // req_1 is sent the run's total kills, and SaveReqData keeps the highest value it has
        // seen.
        ChangeTaskState(RequrementType.req_1, killEnemyNum, false);
        // The timed kill window is tracked only when the level has an unfinished req_4 task.
        if (curC_Req.ContainsKey((int)RequrementType.req_4) && curC_Req[(int)RequrementType.req_4].complete == 0)
        {
            if (timer_KillEnemyInTimes == null)
            {
                timer_KillEnemyInTimes = Timer.createTimer("timer_KillEnemyInTimes");
                // The window length is the task's target2 value. OnKillInTimesEnd clears the count
                // when the window runs out.
                timer_KillEnemyInTimes.startTiming(curC_Req[(int)RequrementType.req_4].target2, OnKillInTimesEnd);
            }
            // When IsTimer reports true, the kill joins the current window; otherwise the timer is
            // restarted before the kill is counted, which opens a new window.
            if (timer_KillEnemyInTimes.IsTimer)
            {
                killNumInTiems += num;
            }
            else
            {
                timer_KillEnemyInTimes.reStartTimer();
                killNumInTiems += num;
            }
            ChangeTaskState(RequrementType.req_4, killNumInTiems, false);
        }
    }

    /// <summary>
    /// Created on the first kill that counts toward req_4 and reused after that.
    /// </summary>
    Timer timer_KillEnemyInTimes;
    /// <summary>
    /// Kills counted in the current req_4 window. OnKillInTimesEnd sets it back to 0.
    /// </summary>
    int killNumInTiems = 0;
    void OnKillInTimesEnd()
    {
        killNumInTiems = 0;
    }

    /// <summary>
    /// 连杀倒计时结束
    /// </summary>
    void OnkillEnemyNumContinueTimerEnd()
    {
        // The combo length is reported to req_14 before it is reset, so the task sees the full
        // combo.
        ChangeTaskState(RequrementType.req_14, killEnemyNumContinue, false);
        killEnemyNumContinue = 0;
        SingletonClass<EventMgr>.Instance.SendEvent(new GameEvent { eventName = "OnKillEnemyTimeEnd" });
    }

    /// <summary>
    /// 杀死隐藏的所有敌人
    /// </summary>
    public void DeleteAllEnemy()
    {
        // Dead entries that are not null still get ByShooted; null entries are skipped.
        for (int i = 0; i < allEnemyObjs.Count; i++)
        {
            if (allEnemyObjs[i] != null)
            {
                allEnemyObjs[i].ByShooted(ObjName.BloodSplatEffect, -1f);
            }
        }
        Singleton<SoundManager>.Instance.PlayOneShoot("killAll");
        // The effect appears in front of and above the player, using offsets from the global data.
        // A missing prefab gives null, and that case is checked next.
        GameObject go = LoadObj("Prefabs/Effect/", ObjName.Eff_DeleteAllEnemy.ToString(), playerPos + new Vector3(0, CSVDataInfo.GetGloData().kill_allEnemyHigh, CSVDataInfo.GetGloData().kill_allEnemyDis));
        if (go != null)
        {
            // The effect object is destroyed after 5 seconds.
            GameObject.Destroy(go, 5);
        }
    }


    #region 地形

    /// <summary>
    /// 对象池中存储的根对象
    /// </summary>
    Transform parentObj;


    /// <summary>
    /// 插入新地形
    /// </summary>
    /// <param name="terr"></param>
    /// <param name="side"></param>
    /// <param name="otherPos"></param>
    public void InsTerrain(TerrainBase terr, TerrainBase.TerrainSide side, Vector3 otherPos)
    {
        // The tile and trigger position are stored before the null check, so a null tile still
        // overwrites curTerrain.
        curTerrain = terr;
        playerTrggerPos = otherPos;
        if (curTerrain == null)
        {
            Debug.Log("curTerrain is null !");
            return;
        }
        // The entry point decides which neighbours to build. For example, entering past the left
        // and forward markers clones the left-forward diagonal, then the left tile, then the
        // forward tile.
        switch (GetArea(otherPos))
        {
            case EnterArea.center:
                break;
            case EnterArea.forward:
                CloneTerrain(TerrainBase.TerrainSide.Forward);
                break;
            case EnterArea.left:
                CloneTerrain(TerrainBase.TerrainSide.Left);
                break;
            case EnterArea.left_forward:
                CloneTerrain(TerrainBase.TerrainSide.Left_Forwar);
                CloneTerrain(TerrainBase.TerrainSide.Left);
                CloneTerrain(TerrainBase.TerrainSide.Forward);
                break;
            case EnterArea.right:
                CloneTerrain(TerrainBase.TerrainSide.Right);
                break;
            case EnterArea.right_forward:
                CloneTerrain(TerrainBase.TerrainSide.Right_Forward);
                CloneTerrain(TerrainBase.TerrainSide.Right);
                CloneTerrain(TerrainBase.TerrainSide.Forward);
                break;
        }
    }

    /// <summary>
    /// 出入区域
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    EnterArea GetArea(Vector3 pos)
    {
        // The areas are tested in this order: left, then right, then forward. For example, x below
        // the left marker with z past the forward marker gives left_forward. A point inside all
        // three markers gives center, and then no tile is cloned.
        if (pos.x < curTerrain.box_left.position.x)
        {
            if (pos.z > curTerrain.box_forward.position.z)
            {
                return EnterArea.left_forward;
            }
            return EnterArea.left;
        }
        else if (pos.x > curTerrain.box_right.position.x)
        {
            if (pos.z > curTerrain.box_forward.position.z)
            {
                return EnterArea.right_forward;
            }
            return EnterArea.right;
        }
        else if (pos.z > curTerrain.box_forward.position.z)
        {
            return EnterArea.forward;
        }
        return EnterArea.center;
    }

    /// <summary>
    /// 克隆新的地形
    /// </summary>
    /// <param name="side">克隆地形出入图位置</param>
    /// <returns></returns>
    void CloneTerrain(TerrainBase.TerrainSide side)
    {
        //取地形出口位置
        Vector3 oldPos = curTerrain.GetPos(side);
        //克隆地形出口位置
        Vector3 newPos = curTerrain.GetPos(side, oldPos);

        // If a tile already sits at the target position, nothing is built.
        string id = GetMapID(newPos);
        if (allTerrianDic.ContainsKey(id) && allTerrianDic[id] != null)
        {
            return;
        }

        Map newMap = null;
        int newMapGroupIndex = 0;
        MapGroup newMapGroup = null;
        MapEnemy newMapEnemy = null;
        C_MapGroup newC_MapGroup = null;
        // Side tiles (Left and Right) keep the current map group. Forward tiles, corners included,
        // move on to the next group index.
        if (side == TerrainBase.TerrainSide.Left || side == TerrainBase.TerrainSide.Right)
        {
            newMap = curMap;
            newMapGroupIndex = curTerrain.mapGroupIndex;
            newMapGroup = curTerrain.mMapGroup;
            newC_MapGroup = curTerrain.c_mMapGroup;
            newMapEnemy = curTerrain.mMapEnemy;
        }
        else
        {
            // The forward and diagonal sides both advance the group index by one, so a corner tile
            // uses the next group's map and enemy table.
            newMapGroupIndex = curTerrain.mapGroupIndex + 1;
            if (gameModel == GameModel.Infinite)
            {
                // Infinite mode draws the map and enemy table from the endless group table.
                newMapGroup = CSVDataInfo.GetGroupMapIndex(newMapGroupIndex);
                newMap = CSVDataInfo.GetCurMap(newMapGroup.GetGroupMapIndex());
                newMapEnemy = CSVDataInfo.GetCurMapEnemy(newMapGroup.GetEnemyMapIndex());
            }
            else
            {
                // Other modes use the level's group ranges, so StartLVL must have run first.
                newC_MapGroup = GetCur_C_MapGroup(newMapGroupIndex);
                newMap = CSVDataInfo.GetCurMap(newC_MapGroup.GetGroupMapIndex());
                newMapEnemy = CSVDataInfo.GetCurMapEnemy(newC_MapGroup.GetEnemyMapIndex());
            }
        }
        // The tile comes from the pool under the map's model name; a failed load gives null, which
        // GetComponent here does not guard against.
        GameObject go = LoadObj("Prefabs/Terrain/", newMap.GetModelName());
        TerrainBase tb = go.GetComponent<TerrainBase>();
        // Positions the new tile against the exit position of the current tile.
        tb.SetPos(side, oldPos);
        tb.mMap = newMap;
        tb.mMapGroup = newMapGroup;
        tb.c_mMapGroup = newC_MapGroup;
        // The current tile records the enemy table of the tile that follows it. nextMapEnemy in
        // Infinite mode reads this value, and the placed tile's own table until one follows it.
        this.curTerrain.nextMapEnemy = newMapEnemy;
        tb.mMapEnemy = newMapEnemy;
        // The new tile has no recorded successor yet, so nextMapEnemy falls back to its own table
        // until one is cloned from it.
        tb.nextMapEnemy = null;
        // Init is handed the group index chosen above, which curMapGroupIndex and the next clone
        // will read.
        tb.Init(newMapGroupIndex);
        // Checked again after positioning, because the tile's actual position can give a different
        // key than the one checked before loading.
        string selfId = GetMapID(tb.GetSelfPos());
        if (allTerrianDic.ContainsKey(selfId) && allTerrianDic[selfId] != null)
        {
            // The duplicate goes back to the pool, but the current tile keeps the enemy table
            // assigned above.
            PushObj(go);
            Debug.Log("already exist !");
            return;
        }
        // The player transform is set only on tiles that stay in the map.
        tb.target = playerTran;
        allTerrianDic[selfId] = tb;
    }


    /// <summary>
    /// 删除地形
    /// </summary>
    /// <param name="tb"></param>
    public void RemoveTerr(TerrainBase tb)
    {
        // Uses the tile's current position, so the tile must still be where it was registered.
        RemoveTerr(GetMapID(tb.GetSelfPos()));
    }


    /// <summary>
    /// 删除地形
    /// </summary>
    /// <param name="key"></param>
    public void RemoveTerr(string key)
    {
        // The key must be present, because the indexer throws otherwise. The object is pooled
        // before its entry is removed.
        PushObj(allTerrianDic[key].gameObject);
        allTerrianDic.Remove(key);
    }

    /// <summary>
    /// 取地形坐标索引
    /// </summary>
    /// <returns></returns>
    public string GetMapID(Vector3 vec3)
    {
        // Builds the key from the default string form of each coordinate. For example, (10, 0, 20)
        // gives "10_0_20", so positions match only when they format identically.
        return string.Format("{0}_{1}_{2}", vec3.x, vec3.y, vec3.z);
    }
    #endregion

    #region 怪物

    public List<EnemyBase> GetAllLiveEnemy()
    {
        // Builds a new list each call, leaving out destroyed entries and enemies marked dead.
        return allEnemyObjs.FindAll(it => it != null && !it.IsDied);
    }

    /// <summary>
    /// 敌人被删除
    /// </summary>
    /// <param name="obj"></param>
    public void RemoveEnemy(EnemyBase obj)
    {
        // Removes only the first match, so an enemy added twice stays listed once.
        if (allEnemyObjs.Contains(obj))
        {
            allEnemyObjs.Remove(obj);
        }
    }
    /// <summary>
    /// 增加一个敌人
    /// </summary>
    /// <param name="obj"></param>
    public void AddEnemy(EnemyBase obj)
    {
        // Duplicates are not checked, so each AddEnemy needs a matching RemoveEnemy.
        allEnemyObjs.Add(obj);
    }
    #endregion

    #region 对象池

    /// <summary>
    /// 实例化对象
    /// </summary>
    /// <param name="path"></param>
    /// <param name="name"></param>
    /// <param name="pos"></param>
    /// <returns></returns>
    public GameObject LoadObj(string path, string name, Vector3 pos)
    {
        // The position is set after the object has been activated, and only when the load
        // succeeded.
        GameObject go = LoadObj(path, name);
        if (go != null)
        {
            go.transform.position = pos;
        }
        return go;
    }

    /// <summary>
    /// 实例化对象
    /// </summary>
    /// <param name="path"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public GameObject LoadObj(string path, string name)
    {
        // Passing null lets InsObj use the shared "pool" root as the parent.
        return LoadObj(path, name, null);
    }
    /// <summary>
    /// 实例化对象
    /// </summary>
    /// <param name="path"></param>
    /// <param name="name"></param>
    /// <param name="parent"></param>
    /// <returns></returns>
    public GameObject LoadObj(string path, string name, Transform parent)
    {
        // The prefab cache is keyed by name alone, so the path is used only on the first load of
        // each name.
        string realName = path + name;
        // A cached null is loaded again, so a prefab missing before can still appear later.
        if (!loadedPreObjDic.ContainsKey(name) || loadedPreObjDic[name] == null)
        {
            loadedPreObjDic[name] = Resources.Load<GameObject>(realName);
        }
        if (loadedPreObjDic[name] == null)
        {
            return null;
        }
        if (!pools.ContainsKey(name))
        {
            var gameobj = InsObj(name, parent);
            pools[name] = new List<GameObject>();
            pools[name].Add(gameobj);
        }
        else
        {
            // Entries destroyed outside the pool are dropped from the front until a live object or
            // an empty list remains.
            while (pools[name].Count != 0 && pools[name][0] == null)
            {
                pools[name].RemoveAt(0);
            }
            // When the pool is empty a fresh copy is made; the parent argument only applies to
            // such new copies, and reused objects keep their current parent.
            if (pools[name].Count == 0)
            {
                var gameobj = InsObj(name, parent);
                pools[name].Add(gameobj);
            }
        }
        GameObject go = pools[name][0];
        // Renaming to the bare name is what lets PushObj file the object back under the same key.
        go.name = name;
        pools[name].Remove(go);
        go.SetActive(true);
        return go;
    }

    /// <summary>
    /// 实例化对象
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    GameObject InsObj(string name, Transform parent = null)
    {
        // New copies start at the origin with the prefab's own rotation.
        GameObject go = GameObject.Instantiate(loadedPreObjDic[name], Vector3.zero, loadedPreObjDic[name].transform.rotation) as GameObject;
        if (parentObj == null)
        {
            // The shared root is created on first use. It is part of the scene, and Clear does not
            // reset this reference.
            parentObj = new GameObject("pool").transform;
        }
        go.transform.SetParent(parent == null ? parentObj : parent);
        return go;
    }

    /// <summary>
    /// 设置游戏物体
    /// </summary>
    /// <param name="name"></param>
    /// <param name="obj"></param>
    public void SetLoadedPreObjDic(string name, GameObject obj)
    {
        // Registers an already existing object as the prefab for that name, so later LoadObj calls
        // clone it instead of loading it from Resources.
        loadedPreObjDic[name] = obj;
    }
    /// <summary>
    /// 回收对象
    /// </summary>
    /// <param name="obj"></param>
    public void PushObj(GameObject obj)
    {
        // Objects are filed under their current name; anything not renamed by LoadObj lands in a
        // pool list of its own.
        obj.SetActive(false);
        if (!pools.ContainsKey(obj.name))
        {
            pools[obj.name] = new List<GameObject>();
        }
        pools[obj.name].Add(obj);
    }
    #endregion

    #region 减速带UI适配辅助
    /// <summary>
	/// 屏幕缩放大小
	/// </summary>
	float _curScreenScale = 0;
    /// <summary>
    /// 减速带UI适配
    /// </summary>
    /// <returns></returns>
    public float CurScreenScale()
    {
        // 0 marks the value as not yet computed. After the first call the result is reused, so
        // later changes to screen size are ignored.
        if (_curScreenScale != 0)
        {
            return _curScreenScale;
        }
        //1777:1000
        //1920:1080
        float designAspect = 1.7777778f;
        float screenAspect = (float)Screen.width / Screen.height;
        //得到比例差
        _curScreenScale = screenAspect / designAspect;
        return _curScreenScale;
    }
    #endregion
    /// <summary>
    /// 是否点击到UI
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    public bool IsPointerOverGameObject(Vector3 pos)
    {
        // Casts one pointer at the given screen position against every raycaster in the current
        // EventSystem.
        UnityEngine.EventSystems.PointerEventData eventData = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        eventData.pressPosition = pos;
        eventData.position = pos;
        List<UnityEngine.EventSystems.RaycastResult> list = new List<UnityEngine.EventSystems.RaycastResult>();
        UnityEngine.EventSystems.EventSystem.current.RaycastAll(eventData, list);
        // Any hit at all counts, whatever the object hit.
        return list.Count > 0;
    }

    /// <summary>
    /// 是否点击到UI
    /// </summary>
    /// <returns></returns>
    public bool IsPointerOverGameObject()
    {
        UnityEngine.EventSystems.PointerEventData eventData = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        // Only touches are checked; with no touches, such as mouse input, the result is false.
        int length = Input.touchCount;
        for (int i = 0; i < length; i++)
        {
            Touch to = Input.GetTouch(i);
            eventData.pressPosition = to.position;
            eventData.position = to.position;
            List<UnityEngine.EventSystems.RaycastResult> list = new List<UnityEngine.EventSystems.RaycastResult>();
            UnityEngine.EventSystems.EventSystem.current.RaycastAll(eventData, list);
            // Returns as soon as any touch hits a raycast target.
            if (list.Count > 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 加载预生成对象晴单
    /// </summary>
    /// <param name="path"></param>
    /// <param name="name"></param>
    public void LoadPrefabsPre(string path, string name)
    {
        // Fills the prefab cache without making an instance, so a later LoadObj skips the
        // Resources load.
        string realName = path + name;
        if (!loadedPreObjDic.ContainsKey(name) || loadedPreObjDic[name] == null)
        {
            loadedPreObjDic[name] = Resources.Load<GameObject>(realName);
        }
    }
    /// <summary>
    /// 取文本
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
	public string GetText(int index)
    {
        // Text entries store commas as "%c", which is turned back into "," here.
        return CSVDataInfo.GetText(curLanguageType, index).Replace("%c", ",");
    }

    /// <summary>
    /// 取随机索引
    /// </summary>
    /// <param name="weights"></param>
    /// <returns></returns>
    public int GetRandIndex(List<int> weights)
    {
        // Picks an index with chance proportional to its weight.
        int sum = weights.Sum();
        int newSum = 0;
        // p runs from 0 up to sum - 1, because the int overload of Random.Range leaves out the
        // upper bound.
        int p = UnityEngine.Random.Range(0, sum);
        int index = 0;
        for (int i = 0; i < weights.Count; i++)
        {
            newSum += weights[i];
            // For example, with weights [2, 3, 5] and p = 4 the running sums are 2 and then 5, so
            // index 1 is chosen. If no running sum ever exceeds p, as with all-zero weights, index
            // 0 is returned.
            if (p < newSum)
            {
                index = i;
                break;
            }
        }
        return index;
    }

    /// <summary>
    /// 记录武器击杀数量
    /// </summary>
    /// <param name="wi"></param>
    /// <param name="num"></param>
    public void KillEnemyForWeap(WeapInfo wi, int num)
    {
        // Each weapon type feeds its own kill task, from req_6 to req_9. The counts are added up,
        // and other types are ignored.
        switch ((WeapType)wi.weaponType)
        {
            case WeapType.t1:
                ChangeTaskState(RequrementType.req_6, num, true);
                break;
            case WeapType.t2:
                ChangeTaskState(RequrementType.req_7, num, true);
                break;
            case WeapType.t3:
                ChangeTaskState(RequrementType.req_8, num, true);
                break;
            case WeapType.t4:
                ChangeTaskState(RequrementType.req_9, num, true);
                break;
        }
    }

    /// <summary>
    /// 改变任务过程
    /// </summary>
    /// <param name="rt"></param>
    /// <param name="num"></param>
    public void ChangeTaskState(RequrementType rt, int num, bool isAdd)
    {
        switch (rt)
        {
            // These requirements go straight to SaveReqData; isAdd decides between adding to the
            // stored value and keeping the maximum.
            case RequrementType.req_0://疾跑通过x关
            case RequrementType.req_1://累积杀敌x个
            case RequrementType.req_3://杀死x个敌人解救公主
            case RequrementType.req_4://x秒内杀死多少个怪物
            case RequrementType.req_5://没有使用武器通过x关
            case RequrementType.req_6://使用刀杀死x个敌人
            case RequrementType.req_7://使用手枪杀死x个敌人
            case RequrementType.req_8://使用子弹杀死敌人
            case RequrementType.req_9://使用物理杀死敌人
            case RequrementType.req_10://完成关卡 
            case RequrementType.req_11://获得物品
            case RequrementType.req_14://其中x关内杀x人

                //成就，任务过程
                SaveReqData(rt, num, isAdd);
                break;
            // req_12 is accepted but nothing is recorded for it.
            case RequrementType.req_12://累积获得x颗钻石
                break;
            case RequrementType.req_13://购买MP5后连续x米没有射击
                // num is the current score, and the gap since the score at the previous shot is
                // the distance run without shooting. For example, shots at 120 and 150 give gaps
                // of 120 and 30.
                int notShootDis = num - runMaxDis_notShoot_temp;
                // Only a new longest gap is saved, so the 30 above changes nothing while the
                // record is 120.
                if (notShootDis > runMaxDis_notShoot)
                {
                    runMaxDis_notShoot = notShootDis;
                    SaveReqData(rt, runMaxDis_notShoot, isAdd);
                }
                // The reference always moves up to the score of this shot, even when no record is
                // set.
                runMaxDis_notShoot_temp = num;
                break;

        }
    }

    /// <summary>
    /// Score at the previous shot. StartGame resets it to 0.
    /// </summary>
    int runMaxDis_notShoot_temp = 0;

    /// <summary>
    /// Longest score gap between shots in this run.
    /// </summary>
    int runMaxDis_notShoot = 0;

    /// <summary>
    /// 保存
    /// </summary>
    /// <param name="rt"></param>
    /// <param name="num"></param>
    public void SaveReqData(RequrementType rt, int num, bool isAdd)
    {
        // Task progress is kept only in Lvl mode; other modes return at once.
        if (gameModel != GameModel.Lvl)
        {
            return;
        }
        // Requirements that are not part of the current level are ignored.
        if (curC_Req.ContainsKey((int)rt))
        {
            // A completed task is frozen, so later calls send no further events for it.
            if (curC_Req[(int)rt].complete == 1)
            {
                return;
            }
            if (!isAdd)
            {
                // For the non-adding case, only a higher value replaces the stored one, so counts
                // that repeat or go down have no effect.
                if (curC_Req[(int)rt].num < num)
                {
                    curC_Req[(int)rt].num = num;
                }
            }
            else
            {
                curC_Req[(int)rt].num += num;
            }
            // Reaching the target marks the task complete and sends Task_Completed with the
            // requirement id; otherwise Task_Changed is sent.
            if (curC_Req[(int)rt].num >= curC_Req[(int)rt].target)
            {
                curC_Req[(int)rt].complete = 1;
                SingletonClass<EventMgr>.Instance.SendEvent(new GameEvent { eventName = "Task_Completed", data = (int)rt });
            }
            else
            {
                SingletonClass<EventMgr>.Instance.SendEvent(new GameEvent { eventName = "Task_Changed", data = (int)rt });
            }
        }

    }

    /// <summary>
    /// 存储每局最后的任务数据
    /// </summary>
    public Dictionary<int, TaskProcess> curC_Req = new Dictionary<int, TaskProcess>();

    /// <summary>
    /// 取任务的过程
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public TaskProcess GetTaskProcess(int id)
    {
        // Returns null for requirements the level does not have.
        return curC_Req.ContainsKey(id) ? curC_Req[id] : null;
    }

    /// <summary>
    /// 游戏过程数据
    /// </summary>
    public void SaveGameData()
    {
        if (gameModel != GameModel.Lvl)
        {
            return;
        }
        // Only tasks newly completed this run are written; one already complete in player data is
        // left as it is.
        foreach (var item in curC_Req)
        {
            if (item.Value.num >= item.Value.target)
            {
                item.Value.complete = 1;
            }
            TaskProcess oldTP = PlayerData.Instance.GetTaskProcess(item.Value.lvl, (RequrementType)item.Value.id);
            if (oldTP.complete == 0 && item.Value.complete == 1)
            {
                PlayerData.Instance.SetTaskProcess(item.Value);
            }
        }
        // The level id is saved after the tasks, whatever progress was made.
        PlayerData.Instance.SaveChapterLVL(curLvlId);
    }

    /// <summary>
    /// Set by StartLVL; GetCur_C_MapGroup fails if it is read before then.
    /// </summary>
    List<C_MapGroup> CurAllC_MapGroup;

    /// <summary>
    /// 当前地图索引的地图块（c表）
    /// </summary>
    /// <param name="mapGroupIndex"></param>
    /// <returns></returns>
    public C_MapGroup GetCur_C_MapGroup(int mapGroupIndex)
    {
        // Each group covers startIndex up to but not including endIndex. For example, with ranges
        // [0,3) and [3,8), index 5 gives the second group.
        C_MapGroup cmg = CurAllC_MapGroup.Find(it => mapGroupIndex >= it.startIndex && mapGroupIndex < it.endIndex);
        if(cmg == null)
        {
            // An index outside every range falls back to the first group, so index 20 above gives
            // [0,3).
            return CurAllC_MapGroup[0];
        }
        return cmg;
    }

    /// <summary>
    /// 当前章节id
    /// </summary>
    public int curChapterId = 0;

    /// <summary>
    /// 当前关卡id
    /// </summary>
    public int curLvlId = 0;

    public C_Chapter cur_Chapter;

    public C_LVL cur_Lvl;

    /// <summary>
    /// 开始关卡
    /// </summary>
    /// <param name="chapterId"></param>
    /// <param name="lvlId"></param>
    public void StartLVL(int chapterId, int lvlId)
    {
        curChapterId = chapterId;
        curLvlId = lvlId;
        cur_Chapter = CSVDataInfo.GetChapter(chapterId);
        cur_Lvl = CSVDataInfo.GetC_LVL(lvlId);
        // The group list is replaced here, so all later terrain cloning outside Infinite mode
        // follows this level's ranges.
        CurAllC_MapGroup = CSVDataInfo.GetC_MapGroup(cur_Lvl.mapGroupID);
        //取当前关卡数据
        List<C_TaskGroup> c_TaskGroups = CSVDataInfo.GetTaskGroups(cur_Lvl.taskGroupID);
        // Emptied first, so only this level's requirements are tracked.
        curC_Req.Clear();
        for (int i = 0; i < c_TaskGroups.Count; i++)
        {
            // Starts from the saved progress and then overwrites the target and time limit with
            // this level's values; a requirement listed twice keeps the later entry.
            curC_Req[c_TaskGroups[i].requireID] = PlayerData.Instance.GetTaskProcess(lvlId, (RequrementType)c_TaskGroups[i].requireID);
            curC_Req[c_TaskGroups[i].requireID].target = c_TaskGroups[i].targetNum;
            curC_Req[c_TaskGroups[i].requireID].target2 = c_TaskGroups[i].targetTime;
        }
    }

    public bool IsGuidWeap()
    {
        // All four checks must pass: the guide flag equals 1, the pistol is level 1 with at least
        // 10 fragments, and the player has at least 500 gold.
        if (PlayerData.Instance.GetData(DataType.GuidWeap) == 1)
        {
            WeapData wd = PlayerData.Instance.GetWeapData(DataType.Pistol);
            if(wd.lvl == 1 && wd.fragmentCount >= 10 && PlayerData.Instance.GetData(DataType.Gold) >= 500)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Always returns false.
    /// </summary>
    public bool IsGuidLVLNight()
    {
        return false;
    }
    /// <summary>
    /// 取播放对话的速度
    /// </summary>
    /// <returns></returns>
	public float GetPlayDialogueSpeed()
    {
        // The dialogue speed depends only on the current language.
        return DialogueData.GetPlaySpeed(curLanguageType);
    }

    /// <summary>
    /// 出现触发
    /// </summary>
    /// <param name="mo"></param>
    public void EnterMapTrigger(MapObject mo)
    {
        switch (mo.objName)
        {
            case ObjName.Enemy1:
            case ObjName.Enemy2:
            case ObjName.Enemy3:
            case ObjName.Enemy4:
            case ObjName.Enemy5:
                //产生敌人
                if (PlayerControl.Instance != null)
                {
                    // The first five characters of the enum name are dropped to form the enemy
                    // key. For example, Enemy3 gives "3".
                    string key = mo.objName.ToString().Remove(0, 5);
                    EnemyInfo ei = CSVDataInfo.GetEnemyInfo(key);
                    // Nothing spawns unless a PlayerControl instance exists.
                    PlayerControl.Instance.ProduceEnemyMap(ei, GetMapObjectPosInTerrain(mo),mo);
                }
                break;
            case ObjName.Supply_JiaTeLin:
                if (PlayerControl.Instance != null)
                {
                    // Supply drops are placed half a unit above the ground point.
                    PlayerControl.Instance.Supply_BoxJiatelin(GetMapObjectPosInTerrain(mo) + Vector3.up * 0.5f);
                }
                break;
            case ObjName.Supply_Box:
                if (PlayerControl.Instance != null)
                {
                    PlayerControl.Instance.Supply_Box(GetMapObjectPosInTerrain(mo) + Vector3.up * 0.5f);
                }
                break;
            //房子
            case ObjName.House:
                // Houses trigger nothing.
                break;
        }
    }

    /// <summary>
    /// 取地图物体的位置
    /// </summary>
    /// <param name="mo"></param>
    /// <returns></returns>
    public Vector3 GetMapObjectPosInTerrain(MapObject mo)
    {
        // With a terrain set, the height comes from sampling it under the object; otherwise the
        // object is placed at height 0.
        if (Terrain_LVL != null)
        {
            return new Vector3(mo.transform.position.x, Terrain_LVL.SampleHeight(mo.transform.position), mo.transform.position.z);
        }
        return new Vector3(mo.transform.position.x, 0, mo.transform.position.z);
    }

    public SkyColorData GetSCData(string name)
    {
        // Loads a sky colour asset from the ColorData folder in Resources.
        return Resources.Load<SkyColorData>("ColorData/"+name);
    }

    public ResourceRequest GetSCDataAsync(string name)
    {
        // Asynchronous version of the same path; the caller reads the asset from the returned
        // request.
        return Resources.LoadAsync<SkyColorData>("ColorData/" + name);
    }

    /// <summary>
    /// Always returns false.
    /// </summary>
    public bool IsNewUser18()
    {
        return false;
    }

    /// <summary>
    /// 地形生成的terrain（地形组中包含高度不同地形时，只生成远处已经生成的地形的最高地形，目前已经停止使用）
    /// </summary>
    public Terrain Terrain_LVL;

    #region 连开武器数据保存

    /// <summary>
    /// 是否处于连射时间
    /// </summary>
    public bool IsRunningFireTime;
    /// <summary>
    /// 连射时间计时器
    /// </summary>
    Timer timer_RunningFire;

    /// <summary>
    /// 连杀计时器
    /// </summary>
    Timer timer_KillEnemyContinue;

    /// <summary>
    /// No code in this class reads or writes this flag.
    /// </summary>
    public bool isHasBuffOnStart = false;

    /// <summary>
    /// No code in this class reads or writes this counter.
    /// </summary>
    public int loseGameTimes = 0;
    #endregion
}
