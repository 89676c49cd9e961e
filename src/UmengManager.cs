/*
 * Keeps one Umeng analytics session alive across scene loads and reports the app lifecycle to it,
 * next to a table of event-name constants. The first manager to wake sets a static flag and
 * survives scene changes, while any later one destroys its own GameObject. Start opens the session
 * with the stored key and channel, then the pause, resume and quit callbacks are passed on to the
 * SDK. UmengEventName holds only string constants, each equal to its own identifier.
 */
using UnityEngine;

public class UmengManager : MonoBehaviour {
    /// <summary>
    /// Static, so every UmengManager in the process shares it; it is set once and never cleared
    /// here, so only the first instance ever becomes the lasting one.
    /// </summary>
    static bool isExist = false;

    string source = "Android_GP";
    string key = "YOUR_UMENG_APP_KEY";
    void Awake()
    {
        // A later manager, such as one placed again when its scene loads a second time, removes
        // its whole GameObject so the persisting copy stays the only one.
        if (isExist)
        {
            DestroyObject (gameObject);
        }
        else
        {
            isExist = true;
            DontDestroyOnLoad (gameObject);
            // Writes the same key and channel that the field initializers already set, before
            // Start passes them to the SDK.
            key = "YOUR_UMENG_APP_KEY";
            source = "Android_GP";
        }
    }

    void Start () 
    {
        // Runs after Awake, so key and source are final here; the session is opened first and the
        // log options are set after it.
        Umeng.Analytics.StartWithAppKeyAndChannelId (key, source);
        Umeng.Analytics.SetLogEnabled (false);
        Umeng.Analytics.SetLogEncryptEnabled (true);
    }

    void OnApplicationPause (bool isPause)
    {
        // true means the app is going to the background and the session is paused; false means it
        // has come back and the session resumes.
        if (isPause)
        {
            Umeng.Analytics.onPause ();
        }
        else
        {
            Umeng.Analytics.onResume ();
        }
    }

    void OnApplicationQuit ()
    {
        // Reports process shutdown to the SDK when the application quits.
        Umeng.Analytics.onKillProcess ();
    }
}

/// <summary>
/// String names for analytics events; each constant's value matches its identifier, and several,
/// such as BuyGold_ and St_Pass_, end in an underscore.
/// </summary>
public class UmengEventName
{
    //死亡
    public const string S_01_Die_Before300 = "S_01_Die_Before300";
    public const string S_02_Die_After300Before500 = "S_02_Die_After300Before500";

    public const string Through_Area = "Through_Area";
    //射速
    public const string Fire_Rate = "Fire_Rate";
    //银币消耗
    public const string Silver_Convert = "Silver_Convert";

    //武器升级总数
    public const string Weapon_Lvlup_Total = "Weapon_Lvlup_Total";
    //武器解锁总数
    public const string Weapon_Unlock_Total = "Weapon_Unlock_Total";
    //武器升级 
    public const string Weapon_Lvlup = "Weapon_Lvlup";
    //武器解锁
    public const string Weapon_Unlock = "Weapon_Unlock";

    //AD广告抽奖次数
    public const string AD_Lottery = "AD_Lottery";
    //200金币抽奖次数
    public const string Gold_200_Lottery = "Gold_200_Lottery";
    //800金币抽奖次数
    public const string Gold_800_Lottery = "Gold_800_Lottery";
    //AD广告兑换卡片次数
    public const string AD_Card = "AD_Card";
    //金币兑换卡片次数
    public const string Gold_Card = "Gold_Card";
    //首次选择武器
    public const string Choose_Weapon = "Choose_Weapon";

    public const string MainMenuTimes = "MainMenuTimes";
    public const string StartTimes = "StartTimes";
    public const string RunDis = "RunDis";
    public const string KillNum = "KillNum";
    public const string DiedObs = "DiedObs";

    public const string KillNumBest = "KillNumBest";
    public const string RunDisBest = "RunDisBest";

    public const string ViewVideoStartTimes = "ViewVideoStartTimes";
    public const string ViewVideoEnd3PTimes = "ViewVideoEnd3PTimes";
    public const string ViewVideoRechargeTimes = "ViewVideoRechargeTimes";

    public const string StartBuffBuyTimes = "StartBuffBuyTimes";
    public const string InterTimes = "InterTimes";

    public const string DiedForEnemyID = "DiedForEnemyID";

    //帧率
    public const string FPS_0_30 = "FPS_0_30";
    public const string FPS_30_50 = "FPS_30_50";
    public const string FPS_50_Up = "FPS_50_Up";

    public const string UnLockWeap = "UnLockWeap";
    public const string BuyGift = "BuyGift";
    public const string BuyGold_ = "BuyGold_";

    //UI跳转
    public const string Tap_Silver = "Tap_Silver";
    public const string Tap_Gold = "Tap_Gold";
    public const string Tap_Parts = "Tap_Parts";
    public const string Tap_Armory = "Tap_Armory";
    public const string Tap_Play = "Tap_Play";
    public const string Tap_Option = "Tap_Option";
    public const string Tap_Stroy = "Tap_Stroy";
    public const string Show_Silver_in = "Show_Silver_in";
    public const string Show_Gold_in = "Show_Gold_in";
    public const string Show_Silver_out = "Show_Silver_out";
    public const string Show_Gold_out = "Show_Gold_out";
    public const string Show_Parts = "Show_Parts";
    public const string Show_Armory = "Show_Armory";
    public const string Show_Play = "Show_Play";
    public const string Show_Option = "Show_Option";
    public const string Show_Stroy = "Show_Stroy";

    public const string St_Touch_Map = "St_Touch_Map";
    public const string St_Pass_ = "St_Pass_";
    public const string St_Clg_ = "St_Clg_";
    public const string St_Clg_Check = "St_Clg_Check";
    public const string St_Jump_Story = "St_Jump_Story";

    public const string St_Enters_ = "St_Enters_";
    public const string St_Distances_ = "St_Distances_";
    public const string St_Kills_ = "St_Kills_";

    public const string Nm_Enters_ = "Nm_Enters_";
    public const string Nm_Kills_ = "Nm_Kills_";
    public const string Nm_Pass_ = "Nm_Pass_";
    public const string Nm_Distances_ = "Nm_Distances_";

    public const string Tap_Normal = "Tap_Normal";
    public const string Tap_Nightmare = "Tap_Nightmare";
    public const string ViewVideo_GetNewWeap = "ViewVideo_GetNewWeap";
}
