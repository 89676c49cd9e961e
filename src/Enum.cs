using UnityEngine;

public enum CamAnim
{
    Run,
    Fire,
    Left,
    Right,
    Jump,
    Die
}

//进入地图方向
public enum EnterArea
{
    /// <summary>
    /// Starts at 1, so the default value 0 is no named direction.
    /// </summary>
    center = 1,
    forward = 2,
    left_forward = 3,
    left = 4,
    right = 5,
    right_forward = 6,
}

/// <summary>
/// Pistol is 0. Gold is 100 and the entries after it take 101, 102 and so on. Inserting an entry
/// shifts every later value.
/// </summary>
public enum DataType
{
    None = -1,
    Pistol,
    MachineGun,
    Shotgun,
    M16,
    G_1911,
    G_zuolun,
    AK47,
    TangMu,

    GoldBest = 99,
    Gold = 100,
    Language,//语言
    Sound,//声音
    Music,//音乐
    BestDis,//最远距离
    BestKillNum,//最高击杀数
    AllRunDis,//总距离
    AllKillNum,//总击杀数
    FirstClickStartBtn,//首次一键开始点击
    Gift,//是否已经购买过礼包标记 转金币
    FirstGetJiaTeLin,//第一次获得加特林
    oldUseWeapData,
    LastLotteryTime,//最近一次免费抽奖时间
    FirstFreeBox,//首次免费抽奖
    PushOn,//推送开关
    GuidWeap,//武器引导
    MyName,
    GuidLVLNight,
    SelectWeap1,//装备栏1选择的武器
    SelectWeap2,//装备栏2选择的武器

    OnApplicationPauseState = 200,
}

//奖励类型
public enum CardType
{
    gold,
    silver = gold,
    fragment,
    goldBest,
}
