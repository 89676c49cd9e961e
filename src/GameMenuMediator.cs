/*
 * Runs the in-play HUD and the result screens for GameModel.Infinite and for level play.
 * BindElement looks up every widget by scene name once, OnOpen resets them for a new run, and
 * OnRegister subscribes handlers to game events that keep the weapon slots, kill combo, power
 * gauge, score or remaining distance, and challenge progress current. A player-death or
 * level-complete event leads, after a delay or a dialogue, to ShowDiedMenu or to ShowLVLWin /
 * ShowLVLLose. These credit the kill reward, animate the currency counters and then run the
 * interstitial-ad check. Game and save state live in the GameManager and PlayerData singletons.
 * The fields here keep per-screen values, such as the last kill reward, which the rewarded-video
 * payout reads again later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public partial class GameMenuMediator : UIMediator
{
    /// <summary>
    /// Root panels. The panel hidden when any result screen opens is startObj; endObj is the
    /// Infinite-mode result, endLVLObj the level win screen and endLVLFailObj the level loss
    /// screen. Each end path hides startObj before showing its own panel.
    /// </summary>
    private Transform startObj;
    private Transform endObj;
    private Transform endLVLObj;
    private Transform endLVLFailObj;
    private Transform Challenge_UI;

    private Text score;
    private Text bestScore;

    //end
    private Text endScore;
    private Text End_Distance_Num;
    private Text End_Num_Gold;
    private Text End_Gold_Num_total;
    private Text End_Silver_BestGold_Num;
    private Button End_Restart_Btn;
    private Button End_Next_Btn;
    /// <summary>
    /// Kill reward of the latest result screen, written by ShowDiedMenu or ShowLVLWin.
    /// ToAddGoldForVideo reads it again to size the video bonus, so it must not change between the
    /// screen opening and the payout.
    /// </summary>
    private int endGold_get = 0;
    private Button End_AD_Btn;
    private Button End_Gold_Button;
    private Button End_Silver_GoldBest_Button;
    private string diedForObj;
    /// <summary>
    /// Set only in OnViewVideo and cleared in OnViewVideoSuccess, so a video success event pays out
    /// only after the player asked for the video from a result screen.
    /// </summary>
    private bool isToViewVideo = false;
    /// <summary>
    /// Weapon slot count. The last slot (index weapNum - 1, that is 2) is kept for the machine gun.
    /// The slots before it mirror GetStartWeap by list position.
    /// </summary>
    private int weapNum = 3;
    private int curWeapIndex = -1;
    private WeapItem[] weapItems;
    private Text MapGroupIndexText;
    private Text killEnemyText;
    private Text combText;
    private Transform combObj;

    private Image Button_power_Image;
    private Button Button_power;
    private Image powerProcess;
    private Transform powerReady;
    private WeapItemManager[] weapManager;
    private Button button_zanting;
    private Transform Pause_UI;
    private Button pause_back;
    private Button pause_play;
    private Button pause_language;
    private Button pause_music;
    private Button pause_sound;
    private Text Language_Select_Text;
    private Transform Music_OFF;
    private Transform Music_Pic;
    private Transform Sound_OFF;
    private Transform Sound_Pic;

    private Button Button_switch;
    private Text End_Tips_Text;

    //lvl
    private Button End_Btn_Silver_LVL;
    private Text End_Btn_Silver_Text_LVL;
    private Button End_Btn_Gold_LVL;
    private Text End_Btn_Gold_Text_LVL;
    private Text End_Tips_Text_LVL;
    private Button End_Next_Btn_LVL;
    private Button End_Restart_Btn_LVL;
    private Button End_AD_Btn_LVL;
    private Text Story_Kill_Num;
    private Text Story_Sliver_Num;
    private int taskNum = 3;
    private TaskItem_End[] taskItems;
    //失败 开始
    private Text Story_Title_1_Text;
    private Button Fail_Restart_Btn;
    private Button Fail_Home_Btn;
    //过关挑战
    private Transform Inside_Clg_Total;
    private Button Inside_Clg_Total_Btn;
    private Transform Inside_Clg_Type_0;
    private int taskNum_link = 3;
    /// <summary>
    /// HUD challenge marks, filled in the enumeration order of tps. CheckTaskSingItemsState and
    /// OnOpen index this array with a running counter, so tps may hold at most three entries.
    /// </summary>
    private TaskSignProcessItem[] taskSingItems = new TaskSignProcessItem[3];
    /// <summary>
    /// Run progress keyed by requirement id. In level mode OnOpen replaces it with the reference
    /// held in GameManager.curC_Req, so later reads see that dictionary's current contents rather
    /// than a snapshot.
    /// </summary>
    private Dictionary<int, TaskProcess> tps = new Dictionary<int, TaskProcess>();
    private TaskDetailItem taskDetailItems;
    private Button Button_Continue_Detail;
    private Text fail_title;
    private Text[] fail_tips = new Text[3];
    private Transform Best;
    private Transform KillInfo;

    /// <summary>
    /// Latch for the one-time distance shake in OnRefreshScore. Once true, no further shake is
    /// started.
    /// </summary>
    private bool isShakeScore = false;

    /// <summary>
    /// Reads the first item of the open argument array in Tag as an int. If Tag is not an object[],
    /// the as-cast gives null and the indexing throws.
    /// </summary>
    private int ShowType
    {
        get { return (int)(Tag as object[])[0]; }
    }

    /// <summary>
    /// Resolves each widget by name once and wires the button callbacks. Every other method assumes
    /// these references are set, so this must run before OnOpen or any event handler.
    /// </summary>
    public override void BindElement()
    {
        base.BindElement();

        startObj = FindComponet<Transform>("StartUI");
        endObj = FindComponet<Transform>("EndUI");
        endLVLObj = FindComponet<Transform>("StoryUI");
        endLVLFailObj = FindComponet<Transform>("FailUI");
        Challenge_UI = FindComponet<Transform>("Challenge_UI");

        score = FindComponet<Text>("Text_Score");
        bestScore = FindComponet<Text>("Text_Best");
        endScore = FindComponet<Text>("End_Kill_Score");

        // Both arrays are sized by weapNum, and the loop fills them in step, so slot i of
        // weapItems and weapManager belong to the same on-screen weapon.
        weapManager = new WeapItemManager[weapNum];
        weapItems = new WeapItem[weapNum];
        for (int i = 0; i < weapNum; i++)
        {
            // Scene names are 1-based ("weapItem1" to "weapItem3"), while the arrays are 0-based.
            int index = i + 1;
            WeapItem weapItem = new WeapItem();
            weapItem.obj = FindComponet<Transform>("weapItem" + index);
            weapItem.numText = FindComponet<Text>("weapNum" + index);
            weapItem.timerIcon = FindComponet<Image>("TimerIcon" + index);
            weapItem.icon = FindComponet<RawImage>("Icon" + index);
            weapItem.effectPoint = FindComponet<Transform>("eff_point_" + index);
            weapItems[i] = weapItem;

            weapManager[i] = FindComponet<WeapItemManager>("weapG" + index);
        }
        MapGroupIndexText = FindComponet<Text>("MapGroupIndexText");
        MapGroupIndexText.text = string.Empty;

        killEnemyText = FindComponet<Text>("killEnemyText");
        killEnemyText.text = "0";

        combText = FindComponet<Text>("combText");
        combObj = FindComponet<Transform>("combObj");

        // The image and the button live on the same object. RefreshPowerProcess toggles the
        // image's raycastTarget, and that alone decides whether taps reach the button.
        Button_power_Image = FindComponet<Image>("Button_power");
        Button_power = FindComponet<Button>("Button_power");
        SetBtnFunc(Button_power, OnClickPowerBtn);
        powerProcess = FindComponet<Image>("powerProcess");
        powerReady = FindComponet<Transform>("powerReady");

        button_zanting = FindComponet<Button>("button_zanting");
        SetBtnFunc(button_zanting, OnClickPause);

        Pause_UI = FindComponet<Transform>("Pause_UI");
        pause_back = FindComponet<Button>("Pause_Back");
        SetBtnFunc(pause_back, OnClickPause_Back);

        pause_play = FindComponet<Button>("PLAY_Button");
        SetBtnFunc(pause_play, OnClickPause_Play);

        pause_language = FindComponet<Button>("Language_Select");
        SetBtnFunc(pause_language, OnClickPause_Langauge);

        pause_music = FindComponet<Button>("Music_Vol_Setting");
        SetBtnFunc(pause_music, OnClickPause_Music);

        pause_sound = FindComponet<Button>("Sound_Vol_Setting");
        SetBtnFunc(pause_sound, OnClickPause_Sound);

        Language_Select_Text = FindComponet<Text>("Language_Select_Text");

        Music_OFF = FindComponet<Transform>("Music_OFF");

        Music_Pic = FindComponet<Transform>("Music_Pic");

        Sound_OFF = FindComponet<Transform>("Sound_OFF");

        Sound_Pic = FindComponet<Transform>("Sound_Pic");

        //死亡结算
        End_Num_Gold = FindComponet<Text>("End_Num");                                                                   //英雄
        End_Restart_Btn = FindComponet<Button>("End_Restart_Btn");
        SetBtnFunc(End_Restart_Btn, OnClickRestart);
        End_Next_Btn = FindComponet<Button>("End_Next_Btn");
        SetBtnFunc(End_Next_Btn, OnClickNext);
        End_AD_Btn = FindComponet<Button>("End_AD_Btn");
        SetBtnFunc(End_AD_Btn, OnViewVideo);
        End_Distance_Num = FindComponet<Text>("End_Distance_Num");
        // Field and scene names cross over here. The object named End_Btn_Silver becomes
        // End_Gold_Button and opens Silver_Inside_UI, while End_Btn_Gold opens Pay_Inside_UI.
        End_Gold_Button = FindComponet<Button>("End_Btn_Silver");                                                       //英雄商店，铂金对应金币
        SetBtnFunc(End_Gold_Button, OnClickEnd_Gold_Button);
        End_Silver_GoldBest_Button = FindComponet<Button>("End_Btn_Gold");                                              //铂金商店
        SetBtnFunc(End_Silver_GoldBest_Button, OnClickEnd_Silver_GoldBest_Button);
        End_Gold_Num_total = FindComponet<Text>("End_Btn_Silver_Text");                                                 //英雄总数
        End_Silver_BestGold_Num = FindComponet<Text>("End_Btn_Gold_Text");                                              //铂金总数
        Button_switch = FindComponet<Button>("Button_switch");
        SetBtnFunc(Button_switch, OnClickButton_switch);
        End_Tips_Text = FindComponet<Text>("End_Tips_Text");

        
        //首页商店
        End_Btn_Silver_LVL = FindComponet<Button>("End_Btn_Silver_LVL");
        End_Btn_Silver_Text_LVL = FindComponet<Text>("End_Btn_Silver_Text_LVL");
        End_Btn_Gold_LVL = FindComponet<Button>("End_Btn_Gold_LVL");
        End_Btn_Gold_Text_LVL = FindComponet<Text>("End_Btn_Gold_Text_LVL");
        // The level win screen reuses the Infinite screen's shop, Next, Restart and video
        // handlers. The video payout therefore shares isToViewVideo and endGold_get across both
        // screens.
        SetBtnFunc(End_Btn_Gold_LVL, OnClickEnd_Silver_GoldBest_Button);
        SetBtnFunc(End_Btn_Silver_LVL, OnClickEnd_Gold_Button);
        End_Tips_Text_LVL = FindComponet<Text>("End_Tips_Text_LVL");
        End_Next_Btn_LVL = FindComponet<Button>("End_Next_Btn_LVL");
        SetBtnFunc(End_Next_Btn_LVL, OnClickNext);
        End_Restart_Btn_LVL = FindComponet<Button>("End_Restart_Btn_LVL");
        SetBtnFunc(End_Restart_Btn_LVL, OnClickRestart);
        End_AD_Btn_LVL = FindComponet<Button>("End_AD_Btn_LVL");
        SetBtnFunc(End_AD_Btn_LVL, OnViewVideo);

        Story_Kill_Num = FindComponet<Text>("Story_Kill_Num");
        Story_Sliver_Num = FindComponet<Text>("Story_Sliver_Num");

        // The result-screen task rows are named Story_Task1 to Story_Task3. ShowLVLWin hides the
        // rows past the level's task count.
        taskItems = new TaskItem_End[taskNum];
        for (int i = 0; i < taskNum; i++)
        {
            taskItems[i] = FindComponet<TaskItem_End>("Story_Task" + (i + 1));
        }

        //失败
        Story_Title_1_Text = FindComponet<Text>("Story_Title_1_Text");
        Fail_Restart_Btn = FindComponet<Button>("Fail_Restart_Btn");
        SetBtnFunc(Fail_Restart_Btn, OnClickRestart);
        Fail_Home_Btn = FindComponet<Button>("Fail_Home_Btn");
        SetBtnFunc(Fail_Home_Btn, OnClickFail_Home_Btn);
        //过关挑战
        Inside_Clg_Total = FindComponet<Transform>("Inside_Clg_Total");
        // Hidden until OnOpen decides by game mode whether the challenge strip belongs on the HUD.
        Inside_Clg_Total.gameObject.SetActive(false);
        Inside_Clg_Total_Btn = FindComponet<Button>("Inside_Clg_Total_Btn");
        SetBtnFunc(Inside_Clg_Total_Btn, OnClickDetail);
        for (int i = 0; i < taskSingItems.Length; i++)
        {
            taskSingItems[i] = FindComponet<TaskSignProcessItem>("Inside_Clg_Total_Icon_" + (i + 1));
        }
        taskDetailItems = FindComponet<TaskDetailItem>("Inside_Clg_Type_0");
        Button_Continue_Detail = FindComponet<Button>("Button_Continue_Detail");
        SetBtnFunc(Button_Continue_Detail, OnClickButton_Continue_Detail);
        // This widget is both the in-play prompt and the template that ShowTaskItem clones for the
        // detail list.
        Mission_Task = FindComponet<TaskItem>("Challenge_Task");

        Best = FindComponet<Transform>("Best");
        KillInfo = FindComponet<Transform>("KillInfo");

        //死亡
        fail_title = FindComponet<Text>("Fail_C_E");
        // Labels are named Fail_Tips_1_Text to Fail_Tips_3_Text. ShowLVLLose fills one distinct
        // tip into each.
        for (int i = 0; i < fail_tips.Length; i++)
        {
            fail_tips[i] = FindComponet<Text>(string.Format("Fail_Tips_{0}_Text", (i + 1)));
        }
    }

    /// <summary>
    /// Resets the HUD for a new run. It hides the result panels, zeroes score, kills and combo,
    /// empties the power gauge, rebuilds the weapon slots, and sets up either the best-score view
    /// or the challenge strip.
    /// </summary>
    public override void OnOpen()
    {
        base.OnOpen();

        startObj.gameObject.SetActive(true);
        endObj.gameObject.SetActive(false);
        endLVLObj.gameObject.SetActive(false);
        Challenge_UI.gameObject.SetActive(false);

        score.text = "0";
        // The best kill count comes from saved player data, with 0 passed as the fallback for a
        // player who has no record yet.
        bestScore.text = SingletonClass<PlayerData>.Instance.GetData(DataType.BestKillNum, 0).ToString();
        RefreshWeap();
        MapGroupIndexText.text = string.Empty;
        killEnemyText.text = "0";
        combText.text = string.Empty;
        combObj.gameObject.SetActive(false);

        powerProcess.fillAmount = 0;
        powerReady.gameObject.SetActive(false);
        // The gauge starts empty and the power button ignores taps until RefreshPowerProcess sees
        // a full gauge.
        Button_power_Image.raycastTarget = false;

        Button_power.gameObject.SetActive(SingletonClass<GameManager>.Instance.isShowPowerIcon);


        //过关状态
        if (SingletonClass<GameManager>.Instance.gameModel == GameModel.Infinite)
        {
            Inside_Clg_Total.gameObject.SetActive(false);
            Best.gameObject.SetActive(true);
            KillInfo.gameObject.SetActive(true);

        }
        else
        {
            // Level play swaps the best-score and kill widgets for the challenge strip and loads
            // this level's requirement progress.
            Inside_Clg_Total.gameObject.SetActive(true);
            Best.gameObject.SetActive(false);
            KillInfo.gameObject.SetActive(false);

            tps = SingletonClass<GameManager>.Instance.curC_Req;
            // All marks are hidden first, so a level with fewer requirements than marks leaves the
            // extra marks off.
            for (int i = 0; i < taskSingItems.Length; i++)
            {
                taskSingItems[i].gameObject.SetActive(false);
            }
            int index = 0;
            foreach (var item in tps)
            {
                taskSingItems[index].gameObject.SetActive(true);
                taskSingItems[index].on.gameObject.SetActive(false);
                taskSingItems[index].off.gameObject.SetActive(true);
                index++;
            }

            // Reapplies on/off from each requirement's complete flag. This overrides the all-off
            // defaults just set, so a requirement already complete at open shows lit.
            CheckTaskSingItemsState();
            // taskGroups is loaded only here, in the level branch. OnTask_Changed and ShowTaskItem
            // read it and expect level play.
            taskGroups = CSVDataInfo.GetTaskGroups(SingletonClass<GameManager>.Instance.cur_Lvl.taskGroupID);
        }
        // The per-requirement detail panel always starts closed.
        taskDetailItems.gameObject.SetActive(false);
    }

    private TaskItem Mission_Task;
    private List<C_TaskGroup> taskGroups;
    /// <summary>
    /// Rebuilds the weapon slots. While the machine gun is available it takes over: its slot shows
    /// and the start-weapon slots hide. Otherwise each start weapon gets its bullet bar, icon, ammo
    /// count and highlight, and the switch button appears only when two or more weapons have ammo.
    /// </summary>
    private void RefreshWeap()
    {
        List<int> weaps = SingletonClass<GameManager>.Instance.GetStartWeap();
        bool isEnoughtMachineGun = SingletonClass<GameManager>.Instance.IsEnoughWeap(DataType.MachineGun);
        if (isEnoughtMachineGun)
        {
            // The machine gun check is repeated inside the expression. In effect this is true when
            // the machine gun is available and its slot is already active, and then nothing needs
            // to change.
            bool isMachineGunShown = isEnoughtMachineGun && (SingletonClass<GameManager>.Instance.IsEnoughWeap(DataType.MachineGun) && weapItems[weapNum - 1].obj.gameObject.activeSelf);

            if (isMachineGunShown)
            {
                return;
            }
            else
            {
                // Hides one slot per start weapon. Switching is disabled, because only the machine
                // gun is usable while it is active.
                weapItems[weapNum - 1].obj.gameObject.SetActive(true);
                for (int w = 0; w < weaps.Count; w++)
                {
                    weapItems[w].obj.gameObject.SetActive(false);
                }
                Button_switch.gameObject.SetActive(false);
                return;
            }
        }
        else
        {
            // The machine gun is not available, so its slot is hidden before the regular slots are
            // rebuilt below.
            weapItems[weapNum - 1].obj.gameObject.SetActive(false);
        }



        // Counts start weapons with ammo above zero. For example, counts of 12 and 0 give wNum 1,
        // and the switch button stays hidden.
        int wNum = 0;
        for (int i = 0; i < weaps.Count; i++)
        {
            //bullet attack
            WeapLevel wLvl = SingletonClass<GameManager>.Instance.GetCurWeapLvl(weaps[i]);

            int num = SingletonClass<GameManager>.Instance.GetWeapNum((DataType)weaps[i]);
            int num_wallet = SingletonClass<GameManager>.Instance.GetWeapWalletBulletNum((DataType)weaps[i]);

            // showMaxNum and InitNum size the bar to the level's displayed bullet count, and
            // SetNum then fills it from the wallet bullet count.
            if (weapManager[i] != null)
            {
                weapManager[i].showMaxNum = wLvl.showBullet;
                weapManager[i].InitNum(wLvl.showBullet);
                weapManager[i].SetNum(num_wallet);
            }
            if (num > 0)
            {
                wNum++;
            }
            // The weapon matching the current character data type is drawn opaque. The others drop
            // to a quarter alpha, and the RGB values are kept as they were.
            float alpha = (int)SingletonClass<GameManager>.Instance.curPersonDataType == weaps[i] ? 1 : 0.25f;
            weapItems[i].icon.color = new Color(weapItems[i].icon.color.r, weapItems[i].icon.color.g, weapItems[i].icon.color.b, alpha);
            // The icon texture comes from the Tex/UI/ folder, under the scene icon name in the
            // weapon's CSV record.
            weapItems[i].icon.texture = SingletonClass<GameManager>.Instance.LoadTex("Tex/UI/", CSVDataInfo.GetWeapInfo(weaps[i]).iconScene).texture;
            weapItems[i].numText.text = num.ToString();
            weapItems[i].obj.gameObject.SetActive(true);
        }
        // Two or more weapons with ammo are needed to offer switching.
        Button_switch.gameObject.SetActive(wNum >= 2);
    }

    /// <summary>
    /// Subscribes every handler by event name. OnUnRegister must list the same name and handler
    /// pairs, or handlers stay attached after the mediator is closed.
    /// </summary>
    public override void OnRegister()
    {
        base.OnRegister();
        RegisterEvent("PlayerDied", OnDiedPlayer);
        RegisterEvent("RefreshScore", OnRefreshScore);
        RegisterEvent("ChangeWeap", OnChangeWeap);
        RegisterEvent("RefreshMapGroupIndex", OnRefreshMapGroupIndex);
        RegisterEvent("OnKillEnemy", OnKillEnemy);
        RegisterEvent("OnFireTimeEnd", OnFireTimeEnd);
        RegisterEvent("OnFireTimeRefresh", OnFireTimeRefresh);
        RegisterEvent("OnKillEnemyTimeEnd", OnKillEnemyTimeEnd);

        // Currency events are keyed by the enum name, so the event name string must match
        // DataType.Gold.ToString() and DataType.GoldBest.ToString().
        RegisterEvent(DataType.Gold.ToString(), OnRefreshGold);
        RegisterEvent(DataType.GoldBest.ToString(), OnRefreshGoldBest);
        RegisterEvent("OnViewVideoSuccess", OnViewVideoSuccess);
        RegisterEvent("OnChangePerson", OnChangePerson);
        RegisterEvent("ChangeWeapBulletNum", OnChangeWeapBulletNum);
        RegisterEvent("ToEquWeapWalletBullet", OnToEquWeapWalletBullet);
        RegisterEvent("ToEquWeapWalletBulletCompleted", OnToEquWeapWalletBulletCompleted);
        RegisterEvent("OnClickSwitchWeap", OnClickSwitchWeap);
        RegisterEvent("GetBox", OnGetBox);
        RegisterEvent("LVL_Complete", OnLVL_Complete);
        RegisterEvent("Task_Changed", OnTask_Changed);
        RegisterEvent("Task_Completed", OnTask_Completed);
    }

    /// <summary>
    /// Mirrors OnRegister pair by pair. When an event is added or removed there, the same change is
    /// needed here.
    /// </summary>
    public override void OnUnRegister()
    {
        base.OnUnRegister();
        UnRegisterEvent("PlayerDied", OnDiedPlayer);
        UnRegisterEvent("RefreshScore", OnRefreshScore);
        UnRegisterEvent("ChangeWeap", OnChangeWeap);
        UnRegisterEvent("RefreshMapGroupIndex", OnRefreshMapGroupIndex);
        UnRegisterEvent("OnKillEnemy", OnKillEnemy);
        UnRegisterEvent("OnFireTimeEnd", OnFireTimeEnd);
        UnRegisterEvent("OnFireTimeRefresh", OnFireTimeRefresh);
        UnRegisterEvent("OnKillEnemyTimeEnd", OnKillEnemyTimeEnd);

        UnRegisterEvent(DataType.Gold.ToString(), OnRefreshGold);
        UnRegisterEvent(DataType.GoldBest.ToString(), OnRefreshGoldBest);
        UnRegisterEvent("OnViewVideoSuccess", OnViewVideoSuccess);
        UnRegisterEvent("OnChangePerson", OnChangePerson);
        UnRegisterEvent("ChangeWeapBulletNum", OnChangeWeapBulletNum);
        UnRegisterEvent("ToEquWeapWalletBullet", OnToEquWeapWalletBullet);
        UnRegisterEvent("ToEquWeapWalletBulletCompleted", OnToEquWeapWalletBulletCompleted);
        UnRegisterEvent("OnClickSwitchWeap", OnClickSwitchWeap);
        UnRegisterEvent("GetBox", OnGetBox);
        UnRegisterEvent("LVL_Complete", OnLVL_Complete);
        UnRegisterEvent("Task_Changed", OnTask_Changed);
        UnRegisterEvent("Task_Completed", OnTask_Completed);
    }

    /// <summary>
    /// Plays the ammo-collect effect on the slot of the weapon a box gave. The machine gun is
    /// skipped, and so is any event without data.
    /// </summary>
    private void OnGetBox(GameEvent e)
    {
        if (e.data != null)
        {
            // e.data must be a boxed int that holds a DataType value. Unboxing any other type
            // throws.
            DataType data = (DataType)(int)e.data;
            if (data != DataType.MachineGun)
            {
                //player icon way
                List<int> weaps = SingletonClass<GameManager>.Instance.GetStartWeap();
                // The index comes from the start weapon list. A weapon that is not in that list
                // gives -1, and the array access then throws.
                int index = weaps.IndexOf((int)data);
                var weapItem = weapItems[index];

                if (weapItem != null)
                {
                    // The effect is parented to the slot's effect point and its local transform is
                    // reset, so it sits exactly on the slot at unit scale.
                    var g = SingletonClass<GameManager>.Instance.LoadObj("Prefabs/Effect/", ObjName.Eff_CollectAmmo.ToString(), weapItem.effectPoint);
                    g.transform.localPosition = Vector3.zero;
                    g.transform.localScale = Vector3.one;
                }
            }
        }
    }

    /// <summary>
    /// Switching changes the current weapon, and RefreshWeap moves the full-alpha highlight to it.
    /// </summary>
    private void OnClickSwitchWeap(GameEvent e)
    {
        RefreshWeap();
    }

    /// <summary>
    /// Runs after wallet bullets were moved into a weapon, so the slot counts and bars show the new
    /// amounts.
    /// </summary>
    private void OnToEquWeapWalletBulletCompleted(GameEvent e)
    {
        RefreshWeap();
    }

    /// <summary>
    /// Registered but does no work. The slot refresh happens on ToEquWeapWalletBulletCompleted.
    /// </summary>
    private void OnToEquWeapWalletBullet(GameEvent e)
    {
    }

    /// <summary>
    /// Any bullet count change redraws all slots through the same full rebuild.
    /// </summary>
    private void OnChangeWeapBulletNum(GameEvent e)
    {
        RefreshWeap();
    }

    /// <summary>
    /// Shows the power button whatever isShowPowerIcon said at OnOpen. A character change may also
    /// change the highlighted weapon, so the slots are rebuilt.
    /// </summary>
    private void OnChangePerson(GameEvent e)
    {
        Button_power.gameObject.SetActive(true);
        RefreshWeap();
    }

    /// <summary>
    /// Only a video requested from an end screen pays out. The flag is cleared first, so repeated
    /// success events never pay twice.
    /// </summary>
    private void OnViewVideoSuccess(GameEvent e)
    {
        if ((endObj.gameObject.activeSelf || endLVLObj.gameObject.activeSelf) && isToViewVideo)
        {
            isToViewVideo = false;
            StartCoroutine(ToAddGoldForVideo());
            Umeng.Analytics.Event("ViewVideoEnd3PTimes");

        }
    }

    /// <summary>
    /// Plays the rewarded-video payout for either end screen. The base reward was already
    /// credited when the screen opened, so only twice that amount is added here. For example, 10
    /// kills give 50 gold: the label counts from 50 to 150 over about one second, and 100 more is
    /// credited.
    /// </summary>
    IEnumerator ToAddGoldForVideo()
    {
        // The label runs from the base reward to three times it, and only the difference, twice
        // the base, is credited. The base was already added when the screen opened.
        int totalGold = endGold_get * 3;
        int add = endGold_get * 2;
        // A zero reward, after a run with no kills, skips the animation and the credit, and the
        // video buttons stay as they were.
        if (totalGold != 0)
        {
            float time = 0;
            while (time < 1)
            {
                time += Time.deltaTime;
                // Mathf.Lerp clamps its factor to the 0..1 range, so the final frame, where time
                // first reaches 1, shows exactly totalGold.
                float s = Mathf.Lerp(endGold_get, totalGold, time);
                End_Num_Gold.text = ((int)s).ToString();
                Story_Sliver_Num.text = ((int)s).ToString();
                yield return null;
            }
            // Gold is credited only after the count-up. Both video buttons are then hidden so the
            // bonus cannot be requested again from either screen.
            SingletonClass<PlayerData>.Instance.ChangeData(DataType.Gold, add);
            End_AD_Btn.gameObject.SetActive(false);
            End_AD_Btn_LVL.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Also called with null from the result screens. The event argument is not read, so any caller
    /// can refresh both GoldBest labels this way.
    /// </summary>
    private void OnRefreshGoldBest(GameEvent e)
    {
        //铂金商店
        End_Silver_BestGold_Num.text = SingletonClass<PlayerData>.Instance.GetData(DataType.GoldBest, 0).ToString();
        //英雄商店对应的铂金显示
        End_Btn_Gold_Text_LVL.text = SingletonClass<PlayerData>.Instance.GetData(DataType.GoldBest, 0).ToString();
    }

    /// <summary>
    /// Same pattern for Gold. Both shop labels are rewritten from saved data, and null is accepted
    /// for e.
    /// </summary>
    private void OnRefreshGold(GameEvent e)
    {
        //英雄商店
        End_Gold_Num_total.text = SingletonClass<PlayerData>.Instance.GetData(DataType.Gold, 0).ToString();
        //普通商店里的黄金
        End_Btn_Silver_Text_LVL.text = SingletonClass<PlayerData>.Instance.GetData(DataType.Gold, 0).ToString();
    }

    /// <summary>
    /// Runs when the combo window ends. It writes the final continuous-kill count to the label and
    /// hides the combo badge.
    /// </summary>
    private void OnKillEnemyTimeEnd(GameEvent e)
    {
        combText.text = SingletonClass<GameManager>.Instance.killEnemyNumContinue.ToString();
        combObj.gameObject.SetActive(false);
    }

    /// <summary>
    /// Hiding the machine gun slot first makes RefreshWeap's "already shown" check fail. If the
    /// machine gun still counts as available, it is shown again; otherwise the start-weapon slots
    /// are rebuilt.
    /// </summary>
    private void OnFireTimeEnd(GameEvent e)
    {
        weapItems[weapNum - 1].obj.gameObject.SetActive(false);
        RefreshWeap();
    }

    private void OnFireTimeRefresh(GameEvent e)
    {
        // e.data is read as a boxed float, the elapsed fraction of fire time. The radial fill
        // shows the remainder: 0.3 elapsed gives 0.7.
        weapItems[weapNum - 1].timerIcon.fillAmount = 1 - (float)e.data;
    }

    /// <summary>
    /// Updates the kill counter and the combo badge on every kill, then refreshes the power gauge,
    /// since kills feed it.
    /// </summary>
    private void OnKillEnemy(GameEvent e)
    {
        killEnemyText.text = SingletonClass<GameManager>.Instance.killEnemyNum.ToString();
        // A combo is shown only from the second continuous kill on. A single kill hides the badge.
        if (SingletonClass<GameManager>.Instance.killEnemyNumContinue > 1)
        {
            combObj.gameObject.SetActive(true);
            combText.text = SingletonClass<GameManager>.Instance.killEnemyNumContinue.ToString();
            // Punch effect: the badge scales to 1.5 in 0.2 s, then back to 1 in 0.1 s, using
            // DOTween. Kills in quick succession restart the punch each time.
            combObj.transform.DOScale(Vector3.one * 1.5f, 0.2f).OnComplete(() =>
            {
                combObj.transform.DOScale(Vector3.one, 0.1f);
            });
        }
        else
        {
            combObj.gameObject.SetActive(false);
        }

        //powerProcess update
        RefreshPowerProcess();
    }

    /// <summary>
    /// GetPowerProcess is treated as a 0..1 fraction. A value of 1 or more both lights the ready
    /// marker and makes the button tappable.
    /// </summary>
    private void RefreshPowerProcess()
    {
        float process = SingletonClass<GameManager>.Instance.GetPowerProcess();
        powerProcess.fillAmount = process;
        powerReady.gameObject.SetActive(process >= 1);
        Button_power_Image.raycastTarget = process >= 1;
    }

    /// <summary>
    /// Shows the current map group index as plain text.
    /// </summary>
    private void OnRefreshMapGroupIndex(GameEvent e)
    {
        MapGroupIndexText.text = SingletonClass<GameManager>.Instance.curMapGroupIndex.ToString(); ;
    }

    private void OnChangeWeap(GameEvent e)
    {
        RefreshWeap();
    }

    /// <summary>
    /// Infinite mode shows the raw score. Level play shows the distance still left to the goal
    /// instead.
    /// </summary>
    private void OnRefreshScore(GameEvent e)
    {
        if (SingletonClass<GameManager>.Instance.gameModel == GameModel.Infinite)
        {
            score.text = SingletonClass<GameManager>.Instance.Score.ToString();
        }
        else
        {
            // Remaining distance is houseDis minus score, clamped to 0..houseDis. For example,
            // houseDis 1000 and score 800 show 200, and a score of 1200 shows 0.
            float distance = SingletonClass<GameManager>.Instance.cur_Lvl.houseDis - SingletonClass<GameManager>.Instance.Score;
            distance = Mathf.Clamp(distance, 0, SingletonClass<GameManager>.Instance.cur_Lvl.houseDis);
            score.text = distance.ToString();

            //特效
            if (!isShakeScore)
            {
                // The shake starts once, when less than a quarter of the distance is left. With
                // houseDis 1000 it triggers at remaining 249 or less.
                if (distance < SingletonClass<GameManager>.Instance.cur_Lvl.houseDis * 0.25f)
                {
                    isShakeScore = true;
                    ToShakeScore();
                }
            }
        }
    }

    private void OnLVL_Complete(GameEvent e)
    {
        // Level complete: shows the end dialogue first, if the level has one and this chapter
        // level is not yet unlocked; otherwise it goes straight to the result screens.
        startObj.gameObject.SetActive(false);
        //won
        if (SingletonClass<GameManager>.Instance.cur_Lvl.dialogueEnd != 0 && !SingletonClass<PlayerData>.Instance.IsUnlockChapterLVL(SingletonClass<GameManager>.Instance.curLvlId))
        {
            //不能反复打开一个界面，必须确保关闭之后；
            StartCoroutine(ShowEndStory());
        }
        else
        {
            ShowDiedLVL();
        }
    }

    /// <summary>
    /// Starts the intercom effect, waits 0.8 s, then opens Dialogue_UI with the dialogue data and
    /// its id. The callback given to OpenUI continues with DelayEndStory.
    /// </summary>
    IEnumerator ShowEndStory()
    {
        SendEvent(new GameEvent() { eventName = "Start_InterPhone" });
        // WaitForSeconds uses scaled time, so this delay does not advance while Time.timeScale is
        // 0.
        yield return new WaitForSeconds(0.8f);

        Singleton<UIManager>.Instance.OpenUI("Dialogue_UI", "Prefabs/UI/", new object[] { CSVDataInfo.GetC_Dialogue(SingletonClass<GameManager>.Instance.cur_Lvl.dialogueEnd), SingletonClass<GameManager>.Instance.cur_Lvl.dialogueEnd }, () =>
        {
            StartCoroutine(DelayEndStory());
        });
    }

    /// <summary>
    /// Closes the intercom in two steps, End and then Close, 0.8 s apart, before showing the level
    /// result.
    /// </summary>
    IEnumerator DelayEndStory()
    {
        // Checked again because DelayEndStory only needs the intercom close when a dialogue was
        // shown.
        if (SingletonClass<GameManager>.Instance.cur_Lvl.dialogueEnd != 0)
        {
            SendEvent(new GameEvent() { eventName = "End_InterPhone" });
            yield return new WaitForSeconds(0.8f);

            SendEvent(new GameEvent() { eventName = "Close_InterPhone" });
        }

        ShowDiedLVL();
    }

    /// <summary>
    /// Stores the cause of death as a string for the analytics event sent from ShowDiedMenu. A
    /// death without data keeps the previous value.
    /// </summary>
    private void OnDiedPlayer(GameEvent e)
    {
        if (e.data != null)
        {
            diedForObj = e.data.ToString();
        }
        // The result screen waits one second after death, so the death can play out first.
        StartCoroutine(DelayShowDied());
    }

    IEnumerator DelayShowDied()
    {
        yield return new WaitForSeconds(1f);
        // Level play decides win or loss from gameState. Every other mode gets the Infinite result
        // screen.
        if (SingletonClass<GameManager>.Instance.gameModel == GameModel.Lvl)
        {
            ShowDiedLVL();
        }
        else
        {
            ShowDiedMenu();
        }
    }

    /// <summary>
    /// Shared entry point for death and level completion. gameState WinLVL means the level was won,
    /// and any other state counts as a loss.
    /// </summary>
    private void ShowDiedLVL()
    {
        if (SingletonClass<GameManager>.Instance.gameState == GameState.WinLVL)
        {
            ShowLVLWin();
        }
        else
        {
            ShowLVLLose();
        }
    }

    /// <summary>
    /// Level loss: records distance and kills per level for analytics, shows the fail panel titled
    /// "chapter-level name", and fills three distinct tips.
    /// </summary>
    private void ShowLVLLose()
    {
        Umeng.Analytics.Event("St_Distances_" + (SingletonClass<GameManager>.Instance.curLvlId + 1), SingletonClass<GameManager>.Instance.curMapGroupIndex.ToString());
        Umeng.Analytics.Event("St_Kills_" + (SingletonClass<GameManager>.Instance.curLvlId+1), SingletonClass<GameManager>.Instance.killEnemyNum.ToString());

        startObj.gameObject.SetActive(false);
        endLVLFailObj.gameObject.SetActive(true);

        // Both parts of the title are shown 1-based. For example, chapter id 0 and level id 2 give
        // "1-3".
        fail_title.text = (SingletonClass<GameManager>.Instance.curChapterId + 1) + "-" + (SingletonClass<GameManager>.Instance.curLvlId + 1) + " " + SingletonClass<GameManager>.Instance.GetText(SingletonClass<GameManager>.Instance.cur_Lvl.nameIndex);

        List<int> pickedTips = new List<int>();
        // Draws weighted random tips until three distinct ids are placed. The loop only ends once
        // three different ids have come up, so the tip table must offer at least three distinct
        // ids.
        for (int i = 0; i < 3; i++)
        {
            int index = SingletonClass<GameManager>.Instance.GetRandIndex(TipsData.tipsP);
            int id = TipsData.tipsIndex[index];
            if (pickedTips.Contains(id))
            {
                // A duplicate draw is retried for the same slot by stepping i back before the
                // loop's increment.
                i--;
                continue;
            }
            else
            {
                pickedTips.Add(id);
                fail_tips[i].text = SingletonClass<GameManager>.Instance.GetText(id);
            }
        }
    }

    /// <summary>
    /// Currency totals before and after the level rewards. The result screen counts each label up
    /// from the old value to the new one.
    /// </summary>
    private int lvl_oldSilver;
    private int lvl_oldGold;
    private int lvl_newSilver;
    private int lvl_newGold;

    /// <summary>
    /// Debounce flag for the weapon switch button, cleared by SwitchOver after switchCDTime
    /// seconds.
    /// </summary>
    private bool isSwitching = false;
    /// <summary>
    /// Incremented on each prompt shown. This file does not read it.
    /// </summary>
    private int ShowPromptTaskCount = 0;
    private int ShowPromptTaskCompleteCount = 0;
    /// <summary>
    /// Next progress value per requirement id at which a prompt appears. It starts at the group's
    /// promptInteral and grows by that interval after each prompt.
    /// </summary>
    Dictionary<int, int> oldPromptNumDic = new Dictionary<int, int>();
    /// <summary>
    /// Pool of detail rows cloned from Mission_Task. It grows as needed and its rows are reused on
    /// later opens.
    /// </summary>
    List<TaskItem> taskItems_details = new List<TaskItem>();

    float switchCDTime = 0.5f;

    /// <summary>
    /// Level win. It credits the kill gold and this run's newly finished challenge gold (GoldBest),
    /// saves, and animates the counters. Next and video are shown only when the Gold count-up ends,
    /// or at once if any step throws.
    /// </summary>
    private void ShowLVLWin()
    {
        startObj.gameObject.SetActive(false);
        endLVLObj.gameObject.SetActive(true);
        // Any exception in the steps below skips the rest and jumps to ShowLVLCompleteEnd, so the
        // player is never left without buttons.
        try
        {
            Umeng.Analytics.Event("St_Kills_" + (SingletonClass<GameManager>.Instance.curLvlId + 1), SingletonClass<GameManager>.Instance.killEnemyNum.ToString());
            Umeng.Analytics.Event("St_Pass_" + (SingletonClass<GameManager>.Instance.curLvlId + 1));

            // Next, video and restart stay hidden while the rewards animate. ShowLVLCompleteEnd
            // brings Next and video back.
            End_Next_Btn_LVL.gameObject.SetActive(false);
            End_AD_Btn_LVL.gameObject.SetActive(false);
            End_Restart_Btn_LVL.gameObject.SetActive(false);

            int index = SingletonClass<GameManager>.Instance.GetRandIndex(TipsData.tipsP);
            int id = TipsData.tipsIndex[index];
            End_Tips_Text_LVL.text = SingletonClass<GameManager>.Instance.GetText(id);

            Story_Kill_Num = FindComponet<Text>("Story_Kill_Num");
            Story_Sliver_Num = FindComponet<Text>("Story_Sliver_Num");

            //t1
            lvl_oldSilver = SingletonClass<PlayerData>.Instance.GetData(DataType.Gold, 0);
            // The old totals are read before any reward is added this run. They are the start
            // values of the counter animations.
            lvl_oldGold = SingletonClass<PlayerData>.Instance.GetData(DataType.GoldBest, 0);

            // The reward is 5 gold per kill, rounded up if the product has a fraction. For
            // example, 10 kills give 50.
            float getGold = SingletonClass<GameManager>.Instance.killEnemyNum * 5;     //击杀敌人获得金币数
            endGold_get = (int)getGold;
            if (getGold > endGold_get)
            {
                endGold_get = endGold_get + 1;
            }
            // Gold is credited immediately. The animations below only display it, so leaving the
            // screen early does not lose the reward.
            SingletonClass<PlayerData>.Instance.ChangeData(DataType.Gold, endGold_get);

            Story_Sliver_Num.text = "0";
            // After 0.5 s the kill gold label counts from 0 to the reward, then a silver icon
            // flies to the Gold total label.
            StartCoroutine(PlayTextNumAnimation(Story_Sliver_Num, 0, endGold_get, () =>
            {
                Singleton<UIManager>.Instance.MoveUIEffect(ObjName.UI_Sliver.ToString(),
                    Story_Sliver_Num.transform.position, End_Btn_Silver_Text_LVL.transform.position, null, 1);
            }, 0.5f));

            Story_Kill_Num.text = SingletonClass<GameManager>.Instance.killEnemyNum.ToString();

            // Called with null only to redraw the shop labels. Their values are overwritten again
            // further down with the old totals.
            OnRefreshGold(null);
            OnRefreshGoldBest(null);

            //task
            C_LVL lvl = SingletonClass<GameManager>.Instance.cur_Lvl;
            // Requirement groups for this level, in the order used to fill the three result rows.
            var taskGroups = CSVDataInfo.GetTaskGroups(lvl.taskGroupID);
            int maxTaskCount = taskGroups.Count;
            int gold = 0;

            // Level number shown as curLvlId % 5 + 1. For example, chapter id 0 and level id 6
            // give "1-2".
            Story_Title_1_Text.text = string.Format("{0}-{1} {2}", SingletonClass<GameManager>.Instance.curChapterId + 1, SingletonClass<GameManager>.Instance.curLvlId % 5 + 1, SingletonClass<GameManager>.Instance.GetText(lvl.nameIndex));

            // One-time bonus after chapter 0, level id 1. When the GuidWeap key is missing, the
            // flag is set and 10 pistol and 500 gold are given. The key stops it from repeating.
            if (SingletonClass<GameManager>.Instance.curChapterId == 0 && SingletonClass<GameManager>.Instance.curLvlId == 1 && !SingletonClass<PlayerData>.Instance.HasKey(DataType.GuidWeap.ToString()))
            {
                SingletonClass<PlayerData>.Instance.SetData(DataType.GuidWeap, 1);
                SingletonClass<PlayerData>.Instance.ChangeWeapData(DataType.Pistol, 10);
                SingletonClass<PlayerData>.Instance.ChangeData(DataType.Gold, 500);
            }

            // Rows past the group count are hidden. For example, two groups leave row 3 off.
            for (int i = 0; i < taskNum; i++)
            {
                if (i >= maxTaskCount)
                {
                    taskItems[i].gameObject.SetActive(false);
                }
                else
                {
                    taskItems[i].gameObject.SetActive(true);
                    // Combines two records: the saved per-level result for this requirement, from
                    // PlayerData, and this run's progress, from GameManager.
                    var requireProcess = SingletonClass<PlayerData>.Instance.GetTaskProcess(lvl.id, (RequrementType)taskGroups[i].requireID);
                    var cq = CSVDataInfo.GetC_Require(taskGroups[i].requireID);
                    var tp = SingletonClass<GameManager>.Instance.GetTaskProcess(requireProcess.id);

                    // Description template: "%d" is replaced by the target and "%e" by the second
                    // target. For example, "Kill %d" with target 20 reads "Kill 20".
                    var desc = SingletonClass<GameManager>.Instance.GetText(cq.nameIndex).Replace("%d", tp.target.ToString()).Replace("%e", tp.target2.ToString());
                    // Three row states. objs[0] means the save already marks it complete, objs[2]
                    // means it is not done in this run, and objs[1] means it was finished in this
                    // run and pays its gold.
                    if (requireProcess.complete == 1)
                    {
                        taskItems[i].objs[0].SetActive(true);
                        taskItems[i].objs[1].SetActive(false);
                        taskItems[i].objs[2].SetActive(false);
                        taskItems[i].descTexts[0].text = desc;
                    }

                    else if (tp == null || tp.complete == 0)
                    {
                        // Not finished: only the plain description row shows, with no reward.
                        taskItems[i].objs[0].SetActive(false);
                        taskItems[i].objs[1].SetActive(false);
                        taskItems[i].objs[2].SetActive(true);
                        taskItems[i].descTexts[2].text = desc;
                    }
                    else
                    {
                        // Finished this run: the row's gold is added to the GoldBest sum that is
                        // credited after the loop.
                        taskItems[i].objs[0].SetActive(false);
                        taskItems[i].objs[1].SetActive(true);
                        taskItems[i].objs[2].SetActive(false);
                        taskItems[i].descTexts[1].text = desc;

                        taskItems[i].addSliverText.text = taskGroups[i].gold.ToString();
                        gold += taskGroups[i].gold;

                        // Copied into locals because the tween and coroutine callbacks run later.
                        // Inside them the shared loop variable i would already have moved on.
                        Vector3 pos = taskItems[i].addSliverText.transform.position;
                        Text txt = taskItems[i].addSliverText;
                        int gd = taskGroups[i].gold;
                        //juli
                        Vector3 originGoldRTPos = taskItems[i].goldTran.localPosition;
                        // The gold block starts 200 units to the right and slides back over 0.5 s.
                        // After the slide, its number counts up and a gold icon flies to the
                        // GoldBest label.
                        taskItems[i].goldTran.localPosition = originGoldRTPos + new Vector3(200, 0);
                        taskItems[i].goldTran.DOLocalMove(originGoldRTPos, 0.5f).OnComplete(delegate ()
                        {
                            StartCoroutine(PlayTextNumAnimation(txt, 0, gd, delegate
                            {
                                Singleton<UIManager>.Instance.MoveUIEffect(ObjName.UI_Gold.ToString(),
                                    pos, End_Btn_Gold_Text_LVL.transform.position, null, 0);

                            }));
                        });
                        // Reports which task id was cleared on this level, one event per newly
                        // finished task.
                        Umeng.Analytics.Event("St_Clg_" + (SingletonClass<GameManager>.Instance.curLvlId + 1), taskGroups[i].taskID.ToString());
                    }
                }
            }

            // Credits all newly finished task gold in one change, skipped when none was earned.
            if (gold != 0)
            {
                SingletonClass<PlayerData>.Instance.ChangeData(DataType.GoldBest, gold);
            }

            // Saves after both currencies and the guide bonus are applied, so the rewards are
            // persisted before the animations play.
            SingletonClass<GameManager>.Instance.SaveGameData();

            //t2
            lvl_newSilver = SingletonClass<PlayerData>.Instance.GetData(DataType.Gold, 0);
            // Read after every credit, so these include kill gold, task gold and the guide bonus.
            lvl_newGold = SingletonClass<PlayerData>.Instance.GetData(DataType.GoldBest, 0);

            // The labels are set back to the pre-reward totals, so the 2.8 s delayed count-up
            // visibly rises to the new values.
            End_Btn_Silver_Text_LVL.text = lvl_oldSilver.ToString();
            End_Btn_Gold_Text_LVL.text = lvl_oldGold.ToString();
            Action ac = () =>
            {
                ShowLVLCompleteEnd();
            };
            // Only the Gold counter's callback shows the final buttons. The GoldBest counter runs
            // in parallel, with the same delay and length.
            StartCoroutine(PlayTextNumAnimation(End_Btn_Silver_Text_LVL, lvl_oldSilver, lvl_newSilver, ac, 2.8f));
            StartCoroutine(PlayTextNumAnimation(End_Btn_Gold_Text_LVL, lvl_oldGold, lvl_newGold, null, 2.8f));
    }
        catch (System.Exception)
        {
            // Fallback after an exception: skips the animations and shows the buttons at once.
            ShowLVLCompleteEnd();
        }
    }

    /// <summary>
    /// Brings back Next and the video button on the level win screen, then counts this result for
    /// the interstitial schedule.
    /// </summary>
    void ShowLVLCompleteEnd()
    {
        End_Next_Btn_LVL.gameObject.SetActive(true);
        End_AD_Btn_LVL.gameObject.SetActive(true);
        CheckInterstitial();
    }

    /// <summary>
    /// Waits a single frame and ends.
    /// </summary>
    private IEnumerator PlayGoldAnimation()
    {
        yield return null;
    }

    /// <summary>
    /// After waitTime seconds of scaled time, counts the label from start to end over about one
    /// second, then calls ac if given.
    /// </summary>
    private IEnumerator PlayTextNumAnimation(Text text, int start, int end, Action ac, float waitTime = 0)
    {
        yield return new WaitForSeconds(waitTime);

        float t = 0;
        while (t < 1f)
        {
            t += Time.deltaTime;
            // The value is truncated to int. For start 100, end 150 and t 0.5 it shows 125; the
            // frame where t reaches 1 shows end, because Lerp clamps.
            int n = (int)Mathf.Lerp(start, end, t / 1f);
            text.text = n.ToString();
            yield return null;
        }
        if (ac != null)
        {
            ac();
        }
    }

    /// <summary>
    /// Infinite-mode result. It credits the kill gold, shows kills, distance and a tip, updates
    /// best records and lifetime totals, sends analytics and runs the interstitial check.
    /// </summary>
    private void ShowDiedMenu()
    {
        startObj.gameObject.SetActive(false);
        endObj.gameObject.SetActive(true);

        endScore.text = SingletonClass<GameManager>.Instance.killEnemyNum.ToString();   //爆头数量

        // Same reward rule as the level win: 5 gold per kill, rounded up. It is credited here, and
        // the video can add twice as much again.
        float getGold = SingletonClass<GameManager>.Instance.killEnemyNum * 5;     //击杀敌人获得金币数
        endGold_get = (int)getGold;
        if (getGold > endGold_get)
        {
            endGold_get = endGold_get + 1;
        }
        SingletonClass<PlayerData>.Instance.ChangeData(DataType.Gold, endGold_get);
        End_Num_Gold.text = endGold_get.ToString();

        OnRefreshGold(null);
        OnRefreshGoldBest(null);

        // The video button appears only if a rewarded video is already loaded when the screen
        // opens.
        if (SingletonClass<ADManager>.Instance.isReadyVideoAd())
        {
            End_AD_Btn.gameObject.SetActive(true);
        }
        else
        {
            End_AD_Btn.gameObject.SetActive(false);
        }

        // Distance is shown as the score followed by localized text 2, the unit.
        End_Distance_Num.text = string.Format("{0} {1}", SingletonClass<GameManager>.Instance.Score,
            SingletonClass<GameManager>.Instance.GetText(2));   //单位：米

        // Exactly one of Next and Restart shows. A run with kills offers Next; a run with zero
        // kills offers Restart.
        End_Next_Btn.gameObject.SetActive(SingletonClass<GameManager>.Instance.killEnemyNum != 0);
        End_Restart_Btn.gameObject.SetActive(SingletonClass<GameManager>.Instance.killEnemyNum == 0);

        // The best kill count and best distance are each replaced only when beaten. Ties keep the
        // old record and send no event.
        if (SingletonClass<GameManager>.Instance.killEnemyNum > SingletonClass<PlayerData>.Instance.GetData(DataType.BestKillNum, 0))
        {
            SingletonClass<PlayerData>.Instance.SetData(DataType.BestKillNum, SingletonClass<GameManager>.Instance.killEnemyNum);
            Umeng.Analytics.Event("KillNumBest", SingletonClass<GameManager>.Instance.killEnemyNum.ToString());
        }
        // The score is compared as it is but stored truncated to int. For example, 512.7 is saved
        // as 512.
        if (SingletonClass<GameManager>.Instance.Score > SingletonClass<PlayerData>.Instance.GetData(DataType.BestDis, 0))
        {
            SingletonClass<PlayerData>.Instance.SetData(DataType.BestDis, (int)SingletonClass<GameManager>.Instance.Score);
            Umeng.Analytics.Event("RunDisBest", SingletonClass<GameManager>.Instance.Score.ToString());
        }

        Umeng.Analytics.Event("RunDis", SingletonClass<GameManager>.Instance.Score.ToString());
        Umeng.Analytics.Event("KillNum", SingletonClass<GameManager>.Instance.killEnemyNum.ToString());
        Umeng.Analytics.Event("DiedForEnemyID", diedForObj);
        Umeng.Analytics.Event("DiedObs", SingletonClass<GameManager>.Instance.curObsType);

        Umeng.Analytics.Event("Through_Area", SingletonClass<GameManager>.Instance.curMapGroupIndex.ToString());
        // Early death buckets: a score of 300 or less, or above 300 up to 500. Higher scores send
        // neither event.
        if (SingletonClass<GameManager>.Instance.Score <= 300)
        {
            Umeng.Analytics.Event("S_01_Die_Before300");
        }
        else if (SingletonClass<GameManager>.Instance.Score <= 500)
        {
            Umeng.Analytics.Event("S_02_Die_After300Before500");
        }

        // The pick-up fire rate is rounded to two decimals before being sent as text.
        double fireRate = System.Math.Round(SingletonClass<GameManager>.Instance.GetShootByPickUpWeap(), 2);
        Umeng.Analytics.Event("Fire_Rate", fireRate.ToString());
        // Lifetime distance and kill totals are added as longs.
        SingletonClass<PlayerData>.Instance.ChangeDataLong(DataType.AllRunDis, (long)SingletonClass<GameManager>.Instance.Score);
        SingletonClass<PlayerData>.Instance.ChangeDataLong(DataType.AllKillNum, SingletonClass<GameManager>.Instance.killEnemyNum);

        //Interstitial
        CheckInterstitial();

        // Picks one weighted random tip for the result screen.
        int index = SingletonClass<GameManager>.Instance.GetRandIndex(TipsData.tipsP);
        int id = TipsData.tipsIndex[index];
        End_Tips_Text.text = SingletonClass<GameManager>.Instance.GetText(id);
    }

    /// <summary>
    /// Counts each finished result, from either result screen, and decides between showing and
    /// preloading an interstitial.
    /// </summary>
    void CheckInterstitial()
    {
        SingletonClass<GameManager>.Instance.loseGameTimes++;
        // Counts divisible by 2, 5 or 8 show an interstitial if one is ready. For example, counts
        // 2, 4, 5 and 8 show, while 1, 3 and 7 fall to the next branch.
        if (SingletonClass<GameManager>.Instance.loseGameTimes % 2 == 0 || SingletonClass<GameManager>.Instance.loseGameTimes % 5 == 0
            || SingletonClass<GameManager>.Instance.loseGameTimes % 8 == 0)
        {
            if (SingletonClass<ADManager>.Instance.IsReadyInterstitial())
            {
                SingletonClass<ADManager>.Instance.ShowInterstitial();
                Umeng.Analytics.Event("InterTimes");
            }
        }
        else if (SingletonClass<GameManager>.Instance.loseGameTimes % 1 == 0 || SingletonClass<GameManager>.Instance.loseGameTimes % 3 == 0
               || SingletonClass<GameManager>.Instance.loseGameTimes % 6 == 0 || SingletonClass<GameManager>.Instance.loseGameTimes % 9 == 0)
        {
            // Every count that reaches this branch qualifies, since any n % 1 is 0. An
            // interstitial is requested only when none is loaded yet.
            if (!SingletonClass<ADManager>.Instance.IsReadyInterstitial())
            {
                SingletonClass<ADManager>.Instance.RequestInterstitial();
            }
        }

    }

    /// <summary>
    /// Opens the GoldBest shop.
    /// </summary>
    private void OnClickEnd_Silver_GoldBest_Button()
    {
        Singleton<UIManager>.Instance.OpenUI("Pay_Inside_UI");
    }

    /// <summary>
    /// Opens the shop named Silver_Inside_UI, which the Gold buttons lead to.
    /// </summary>
    private void OnClickEnd_Gold_Button()
    {
        Singleton<UIManager>.Instance.OpenUI("Silver_Inside_UI");
    }

    /// <summary>
    /// The flag is set before the ad starts, so the success event can tell this request apart from
    /// videos started elsewhere.
    /// </summary>
    private void OnViewVideo()
    {
        isToViewVideo = true;
        SingletonClass<ADManager>.Instance.showVideoAD();
    }

    private void OnClickNext()     //下一关
    {
        // Opens the card screen. Both result screens use this handler for Next.
        Singleton<UIManager>.Instance.OpenUI("Card_UI");
    }

    /// <summary>
    /// Hands the restart to GameManager. This mediator's own state is reset later in OnOpen.
    /// </summary>
    private void OnClickRestart()
    {
        SingletonClass<GameManager>.Instance.RestartGame();
    }

    /// <summary>
    /// Closes this menu first, then loads scene index 0 asynchronously.
    /// </summary>
    private void OnClickFail_Home_Btn()
    {
        ToCloseMenu();
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(0);
    }

    /// <summary>
    /// Fires the power only during play and only with a full gauge. It removes all enemies, clears
    /// the gauge and redraws it.
    /// </summary>
    private void OnClickPowerBtn()
    {
        if (!IsInGame())
        {
            return;
        }
        float process = SingletonClass<GameManager>.Instance.GetPowerProcess();
        if (process >= 1)
        {
            SingletonClass<GameManager>.Instance.DeleteAllEnemy();
            SingletonClass<GameManager>.Instance.ClearPower();
            RefreshPowerProcess();
        }
    }

    /// <summary>
    /// Debounces switching for switchCDTime seconds, through Invoke of SwitchOver. It broadcasts
    /// OnClickSwitchWeap, which this mediator also handles to redraw its slots, and adds one to the
    /// switch challenge (req_10).
    /// </summary>
    private void OnClickButton_switch()
    {
        if (isSwitching)
        {
            return;
        }
        isSwitching = true;
        SendEvent(new GameEvent() { eventName = "OnClickSwitchWeap" });
        Invoke("SwitchOver", switchCDTime);

        //Task_Changed
        SingletonClass<GameManager>.Instance.ChangeTaskState(RequrementType.req_10, 1, true);
    }

    /// <summary>
    /// Invoked by name from OnClickButton_switch. Renaming it breaks the string-based Invoke call.
    /// </summary>
    private void SwitchOver()
    {
        isSwitching = false;
    }

    // 是否在游戏中
    private bool IsInGame()
    {
        // Only GameState.Start counts as in play. Pause, win and other states do not.
        if (SingletonClass<GameManager>.Instance.gameState == GameState.Start)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Pause without the pause panel, used when the challenge details open. It syncs the sound and
    /// music icons, stops the looping weapon sound, disables the joystick and freezes time.
    /// </summary>
    private void PauseGame()
    {
        if (!IsInGame())
        {
            return;
        }

        //of pause
        SetSoundState(!(SingletonClass<PlayerData>.Instance.GetData(DataType.Sound, 1) == 0));
        // Stored setting 0 means off, and any other value means on. The fallback is 1, so a
        // missing setting shows as on.
        SetMusicState(!(SingletonClass<PlayerData>.Instance.GetData(DataType.Music, 1) == 0));
        Singleton<SoundManager>.Instance.StopLoopWeap();

        SingletonClass<GameManager>.Instance.SetEasyJoyState(false);
        // Time.timeScale 0 also stops every WaitForSeconds and Time.deltaTime based animation in
        // this class until ContinueGame or another resume sets it back to 1.
        Time.timeScale = 0;
        SingletonClass<GameManager>.Instance.gameState = GameState.Pause;
    }

    /// <summary>
    /// Reverses PauseGame: joystick back on, time running, and state back to Start, so IsInGame
    /// passes again.
    /// </summary>
    private void ContinueGame()
    {
        SingletonClass<GameManager>.Instance.SetEasyJoyState(true);
        Time.timeScale = 1;
        SingletonClass<GameManager>.Instance.gameState = GameState.Start;
    }

    /// <summary>
    /// Same freeze as PauseGame, plus the pause panel and the current language label.
    /// </summary>
    private void OnClickPause()
    {
        if (!IsInGame())
        {
            return;
        }

        //of pause
        SetSoundState(!(SingletonClass<PlayerData>.Instance.GetData(DataType.Sound, 1) == 0));
        SetMusicState(!(SingletonClass<PlayerData>.Instance.GetData(DataType.Music, 1) == 0));
        Singleton<SoundManager>.Instance.StopLoopWeap();

        SingletonClass<GameManager>.Instance.SetEasyJoyState(false);
        Time.timeScale = 0;
        Pause_UI.gameObject.SetActive(true);
        SingletonClass<GameManager>.Instance.gameState = GameState.Pause;
        // Language types are treated as 1-based. For example, type 1 shows languageTexts[0].
        Language_Select_Text.text = PlayerData.languageTexts[(int)SingletonClass<GameManager>.Instance.curLanguageType - 1];
    }

    /// <summary>
    /// Resume from the pause panel. It restores the joystick, time scale and Start state, and hides
    /// the panel.
    /// </summary>
    private void OnClickPause_Play()
    {
        SingletonClass<GameManager>.Instance.SetEasyJoyState(true);
        Time.timeScale = 1;
        Pause_UI.gameObject.SetActive(false);
        SingletonClass<GameManager>.Instance.gameState = GameState.Start;
    }

    private void OnClickPause_Back()
    {
        // Time.timeScale is global and is not reset by a scene load, so it is restored to 1 before
        // returning to scene 0.
        Time.timeScale = 1;
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
    }

    /// <summary>
    /// Steps through language types 1 to 7 and wraps around. For example, 7 + 1 = 8 goes back to 1.
    /// </summary>
    private void OnClickPause_Langauge()
    {
        int lan = (int)SingletonClass<GameManager>.Instance.curLanguageType + 1;
        if (lan >= 8)
        {
            lan = 1;
        }
        SingletonClass<GameManager>.Instance.curLanguageType = (LanguageType)(lan);
        Language_Select_Text.text = PlayerData.languageTexts[lan - 1];
    }

    private void OnClickPause_Music()
    {
        int music = SingletonClass<PlayerData>.Instance.GetData(DataType.Music, 1);
        // Toggles the saved music flag between 0 and 1, then updates the icon and volume to match.
        // Any nonzero value counts as on and turns off.
        if (music != 0)
        {
            SingletonClass<PlayerData>.Instance.SetData(DataType.Music, 0);
            SetMusicState(false);
            Singleton<SoundManager>.Instance.SetVolume_Music(0);
        }
        else
        {
            SingletonClass<PlayerData>.Instance.SetData(DataType.Music, 1);
            SetMusicState(true);
            Singleton<SoundManager>.Instance.SetVolume_Music(1);
        }
    }

    /// <summary>
    /// Same toggle for sound effects, with the same 0 or 1 values and icons.
    /// </summary>
    private void OnClickPause_Sound()
    {
        int sound = SingletonClass<PlayerData>.Instance.GetData(DataType.Sound, 1);
        if (sound != 0)
        {
            SingletonClass<PlayerData>.Instance.SetData(DataType.Sound, 0);
            SetSoundState(false);
            Singleton<SoundManager>.Instance.SetVolume_Sound(0);
        }
        else
        {
            SingletonClass<PlayerData>.Instance.SetData(DataType.Sound, 1);
            SetSoundState(true);
            Singleton<SoundManager>.Instance.SetVolume_Sound(1);
        }
    }

    /// <summary>
    /// Off and on icons are exclusive, so exactly one shows.
    /// </summary>
    private void SetMusicState(bool state)
    {
        Music_OFF.gameObject.SetActive(!state);
        Music_Pic.gameObject.SetActive(state);
    }

    private void SetSoundState(bool state)
    {
        Sound_OFF.gameObject.SetActive(!state);
        Sound_Pic.gameObject.SetActive(state);
    }

    /// <summary>
    /// 达成条件，提升任务
    /// </summary>
    /// <param name="e.data">TaskSign</param>
    private void OnTask_Changed(GameEvent e)
    {
        // e.data is the requirement id, boxed as int. Its group is looked up in this level's
        // taskGroups.
        int changedId = (int)e.data;

        TaskProcess tp = SingletonClass<GameManager>.Instance.GetTaskProcess(changedId);
        C_TaskGroup taskGroup = taskGroups.Find((C_TaskGroup it) =>
        {
            return it.requireID == changedId;
        });
        // An id with no group in this level is logged and ignored.
        if (taskGroup == null)
        {
            Debug.Log("error !");
            return;
        }

        // The first threshold is one interval. For example, interval 5 first prompts at progress
        // 5.
        if (!oldPromptNumDic.ContainsKey(changedId))
        {
            //intital
            oldPromptNumDic[changedId] = taskGroup.promptInteral;
        }

        // When progress reaches the threshold, the threshold moves up one interval and a prompt
        // shows. With interval 5, progress 5 prompts and sets the threshold to 10; 7 does nothing;
        // 12 prompts once and sets it to 15.
        if (tp.num >= oldPromptNumDic[changedId])
        {
            oldPromptNumDic[changedId] = oldPromptNumDic[changedId] + taskGroup.promptInteral;
            StartCoroutine(ShowPromptTask(changedId));
        }
    }

    /// <summary>
    /// Hides the prompt, waits 0.1 s of scaled time, then fills it from current progress and shows
    /// it in progress form, with the guide text hidden.
    /// </summary>
    IEnumerator ShowPromptTask(int id)
    {
        Mission_Task.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.1f);
        TaskProcess tp = SingletonClass<GameManager>.Instance.GetTaskProcess(id);
        C_Require cr = CSVDataInfo.GetC_Require(id);
        Mission_Task.gameObject.SetActive(true);

        Mission_Task.part_complete.gameObject.SetActive(false);
        Mission_Task.part_process.gameObject.SetActive(true);

        Mission_Task.processDestcText.text = SingletonClass<GameManager>.Instance.GetText(cr.nameIndex).Replace("%d", tp.target.ToString()).Replace("%e", tp.target2.ToString());
        // Progress is clamped to the target. For example, 12 of 10 shows "10/10".
        int num = Mathf.Clamp(tp.num, 0, tp.target);
        Mission_Task.processText.text = string.Format("{0}/{1}", num, tp.target);
        // A sprite set on the requirement is used directly. Otherwise it is loaded from Resources
        // under Textures/UI/ by iconName.
        Mission_Task.icon.sprite = cr.icon != null ? cr.icon : Resources.Load<Sprite>("Textures/UI/" + cr.iconName); ;
        Mission_Task.GuidText.gameObject.SetActive(false);
        ShowPromptTaskCount++;
    }

    /// <summary>
    /// A finished requirement lights its challenge mark and shows a prompt with the final progress.
    /// </summary>
    private void OnTask_Completed(GameEvent e)
    {
        int changedId = (int)e.data;
        CheckTaskSingItemsState();

        StartCoroutine(ShowPromptTask(changedId));
    }

    private void CheckTaskSingItemsState()
    {
        int index = 0;
        // Marks follow the dictionary's enumeration order, the same order OnOpen used. complete 1
        // shows the on image and 0 the off image.
        foreach (var item in tps)
        {
            taskSingItems[index].gameObject.SetActive(true);
            taskSingItems[index].on.gameObject.SetActive(item.Value.complete == 1);
            taskSingItems[index].off.gameObject.SetActive(item.Value.complete == 0);
            index++;
        }
    }

    /// <summary>
    /// Closes the challenge details and resumes play.
    /// </summary>
    private void OnClickButton_Continue_Detail()
    {
        Challenge_UI.gameObject.SetActive(false);
        ContinueGame();
    }

    private void OnClickDetail()
    {
        // Play is paused before the panel opens. PauseGame returns early when not in play, and the
        // panel still opens in that case.
        PauseGame();
        Challenge_UI.gameObject.SetActive(true);

        ShowTaskItem();
    }
    /// <summary>
    /// End—— gamemenu 任务详情
    /// </summary>
    private void ShowTaskItem()
    {
        // Fills the challenge detail list: hides the prompt and every pooled row, then fills one
        // row per requirement, cloning Mission_Task when the pool is short.
        Umeng.Analytics.Event("St_Clg_Check");

        Mission_Task.gameObject.SetActive(false);
        List<TaskProcess> tasks = tps.Values.ToList();

        // Rows left over from an earlier open stay hidden when fewer requirements are listed now.
        for (int i = 0; i < taskItems_details.Count; i++)
        {
            taskItems_details[i].gameObject.SetActive(false);
        }

        int count = tasks.Count;
        for (int i = 0; i < count; i++)
        {
            // New rows are cloned under the prompt's parent, with local position and scale reset.
            // They join the pool for reuse.
            if (i >= taskItems_details.Count)
            {
                TaskItem t = Instantiate(Mission_Task);
                t.transform.SetParent(Mission_Task.transform.parent);
                t.transform.localPosition = Vector3.zero;
                t.transform.localScale = Vector3.one;
                taskItems_details.Add(t);
            }

            TaskProcess task = tasks[i];
            // Saved result for the same level and requirement. It decides between the "already
            // cleared" text and a full progress count.
            TaskProcess taskp = SingletonClass<PlayerData>.Instance.GetTaskProcess(task.lvl, (RequrementType)task.id);
            // Uses the group at the same index as tps' value order, so the two collections must
            // list requirements in the same order.
            var cq = CSVDataInfo.GetC_Require(taskGroups[i].requireID);
            string desc = SingletonClass<GameManager>.Instance.GetText(cq.nameIndex).Replace("%d", task.target.ToString()).Replace("%e", task.target2.ToString());

            if (task.complete == 1)
            {
                taskItems_details[i].part_complete.gameObject.SetActive(true);
                taskItems_details[i].part_process.gameObject.SetActive(false);

                // Finished in this run and also marked complete in the save: the completed text
                // shows. Otherwise the row reads target/target, for example "10/10".
                if (taskp.complete == 1)
                {
                    taskItems_details[i].completeObjText.gameObject.SetActive(true);
                    taskItems_details[i].completeProcessText.gameObject.SetActive(false);
                }
                else
                {
                    taskItems_details[i].completeObjText.gameObject.SetActive(false);
                    taskItems_details[i].completeProcessText.gameObject.SetActive(true);
                    taskItems_details[i].completeProcessText.text = string.Format("{0}/{1}", task.target, task.target);
                }

                taskItems_details[i].completeDescText.text = desc;
            }
            else
            {
                taskItems_details[i].part_complete.gameObject.SetActive(false);
                taskItems_details[i].part_process.gameObject.SetActive(true);
                taskItems_details[i].processDestcText.text = desc;
                // Unfinished rows show progress clamped to 0..target. For example, num 3 and
                // target 10 read "3/10".
                taskItems_details[i].processText.text = string.Format("{0}/{1}", Mathf.Clamp(task.num, 0, task.target), task.target);
            }

            taskItems_details[i].gameObject.SetActive(true);
        }
    }
}
