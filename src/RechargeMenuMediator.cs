/*
 * Runs a currency panel with the same flow as the inside variant: it shows the GoldBest count and
 * offers a rewarded video worth 400 of the Gold value. The video button shows on open only while
 * an ad is ready. A click sets isToViewVideo, and OnViewVideoSuccess grants the reward only if
 * that flag is set and the panel is active, then clears it. Each open is reported as
 * Show_Gold_out.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Umeng;

public class RechargeMenuMediator : UIMediator
{
    private Button Pay_AD_Btn;
    private Text Pay_Gold_Num;
    private Button Pay_Btn_Back;
    /// <summary>
    /// Ties the next video success to this panel; without it, a video watched from another screen
    /// would also pay out here.
    /// </summary>
    private bool isToViewVideo = false;
    public override void BindElement()
    {
        base.BindElement();
        Pay_AD_Btn = this.FindComponet<Button>("Pay_AD_Btn");
        SetBtnFunc(Pay_AD_Btn, OnClickPay_AD_Btn);

        Pay_Gold_Num = this.FindComponet<Text>("Pay_Gold_Num");

        Pay_Btn_Back = this.FindComponet<Button>("Pay_Btn_Back");
        SetBtnFunc(Pay_Btn_Back, OnClickPay_Btn_Back);
    }

    public override void OnOpen()
    {
        base.OnOpen();
        Pay_Gold_Num.text = SingletonClass<PlayerData>.Instance.GetData(DataType.GoldBest).ToString();
        if (ADManager.Instance.isReadyVideoAd())
        {
            Pay_AD_Btn.gameObject.SetActive(true);
        }
        else
        {
            Pay_AD_Btn.gameObject.SetActive(false);
        }
        Analytics.Event("Show_Gold_out");
    }

    public override void OnRegister()
    {
        base.OnRegister();
        RegisterEvent(DataType.GoldBest.ToString(), OnRefreshGoldBest);
        RegisterEvent("OnViewVideoSuccess", OnViewVideoSuccess);
    }

    public override void OnUnRegister()
    {
        base.OnUnRegister();
        UnRegisterEvent(DataType.GoldBest.ToString(), OnRefreshGoldBest);
        UnRegisterEvent("OnViewVideoSuccess", OnViewVideoSuccess);
    }

    private void OnRefreshGoldBest(GameEvent e)
    {
        Pay_Gold_Num.text = SingletonClass<PlayerData>.Instance.GetData(DataType.GoldBest).ToString();
    }

    private void OnViewVideoSuccess(GameEvent e)
    {
        if (this.gameObject.activeSelf == false)
        {
            return;
        }
        // 如果不是来自充值界面，则返回
        if (isToViewVideo == false)
        {
            return;
        }
        // 重置ad状态
        isToViewVideo = false;

        SingletonClass<PlayerData>.Instance.ChangeData(DataType.Gold, 400);
        Analytics.Event("ViewVideoRechargeTimes");
    }

    private void OnClickPay_AD_Btn()
    {
        // The ad is shown only if it is ready now; otherwise the tip GetText(104) appears and no
        // reward is pending.
        if (ADManager.Instance.isReadyVideoAd())
        {
            isToViewVideo = true;
            ADManager.Instance.showVideoAD();
        }
        else
        {
            Singleton<UIManager>.Instance.ShowTips(SingletonClass<GameManager>.Instance.GetText(104));
        }
    }

    private void OnClickPay_Btn_Back()
    {
        ToCloseMenu();
        PlayOnCloseAction();
    }
}
