/*
 * Runs a conversion panel that trades the GoldBest value for the Gold value at rates from
 * CSVDataInfo.GetSilverInfos. OnOpen shows both balances, reloads the rate list and selects its
 * first entry. The plus and minus buttons step curIndexSilver through the list, and every step
 * calls ShowInfo for the numbers and CheckState for the arrow images. The convert button spends
 * the selected entry's gold and adds its silver, or opens Pay_Inside_UI when GoldBest is too low.
 * Registered handlers keep both balances current.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using UnityEngine.UI;
using Umeng;

public class SilverConvertInSideMediator : UIMediator
{
    private Text Silver_C_Gold_Text;
    private Text Silver_C_Silver_Text;
	private Button Silver_C_Gold_Minus;
	private Button Silver_C_Gold_Plus;
    private Button Silver_C_Silver_C_Btn;
    private Transform Silver_C_Gold_Plus_ON;
    private Transform Silver_C_Gold_Plus_OFF;
    private Transform Silver_C_Gold_Minus_ON;
    private Transform Silver_C_Gold_Minus_OFF;

   


    private Text goldNum;
    private Text silverNum;
    private Button goldBtn;
    private Button silverBtn;

    private Button Silver_Btn_Done;

    /// <summary>
    /// Index into silversInfo. The plus and minus handlers keep it between 0 and Count-1, and
    /// OnOpen resets it to 0.
    /// </summary>
    private int curIndexSilver = 0;

    /// <summary>
    /// Replaced with a fresh list on every open, so rate changes take effect the next time the
    /// panel opens.
    /// </summary>
    private List<SilverInfo> silversInfo = new List<SilverInfo>();

    public override void BindElement()
    {
        base.BindElement();
        Silver_C_Gold_Text = this.FindComponet<Text>("Silver_C_Gold_Text");
        Silver_C_Silver_Text = this.FindComponet<Text>("Silver_C_Silver_Text");
        Silver_C_Gold_Minus = this.FindComponet<Button>("Silver_C_Gold_Minus");
        Silver_C_Gold_Plus = this.FindComponet<Button>("Silver_C_Gold_Plus");
        Silver_C_Silver_C_Btn = this.FindComponet<Button>("Silver_C_Silver_C_Btn");
        SetBtnFunc(Silver_C_Gold_Minus, OnClickSilver_C_Gold_Minus);
        SetBtnFunc(Silver_C_Gold_Plus, OnClickSilver_C_Gold_Plus);
        SetBtnFunc(Silver_C_Silver_C_Btn, OnClickSilver_C_Silver_C_Btn);
        Silver_C_Gold_Plus_ON = this.FindComponet<Transform>("Silver_C_Gold_Plus_ON");
        Silver_C_Gold_Plus_OFF = this.FindComponet<Transform>("Silver_C_Gold_Plus_OFF");
        Silver_C_Gold_Minus_ON = this.FindComponet<Transform>("Silver_C_Gold_Minus_ON");
        Silver_C_Gold_Minus_OFF = this.FindComponet<Transform>("Silver_C_Gold_Minus_OFF");

        goldNum = this.FindComponet<Text>("Silver_Gold_Num");

        silverNum = this.FindComponet<Text>("Silver_Gold_Num_S");

        goldBtn = this.FindComponet<Button>("Silver_Gold_Frame");

        silverBtn = this.FindComponet<Button>("Silver_Gold_Frame_S");

        SetBtnFunc(goldBtn, OnClickGoldBest);

        SetBtnFunc(silverBtn, OnClickSilverBtn);

        Silver_Btn_Done = this.FindComponet<Button>("Silver_Btn_Done");
        SetBtnFunc(Silver_Btn_Done, () =>
        {
            ToCloseMenu();
            PlayOnCloseAction();
        });
    }

    public override void OnOpen()
    {
        base.OnOpen();

        goldNum.text = SingletonClass<PlayerData>.Instance.GetData(DataType.GoldBest).ToString();
        silverNum.text = SingletonClass<PlayerData>.Instance.GetData(DataType.Gold).ToString();
        silversInfo = CSVDataInfo.GetSilverInfos();
        curIndexSilver = 0;
        ShowInfo();
        CheckState();
        Analytics.Event("Show_Silver_in");
    }

    /// <summary>
    /// Requires a non-empty silversInfo: index 0 of an empty list is out of range.
    /// </summary>
    private void ShowInfo()
    {
        Silver_C_Gold_Text.text = silversInfo[curIndexSilver].gold.ToString();
        Silver_C_Silver_Text.text = silversInfo[curIndexSilver].silver.ToString();
    }

    public override void OnRegister()
    {
        base.OnRegister();
        RegisterEvent(DataType.GoldBest.ToString(), OnRefreshGoldBest);
        RegisterEvent(DataType.Gold.ToString(), OnRefreshSilver);
    }

    public override void OnUnRegister()
    {
        base.OnUnRegister();
        UnRegisterEvent(DataType.GoldBest.ToString(), OnRefreshGoldBest);
        UnRegisterEvent(DataType.Gold.ToString(), OnRefreshSilver);
    }


    private void OnRefreshGoldBest(GameEvent e)
    {
        goldNum.text = SingletonClass<PlayerData>.Instance.GetData(DataType.GoldBest).ToString();
    }

    private void OnRefreshSilver(GameEvent e)
    {
        silverNum.text = SingletonClass<PlayerData>.Instance.GetData(DataType.Gold).ToString();
    }

    /// <summary>
    /// The two balance frames open the gold purchase panel and the silver panel respectively.
    /// </summary>
    private void OnClickGoldBest()
    {
        Singleton<UIManager>.Instance.OpenUI("Pay_Inside_UI", "Prefabs/UI/");
    }
    private void OnClickSilverBtn()
    {
        Singleton<UIManager>.Instance.OpenUI("Silver_Inside_UI", "Prefabs/UI/");
    }

    private void OnClickSilver_C_Gold_Minus()
    {
        // Stops at 0: pressing minus on the first entry leaves the index alone but still refreshes
        // the display.
        if (curIndexSilver > 0)
        {
            curIndexSilver--;
        }
        ShowInfo();
        CheckState();
    }

    private void OnClickSilver_C_Gold_Plus()
    {
        // Stops at the last entry: with 3 entries the index never passes 2.
        if (curIndexSilver+1 < silversInfo.Count)
        {
            curIndexSilver++;
        }
        ShowInfo();
        CheckState();
    }

    /// <summary>
    /// Picks the ON or OFF image for each arrow. The first entry shows minus OFF, the last shows
    /// plus OFF, and any entry in between shows both ON. The index-0 test runs first, so with a
    /// one-entry list plus stays ON.
    /// </summary>
    private void CheckState()
    {
        if (curIndexSilver == 0)
        {
            Silver_C_Gold_Plus_ON.gameObject.SetActive(true);
            Silver_C_Gold_Plus_OFF.gameObject.SetActive(false);
            Silver_C_Gold_Minus_ON.gameObject.SetActive(false);
            Silver_C_Gold_Minus_OFF.gameObject.SetActive(true);
        }
        else if(curIndexSilver == silversInfo.Count-1)
        {
            Silver_C_Gold_Plus_ON.gameObject.SetActive(false);
            Silver_C_Gold_Plus_OFF.gameObject.SetActive(true);
            Silver_C_Gold_Minus_ON.gameObject.SetActive(true);
            Silver_C_Gold_Minus_OFF.gameObject.SetActive(false);
        }
        else
        {
            Silver_C_Gold_Plus_ON.gameObject.SetActive(true);
            Silver_C_Gold_Plus_OFF.gameObject.SetActive(false);
            Silver_C_Gold_Minus_ON.gameObject.SetActive(true);
            Silver_C_Gold_Minus_OFF.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Converts only when GoldBest is at least the entry's gold. For an entry of 10 gold and 1000
    /// silver, GoldBest 25 drops to 15 and Gold rises by 1000. With GoldBest 5, Pay_Inside_UI opens
    /// instead. The selected index is sent as the analytics label.
    /// </summary>
    private void OnClickSilver_C_Silver_C_Btn()
    {
        SilverInfo info = silversInfo[curIndexSilver];
        if (SingletonClass<PlayerData>.Instance.GetData(DataType.GoldBest) < info.gold)
        {
            Singleton<UIManager>.Instance.OpenUI("Pay_Inside_UI", "Prefabs/UI/");
        }
        else
        {
           
            SingletonClass<PlayerData>.Instance.ChangeData(DataType.GoldBest, -info.gold);
            SingletonClass<PlayerData>.Instance.ChangeData(DataType.Gold, info.silver);
            Analytics.Event("Silver_Convert", curIndexSilver.ToString());
        }
    }
}
