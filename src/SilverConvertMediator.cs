/*
 * A panel for trading one balance, stored under DataType.GoldBest, for another, stored under
 * DataType.Gold, using a list of offers from CSVDataInfo.GetSilverInfos(). BindElement finds the
 * widgets and wires the buttons. OnOpen fills both balance texts, reloads the offers and selects
 * the first one. The minus and plus buttons move curIndexSilver within the list, then ShowInfo and
 * CheckState redraw the offer and the arrow art. Events named after the two DataType values keep
 * the balance texts current while the panel is registered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SilverConvertMediator : UIMediator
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
    /// OnOpen replaces this list each time the panel opens, and curIndexSilver indexes into it.
    /// ShowInfo reads index 0 straight away, so an empty list throws there.
    /// </summary>
    private List<SilverInfo> silversInfo = new List<SilverInfo>();
    private int curIndexSilver = 0;

    public override void BindElement()
    {
        base.BindElement();
        Silver_C_Gold_Text = FindComponet<Text>("Silver_C_Gold_Text");
        Silver_C_Silver_Text = FindComponet<Text>("Silver_C_Silver_Text");

        Silver_C_Gold_Minus = FindComponet<Button>("Silver_C_Gold_Minus");
        Silver_C_Gold_Plus = FindComponet<Button>("Silver_C_Gold_Plus");
        Silver_C_Silver_C_Btn = FindComponet<Button>("Silver_C_Silver_C_Btn");
        SetBtnFunc(Silver_C_Gold_Minus, OnClickSilver_C_Gold_Minus);
        SetBtnFunc(Silver_C_Gold_Plus, OnClickSilver_C_Gold_Plus);
        SetBtnFunc(Silver_C_Silver_C_Btn, OnClickSilver_C_Silver_C_Btn);

        Silver_C_Gold_Plus_ON = FindComponet<Transform>("Silver_C_Gold_Plus_ON");
        Silver_C_Gold_Plus_OFF = FindComponet<Transform>("Silver_C_Gold_Plus_OFF");
        Silver_C_Gold_Minus_ON = FindComponet<Transform>("Silver_C_Gold_Minus_ON");
        Silver_C_Gold_Minus_OFF = FindComponet<Transform>("Silver_C_Gold_Minus_OFF");

        goldNum = FindComponet<Text>("Silver_Gold_Num");
        silverNum = FindComponet<Text>("Silver_Gold_Num_S");
        goldBtn = FindComponet<Button>("Silver_Gold_Frame");
        silverBtn = FindComponet<Button>("Silver_Gold_Frame_S");
        SetBtnFunc(goldBtn, OnClickGoldBest);
        SetBtnFunc(silverBtn, OnClickSilverBtn);

        Silver_Btn_Done = FindComponet<Button>("Silver_Btn_Done");
        // The panel is closed first and the close action runs afterwards.
        SetBtnFunc(Silver_Btn_Done, () => { ToCloseMenu(); PlayOnCloseAction();});
    }

    public override void OnOpen()
    {
        base.OnOpen();
        goldNum.text = SingletonClass<PlayerData>.Instance.GetData(DataType.GoldBest, 0).ToString();
        silverNum.text = SingletonClass<PlayerData>.Instance.GetData(DataType.Gold, 0).ToString();

        // The selection is reset along with the list, so an index left over from a longer list
        // cannot point past the end of a shorter one.
        silversInfo = CSVDataInfo.GetSilverInfos();
        curIndexSilver = 0;
        ShowInfo();
        CheckState();
        Umeng.Analytics.Event("Show_Silver_out");
    }

    /// <summary>
    /// Shows the price and the reward of the selected offer; the caller must keep curIndexSilver
    /// inside silversInfo.
    /// </summary>
    private void ShowInfo()
    {
        Silver_C_Gold_Text.text = silversInfo[curIndexSilver].gold.ToString();
        Silver_C_Silver_Text.text = silversInfo[curIndexSilver].silver.ToString();
    }


    public override void OnRegister()
    {
        base.OnRegister();
        // The event names are the DataType names, so changes made through PlayerData.ChangeData
        // elsewhere can update the texts without reopening the panel.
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
        goldNum.text = SingletonClass<PlayerData>.Instance.GetData(DataType.GoldBest, 0).ToString();
    }

    private void OnRefreshSilver(GameEvent e)
    {
        silverNum.text = SingletonClass<PlayerData>.Instance.GetData(DataType.Gold, 0).ToString();
    }

    private void OnClickGoldBest()
    {
        Singleton<UIManager>.Instance.OpenUI("Pay_UI", "Prefabs/UI/", null, null);
    }

    private void OnClickSilverBtn()
    {
        Singleton<UIManager>.Instance.OpenUI("Silver_UI", "Prefabs/UI/", null, null);
    }

    private void OnClickSilver_C_Gold_Minus()
    {
        // The index never drops below 0. ShowInfo and CheckState still run on a click at the first
        // offer, which redraws the same state.
        if (curIndexSilver > 0)
        {
            curIndexSilver--;
        }

        ShowInfo();
        CheckState();
    }

    private void OnClickSilver_C_Gold_Plus()
    {
        // This stops at the last offer: with 3 offers the index goes 0, 1, 2 and then stays at 2.
        if (curIndexSilver + 1 < silversInfo.Count)
        {
            curIndexSilver++;
        }
        ShowInfo();
        CheckState();
    }

    /// <summary>
    /// Shows the ON or OFF art of each arrow so it matches whether stepping that way is still
    /// possible. Index 0 is tested first, so with a single offer the first branch is taken.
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
        else if (curIndexSilver == silversInfo.Count - 1)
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

    private void OnClickSilver_C_Silver_C_Btn()
    {
        SilverInfo info = silversInfo[curIndexSilver];
        // A balance equal to the price is enough. With GoldBest 10 and a price of 10 the trade
        // goes through and leaves 0; with 9 the Pay_UI panel opens and nothing changes.
        if (SingletonClass<PlayerData>.Instance.GetData(DataType.GoldBest, 0) < info.gold)
        {
            Singleton<UIManager>.Instance.OpenUI("Pay_UI", "Prefabs/UI/", null, null);
            return;
        }
        else
        {
            // The price is taken before the reward is added. The analytics event is labelled with
            // the offer index, not with the amounts.
            SingletonClass<PlayerData>.Instance.ChangeData(DataType.GoldBest, -info.gold);
            SingletonClass<PlayerData>.Instance.ChangeData(DataType.Gold, info.silver);
            Umeng.Analytics.Event("Silver_Convert", curIndexSilver.ToString());
        }
    }

}
