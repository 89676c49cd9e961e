/// <summary>
/// Names are prefab, effect and GameObject names (ToString); Null leaves an object's name alone.
/// </summary>
public enum ObjName
{
    Null = 0,
    Player,
    Enemy,
    Enemy1,
    Enemy2,
    Enemy3,
    Enemy4,
    Enemy5,
    House,
    Ground_1,
    Box,
    Box1,
    Box_topBox,
    Supply_Box,
    Supply_JiaTeLin,
    Blood7_3,
    BloodSplatEffect,
    Blood_Myst_Cone,
    ZiDan_Effect,
    ZiDan_Effect_shouqiang,
    QiangFire,
    PistolFire,
    Eff_CollectAmmo,
    Eff_DeleteAllEnemy,
    Eff_Gift_Card,
    Eff_shoot_null,
    UI_Gold,
    UI_Sliver,
}

/// <summary>
/// Index into PlayerControl.person; each value equals the DataType id of the weapon.
/// </summary>
public enum PersonType
{
    None = -1,
    Pistol = 0,
    MachineGun = 1,
    Shotgun = 2,
    M16 = 3,
    G_1911 = 4,
    G_zuolun = 5,
    AK47 = 6,
    TangMu = 7,
}

/// <summary>
/// Saved as int; value - 1 indexes PlayerData.languageTexts. The capitalised names are aliases.
/// </summary>
public enum LanguageType
{
    english = 1,
    chinese = 2,
    TraditionalChinese = 3,
    Japanese = 4,
    Spanish = 5,
    Portuguese = 6,
    Russia = 7,

    English = english,
    Chinese = chinese,
    Chinese_T = TraditionalChinese,
}

/// <summary>
/// req_N is the C_Require id N; the names are part of saved PlayerPrefs keys.
/// </summary>
public enum RequrementType
{
    req_0 = 0,
    req_1 = 1,
    req_2 = 2,
    req_3 = 3,
    req_4 = 4,
    req_5 = 5,
    req_6 = 6,
    req_7 = 7,
    req_8 = 8,
    req_9 = 9,
    req_10 = 10,
    req_11 = 11,
    req_12 = 12,
    req_13 = 13,
    req_14 = 14,
}

/// <summary>
/// Names are Animator state names.
/// </summary>
public enum PlayerAnimationType
{
    Start,
    Start01,
    Fire,
    End,
    Jump,
    Run,
    Aim,
    Choose,
    Change001,
    Change002,
    Change003,
    Change01_001,
    Change01_002,
}

/// <summary>
/// Names are the generic clip names, played as given on old models.
/// </summary>
public enum FireAnimationType
{
    start,
    end,
    fire,
}

public enum MovingType
{
    Ilde = 0,
    Left,
    Right,
}

public enum PlayerOperateType
{
    Touch,
    Acc,
    EasyTouch,
}

public enum OnOcclusionActionType
{
    Left = 0,
    Right = 1,
}

/// <summary>
/// None is the value before StartGame, so the "playing" checks are false until then.
/// </summary>
public enum GameState
{
    None = 0,
    Start,
    Pause,
    End,
    WinLVL,
}

public enum GameModel
{
    Lvl,
    Infinite,
}

/// <summary>
/// St is the standard (day) environment under another name.
/// </summary>
public enum GameEnvironment
{
    Day = 0,
    St = Day,
    Night = 1,
}

/// <summary>
/// Codes of the Weap table's weaponType column: knife, pistol, bullet, physics.
/// </summary>
public enum WeapType
{
    t1 = 1,
    t2 = 2,
    t3 = 3,
    t4 = 4,
}

/// <summary>
/// Guide step number (Guide_UI steps of guide type 2 after the story steps 1-3).
/// </summary>
public enum GuideType
{
    Choose_3 = 4,
    Choose_4 = 5,
    Choose_5 = 6,
}

/// <summary>
/// Guide type passed with a guide step.
/// </summary>
public enum ArrowType
{
    Right = 2,
}

/// <summary>
/// Product keys; the name is the store product id. Pay5 (first-charge gift) is pay id 4, which
/// also hides the first-charge panel in PrepareMediator.
/// </summary>
public enum PayType
{
    Pay5 = 4,
}
