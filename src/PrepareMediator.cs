/*
 * Drives the pre-match screen. It shows both currency counts and lets the player arm a start perk,
 * either paid with costGold of the Gold value or free after a rewarded video. Play then starts the
 * match, or opens the tutorial on the very first press. BindElement looks up child controls by
 * name and wires the buttons, OnOpen rebuilds the perk panel, and the registered handlers refresh
 * counts and react to video, payment and restore events. Perk state lives only in which perk
 * objects are active, and OnClickPlayBtn reads it back to decide whether the match starts with a
 * buff.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Umeng;
using DG.Tweening;
using UnityEngine.Events;

public class PrepareMediator : UIMediator
{
    private Button Armory_Btn;
    private Button PLAY_Button;
    private Button Button_Back;   
    /// <summary>
    /// Price of the paid perk: checked in OnClickPerk_Button_OFF, deducted from Gold in
    /// OnClickPlayBtn, and shown in Perk_Cost_Result_Num while the paid perk is armed.
    /// </summary>
    private int costGold = 100;
    /// <summary>
    /// Gold granted by OnADSuccess for each video started from this screen.
    /// </summary>
    private int addGold = 500;

    private Text GoldNum;
    private Button ButtonAddGold;

    private Text GoldNum_S;
    private Button ButtonAddSilver_S;

    private Button AD_Button;
    private Transform Perk_OFF;
    private Transform Perk_Pic_ON;
    private Transform Perk_Pic_On_Button_ON;
    private Transform Perk_Button_ON_Free;
    private Button btn_Perk_Pic_On_Button_ON;
    private Button Perk_Button_OFF;
    /// <summary>
    /// Set after a video from this screen pays out and never cleared in this class, so later
    /// openings keep the free perk armed and the ad button hidden.
    /// </summary>
    private bool isViewAdSucess = false;
    /// <summary>
    /// Marks that the pending video was requested here, so OnADSuccess ignores video successes
    /// raised for other screens.
    /// </summary>
    private bool isToViewVideo = false;
    private Button Prepare_1stCharge_Btn;
    private Transform Panel_Right;
    private Text Perk_Cost_Result_Num;
    /// <summary>
    /// Must run before OnOpen and the handlers, which use these fields without null checks (only
    /// OnRefreshGold checks GoldNum_S).
    /// </summary>
    public override void BindElement()
    {
        base.BindElement();
        
     
        Armory_Btn = this.FindComponet<Button>("Armory_Btn");
        SetBtnFunc(Armory_Btn, () =>
        {
            Singleton<UIManager>.Instance.OpenUI("NewArmory_UI", "Prefabs/UI/");
        });

        PLAY_Button = this.FindComponet<Button>("PLAY_Button");
        SetBtnFunc(PLAY_Button, OnClickPlayBtn);

        Button_Back = this.FindComponet<Button>("Button_Back");
        SetBtnFunc(Button_Back, () =>
        {
            ToCloseMenu();
            PlayOnCloseAction();
        });

   

        GoldNum = this.FindComponet<Text>("GoldNum");
        ButtonAddGold = this.FindComponet<Button>("ButtonAddGold");
        SetBtnFunc(ButtonAddGold, OnClickAddGoldBtn);
        GoldNum_S = this.FindComponet<Text>("GoldNum_S");
        ButtonAddSilver_S = this.FindComponet<Button>("ButtonAddSilver_S");
        SetBtnFunc(ButtonAddSilver_S, OnClickAddGoldSliverBtn);

        AD_Button = this.FindComponet<Button>("AD_Button");
        SetBtnFunc(AD_Button, OnClickAD_Button);
        Perk_OFF = this.FindComponet<Transform>("Perk_OFF");
        Perk_Pic_ON = this.FindComponet<Transform>("Perk_Pic_ON");
        Perk_Pic_On_Button_ON = this.FindComponet<Transform>("Perk_Pic_On_Button_ON");
        // The same child is fetched twice: as a Transform to toggle its visibility and as a Button
        // for its click.
        btn_Perk_Pic_On_Button_ON = this.FindComponet<Button>("Perk_Pic_On_Button_ON");
        SetBtnFunc(btn_Perk_Pic_On_Button_ON, OnClickbtn_Perk_Pic_On_Button_ON);
        Perk_Button_ON_Free = this.FindComponet<Transform>("Perk_Button_ON_Free");

        Perk_Button_OFF = this.FindComponet<Button>("Perk_Button_OFF");
        SetBtnFunc(Perk_Button_OFF, OnClickPerk_Button_OFF);

        Prepare_1stCharge_Btn = this.FindComponet<Button>("Prepare_1stCharge_Btn");
        SetBtnFunc(Prepare_1stCharge_Btn, OnClickPrepare_1stCharge_Btn);

        Panel_Right = this.FindComponet<Transform>("Panel_Right");
        Perk_Cost_Result_Num = this.FindComponet<Text>("Perk_Cost_Result_Num");
    }

    public override void OnOpen()
    {
        base.OnOpen();
        
       
        // After a video payout the free perk is restored; otherwise the panel starts with the perk
        // off, and the ad button appears only if a video is ready at this moment.
        if (isViewAdSucess == true)
        {
            SetAcitveForAD();
        }
        else
        {
            if (SingletonClass<ADManager>.Instance.isReadyVideoAd())
            {
                AD_Button.gameObject.SetActive(true);
            }
            else
            {
                AD_Button.gameObject.SetActive(false);
            }
            
            Perk_OFF.gameObject.SetActive(true);
            Perk_Pic_ON.gameObject.SetActive(false);
        }

        
        GoldNum.text = SingletonClass<PlayerData>.Instance.GetData(DataType.GoldBest).ToString();
        GoldNum_S.text = SingletonClass<PlayerData>.Instance.GetData(DataType.Gold).ToString();
        // Panel_Right is hidden on every open; OnRestoreSuccess and OnPaySuccess with id 4 hide it
        // as well.
        Panel_Right.gameObject.SetActive(false);
        Perk_Cost_Result_Num.text = "0";

        System.GC.Collect();
    }

    /// <summary>
    /// Each subscription here is paired with the same key in OnUnRegister; a handler added here
    /// must be removed there too.
    /// </summary>
    public override void OnRegister()
    {
        base.OnRegister();
        RegisterEvent(DataType.GoldBest.ToString(), OnRefreshGoldBest);
        RegisterEvent(DataType.Gold.ToString(), OnRefreshGold);
        RegisterEvent("OnViewVideoSuccess", OnADSuccess);
        RegisterEvent("OnPaySuccess", OnPaySuccess);
        RegisterEvent("OnRestoreSuccess", OnRestoreSuccess);
    }

    public override void OnUnRegister()
    {
        base.OnUnRegister();
        UnRegisterEvent(DataType.GoldBest.ToString(), OnRefreshGoldBest);
        UnRegisterEvent(DataType.Gold.ToString(), OnRefreshGold);
        UnRegisterEvent("OnViewVideoSuccess", OnADSuccess);
        UnRegisterEvent("OnPaySuccess", OnPaySuccess);
        UnRegisterEvent("OnRestoreSuccess", OnRestoreSuccess);
    }

    private void OnRestoreSuccess(GameEvent e)
    {
        Panel_Right.gameObject.SetActive(false);
    }

    private void OnRefreshGoldBest(GameEvent e)
    {
        GoldNum.text = SingletonClass<PlayerData>.Instance.GetData(DataType.GoldBest).ToString();
    }
    private void OnRefreshGold(GameEvent e)
    {
        if (GoldNum_S != null)
            GoldNum_S.text = SingletonClass<PlayerData>.Instance.GetData(DataType.Gold).ToString();
    }

    /// <summary>
    /// Returns the paid perk to the off state and resets the shown cost; it does nothing after a
    /// video payout, so the free perk cannot be switched off.
    /// </summary>
    private void OnClickbtn_Perk_Pic_On_Button_ON()
    {
        if (isViewAdSucess == false)
        {
            Perk_Pic_ON.gameObject.SetActive(false);
            Perk_OFF.gameObject.SetActive(true);
            Perk_Cost_Result_Num.text = "0";
        }
    }
    /// <summary>
    /// Perk_Pic_ON active means a perk is armed, and Perk_Pic_On_Button_ON active marks it as the
    /// paid one. With costGold 100 and Gold 250, the paid perk leaves Gold at 150. The deduction
    /// happens only if Gold still covers costGold at this moment.
    /// </summary>
    private void OnClickPlayBtn()
    {
       
        
        if (Perk_Pic_ON.gameObject.activeSelf == true)
        {
            SingletonClass<GameManager>.Instance.isHasBuffOnStart = true;
            if (Perk_Pic_On_Button_ON.gameObject.activeSelf == true)
            {
                if (SingletonClass<PlayerData>.Instance.GetData(DataType.Gold) >= costGold)
                {
                    SingletonClass<PlayerData>.Instance.ChangeData(DataType.Gold, -costGold);
                }
                Analytics.Event("StartBuffBuyTimes");
            }
        }
        else
        { 
            // 否则的话，战斗场景就没有buff了
            SingletonClass<GameManager>.Instance.isHasBuffOnStart = false;
        }

        // A FirstClickStartBtn of 0 means Play was never pressed. The flag is set to 1 before the
        // tutorial opens, so only the first press shows it and later presses load SceneAgent
        // directly.
        if (SingletonClass<PlayerData>.Instance.GetData(DataType.FirstClickStartBtn) == 0)
        {
            SingletonClass<PlayerData>.Instance.SetData(DataType.FirstClickStartBtn, 1);

            Singleton<UIManager>.Instance.OpenUI("Tutorial_UI", "Prefabs/UI/");
        }
        else
        {
            SceneManager.LoadSceneAsync("SceneAgent");
        }
    }

    private void OnClickAddGoldSliverBtn()
    {
        Singleton<UIManager>.Instance.OpenUI("Silver_UI", "Prefabs/UI/");
    }
    private void OnClickAddGoldBtn()
    {
        Singleton<UIManager>.Instance.OpenUI("Pay_UI", "Prefabs/UI/");
    }

    /// <summary>
    /// The reward arrives later through the OnViewVideoSuccess event handled by OnADSuccess.
    /// </summary>
    private void OnClickAD_Button()
    {
        isToViewVideo = true;
        ADManager.Instance.showVideoAD();
    }

    private void OnADSuccess(GameEvent e)
    {
        // Skipped while this screen is hidden, so a video success does not pay out here then.
        if (this.gameObject.activeSelf == false)
        {
            return;
        }
        // 如果不是来自prepare界面，则返回
        if (isToViewVideo == false)
        {
            return;
        }
        // 重置ad状态
        isToViewVideo = false;

        isViewAdSucess = true;
        SingletonClass<PlayerData>.Instance.ChangeData(DataType.Gold, addGold);
        SetAcitveForAD();
        Analytics.Event("ViewVideoStartTimes");
    }

    /// <summary>
    /// Switches the panel to the free-perk state: perk shown, paid marker hidden, free marker
    /// shown, cost 0. Play then sets the buff without charging.
    /// </summary>
    private void SetAcitveForAD()
    {
        AD_Button.gameObject.SetActive(false);
        Perk_OFF.gameObject.SetActive(false);
        Perk_Pic_ON.gameObject.SetActive(true);
        Perk_Pic_On_Button_ON.gameObject.SetActive(false);
        Perk_Button_ON_Free.gameObject.SetActive(true);
        Perk_Cost_Result_Num.text = "0";
    }

    /// <summary>
    /// Arms the paid perk only if Gold covers costGold, otherwise opens Silver_UI; with Gold 80 and
    /// costGold 100, Silver_UI opens. No Gold is taken here, only in OnClickPlayBtn.
    /// </summary>
    private void OnClickPerk_Button_OFF()
    {
        if (SingletonClass<PlayerData>.Instance.GetData(DataType.Gold) < costGold)
        {
            Singleton<UIManager>.Instance.OpenUI("Silver_UI", "Prefabs/UI/");
        }
        else
        {
            Perk_OFF.gameObject.SetActive(false);
            Perk_Pic_ON.gameObject.SetActive(true);
            Perk_Pic_On_Button_ON.gameObject.SetActive(true);
            Perk_Button_ON_Free.gameObject.SetActive(false);
            Perk_Cost_Result_Num.text = costGold.ToString();
        }
    }

   
        /// <summary>
        /// Hides Panel_Right only when the payload is the integer 4. A null or other value leaves
        /// it unchanged, and the cast expects an int payload.
        /// </summary>
        private void OnPaySuccess(GameEvent e)
        {
            if (e.data != null)
            {
                int id = (int)e.data;
                if (id == 4)
                {
                    Panel_Right.gameObject.SetActive(false);
                }
            }
        }


    private void OnClickPrepare_1stCharge_Btn()
    {
        Singleton<UIManager>.Instance.OpenUI("1stCharge_UI", "Prefabs/UI/");
    }

}
