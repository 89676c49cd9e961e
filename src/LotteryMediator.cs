/*
 * Shows the player's two currency balances and three ways to open a fragment draw: a free draw
 * after a video ad once the cooldown has passed, and two draws paid in GoldBest. Each route sets
 * partType, and ShowLottery closes this panel and opens GetParts_UI with it, passing OpenAgain.
 * Currency events keep the balances current, and the server-time and resume events recompute the
 * cooldown label through OnRefreshSeverTime.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;

public class LotteryMediator : UIMediator
{
    private Text Lottery_Gold_Num;

    private Button Lottery_Gold_Frame;

    private Text Lottery_Silver_Num;

    private Button Lottery_Silver_Frame;

    /// <summary>
    /// Its active state is the free-draw availability flag. OnRefreshSeverTime turns it on when the
    /// cooldown is over, and both the free button and the refresh check it.
    /// </summary>
    private Transform Lottery_Btn_Free_On;

    private Button Lottery_Btn_Free;

    private Button Lottery_Btn_20;

    private Button Lottery_Btn_100;

    private Text Lottery_Btn_20_Free_Time;

    private Button backBtn;

    /// <summary>
    /// Server time of the last free draw. It is loaded in OnOpen, updated after a rewarded video,
    /// and 0 when never saved.
    /// </summary>
    private long LastLotteryTime;

    /// <summary>
    /// Set only when this panel started the video, so OnViewVideoSuccess ignores videos started
    /// elsewhere.
    /// </summary>
    private bool isToViewVideo = false;

    private GetPartsMediator.GetPartType partType;

    public LotteryMediator()
    {

    }

    public override void BindElement()
    {
        base.BindElement();

        Lottery_Gold_Num = FindComponet<Text>("Lottery_Gold_Num");

        Lottery_Gold_Frame = FindComponet<Button>("Lottery_Gold_Frame");

        Lottery_Silver_Num = FindComponet<Text>("Lottery_Silver_Num");

        Lottery_Silver_Frame = FindComponet<Button>("Lottery_Silver_Frame");

        SetBtnFunc(Lottery_Gold_Frame, OnClickLottery_Gold_Frame);

        SetBtnFunc(Lottery_Silver_Frame, OnClickLottery_Silver_Frame);

        Lottery_Btn_Free_On = FindComponet<Transform>("Lottery_Btn_Free_On");
        Lottery_Btn_Free = FindComponet<Button>("Lottery_Btn_Free");
        Lottery_Btn_20 = FindComponet<Button>("Lottery_Btn_20");
        Lottery_Btn_100 = FindComponet<Button>("Lottery_Btn_100");

        SetBtnFunc(Lottery_Btn_20, OnClickLottery_Btn_20);

        SetBtnFunc(Lottery_Btn_100, OnClickLottery_Btn_100);

        SetBtnFunc(Lottery_Btn_Free, OnClickLottery_Btn_Free);

        Lottery_Btn_20_Free_Time = FindComponet<Text>("Lottery_Btn_20_Free_Time");

        backBtn = FindComponet<Button>("Lottery_Btn_Back");
        SetBtnFunc(backBtn, () =>
        {
            ToCloseMenu();
            PlayOnCloseAction();
        });
    }

    public override void OnOpen()
    {
        base.OnOpen();

        //挪位置
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -4);

        Lottery_Silver_Num.text = SingletonClass<PlayerData>.Instance.GetData(DataType.Gold, 0) + "";

        Lottery_Gold_Num.text = SingletonClass<PlayerData>.Instance.GetData(DataType.GoldBest, 0) + "";

        LastLotteryTime = SingletonClass<PlayerData>.Instance.GetDataLong(DataType.LastLotteryTime, 0);

        // The flag is cleared first so that OnRefreshSeverTime does not return early and works out
        // availability from scratch.
        Lottery_Btn_Free_On.gameObject.SetActive(false);
        Lottery_Btn_20_Free_Time.text = string.Empty;

        OnRefreshSeverTime(null);

        Umeng.Analytics.Event("Show_Parts");
    }

    private void OnClickLottery_Btn_Free()
    {
        // Taps are ignored while the cooldown is running.
        if (!Lottery_Btn_Free_On.gameObject.activeSelf)
        {
            return;
        }
        if (SingletonClass<ADManager>.Instance != null && SingletonClass<ADManager>.Instance.isReadyVideoAd())
        {
            isToViewVideo = true;
            SingletonClass<ADManager>.Instance.showVideoAD();
        }
        else
        {
            // No video is ready, so a tip is shown and no draw starts.
            Singleton<UIManager>.Instance.ShowTips(SingletonClass<GameManager>.Instance.GetText(104));
        }
    }

    private void OnClickLottery_Btn_20()
    {
        // The price is taken here, before GetParts_UI opens; the draw panel itself charges only
        // for Again. Without enough GoldBest, this panel closes and Pay_UI opens with OpenAgain.
        if (SingletonClass<PlayerData>.Instance.GetData(DataType.GoldBest, 0) >= PlayerData.boxCostGold1)
        {
            //扣除200金币
            SingletonClass<PlayerData>.Instance.ChangeData(DataType.GoldBest, -PlayerData.boxCostGold1);
            partType = GetPartsMediator.GetPartType.Cost1;
            ShowLottery();
            Umeng.Analytics.Event("Gold_200_Lottery");
        }
        else
        {
            ToCloseMenu();
            Singleton<UIManager>.Instance.OpenUI("Pay_UI", "Prefabs/UI/", null, OpenAgain);
        }

    }

    /// <summary>
    /// Same flow as OnClickLottery_Btn_20, but with boxCostGold2 and the 20-card Cost2 kind.
    /// </summary>
    private void OnClickLottery_Btn_100()
    {
        if (SingletonClass<PlayerData>.Instance.GetData(DataType.GoldBest, 0) >= PlayerData.boxCostGold2)
        {
            //扣除800金币
            SingletonClass<PlayerData>.Instance.ChangeData(DataType.GoldBest, -PlayerData.boxCostGold2);
            partType = GetPartsMediator.GetPartType.Cost2;
            ShowLottery();
            Umeng.Analytics.Event("Gold_800_Lottery");
        }
        else
        {
            ToCloseMenu();
            Singleton<UIManager>.Instance.OpenUI("Pay_UI", "Prefabs/UI/", null, OpenAgain);
        }
    }

    /// <summary>
    /// Both frame buttons close this panel before opening their shop and pass OpenAgain, as the
    /// paid buttons do.
    /// </summary>
    private void OnClickLottery_Gold_Frame()
    {
        ToCloseMenu();
        Singleton<UIManager>.Instance.OpenUI("Pay_UI", "Prefabs/UI/", null, OpenAgain);
    }

    private void OnClickLottery_Silver_Frame()
    {
        ToCloseMenu();
        Singleton<UIManager>.Instance.OpenUI("Silver_UI", "Prefabs/UI/", null, OpenAgain);
    }

    public override void OnRegister()
    {
        base.OnRegister();
        RegisterEvent(DataType.Gold.ToString(), OnRefreshSilver);
        RegisterEvent(DataType.GoldBest.ToString(), OnRefreshGoldBest);
        RegisterEvent("RefreshSeverTime", OnRefreshSeverTime);
        RegisterEvent("OnApplicationPauseState", OnApplicationPauseState);
        RegisterEvent("OnViewVideoSuccess", OnViewVideoSuccess);
    }

    public override void OnUnRegister()
    {
        base.OnUnRegister();
        UnRegisterEvent(DataType.Gold.ToString(), OnRefreshSilver);
        UnRegisterEvent(DataType.GoldBest.ToString(), OnRefreshGoldBest);
        UnRegisterEvent("RefreshSeverTime", OnRefreshSeverTime);
        UnRegisterEvent("OnApplicationPauseState", OnApplicationPauseState);
        UnRegisterEvent("OnViewVideoSuccess", OnViewVideoSuccess);
    }

    private void OnApplicationPauseState(GameEvent e)
    {
        // Only a resume (false) recomputes the cooldown; events without data are ignored.
        if (e.data != null)
        {
            var paused = (bool)e.data;
            if (!paused)
            {
                OnRefreshSeverTime(null);
            }
        }
    }

    private void OnViewVideoSuccess(GameEvent e)
    {
        // Ignores the event when the panel is hidden or the video was not started here. Clearing
        // the flag first stops a repeated event from granting a second draw.
        if (!gameObject.activeSelf || !isToViewVideo)
        {
            return;
        }
        isToViewVideo = false;
        Lottery_Btn_Free_On.gameObject.SetActive(false);
        // The current server time becomes the new cooldown start, and the label is refreshed
        // before the free draw opens.
        SingletonClass<PlayerData>.Instance.SetData(DataType.LastLotteryTime, Singleton<GameServerTime>.Instance.CurTime);
        LastLotteryTime = Singleton<GameServerTime>.Instance.CurTime;

        SendEvent(new GameEvent() { eventName = "FreeGetBoxForVideo" });
        OnRefreshSeverTime(null);

        partType = GetPartsMediator.GetPartType.Free;
        ShowLottery();

        Umeng.Analytics.Event("AD_Lottery");
    }

    private void OnRefreshSeverTime(GameEvent e)
    {
        // Once available, the free draw stays available until it is used, so nothing is recounted
        // while the flag is on.
        if (Lottery_Btn_Free_On.gameObject.activeSelf)
        {
            return;
        }

        // Offline the cooldown cannot be checked, so a text is shown and availability stays off.
        if (!Singleton<GameServerTime>.Instance.IsInInternet())
        {
            Lottery_Btn_20_Free_Time.text = SingletonClass<GameManager>.Instance.GetText(98);
            return;
        }
        // With no saved time LastLotteryTime is 0, so secLast equals the whole current server
        // time.
        var secLast = Singleton<GameServerTime>.Instance.CurTime - LastLotteryTime;
        // timeInteral is 4 × 3600 = 14400 seconds. For example, with 10000 seconds gone the label
        // shows 4400 seconds as 01:13:20.
        if (secLast >= PlayerData.timeInteral)
        {
            Lottery_Btn_Free_On.gameObject.SetActive(true);
            Lottery_Btn_20_Free_Time.text = SingletonClass<GameManager>.Instance.GetText(44);
        }
        else
        {
            Lottery_Btn_Free_On.gameObject.SetActive(false);
            // TimeSpan.ToString prints the remaining seconds as hh:mm:ss in place of %s.
            Lottery_Btn_20_Free_Time.text = SingletonClass<GameManager>.Instance.GetText(86).Replace("%s", new TimeSpan(0, 0, (int)(PlayerData.timeInteral - secLast)).ToString());
        }
    }

    private void OnRefreshGoldBest(GameEvent e)
    {
        Lottery_Gold_Num.text = SingletonClass<PlayerData>.Instance.GetData(DataType.GoldBest, 0) + "";
    }

    private void OnRefreshSilver(GameEvent e)
    {
        Lottery_Silver_Num.text = SingletonClass<PlayerData>.Instance.GetData(DataType.Gold, 0) + "";
    }

    /// <summary>
    /// Closes this panel, then opens GetParts_UI. The object[] becomes the draw panel's Tag, with
    /// partType read as Tag[0], and OpenAgain is passed as the last argument.
    /// </summary>
    private void ShowLottery()
    {
        ToCloseMenu();
        Singleton<UIManager>.Instance.OpenUI("GetParts_UI", "Prefabs/UI/", new object[] { partType }, OpenAgain);
    }
}
