/*
 * Runs the in-game HUD and the end-of-run screens as a UI mediator. BindElement looks up every
 * widget by name and wires its buttons, OnOpen resets the HUD for endless or level mode, and the
 * handlers registered in OnRegister keep weapons, score, combo and challenge rows current. A death
 * or level completion goes through short coroutines to one of three end panels (endless result,
 * level win, level fail). Those panels award silver, update records, send analytics and offer an
 * interstitial. State lives in the GameManager and PlayerData singletons and in tps, whose entries
 * are matched by position to taskGroups and to the on-screen task rows.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Umeng;
using System.Linq;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.UI;

public partial class GameMenu2Mediator : UIMediator
{
    /// <summary>
    /// Number of weapon slots. Slot index 2 is the machine-gun slot used by RefreshWeap,
    /// OnFireTimeEnd and OnFireTimeRefresh; the other slots follow the order of GetStartWeap.
    /// </summary>
    int weapNum = 3;
    int curWeapIndex = -1;
    /// <summary>
    /// Requires Tag to be an object array whose first element is a boxed int; any other Tag makes
    /// this getter throw.
    /// </summary>
    int ShowType { get { return (int)(Tag as object[])[0]; } }

    int taskNum = 3;
    /// <summary>
    /// One sign icon per challenge task, filled in tps order by CheckTaskSingItemsState, so at most
    /// three tasks can be shown.
    /// </summary>
    TaskSignProcessItem[] taskSingItems = new TaskSignProcessItem[3];
    Transform startObj, endObj, endLVLObj, endLVLFailObj;

    Transform Challenge_UI;

    UnityEngine.UI.Text score, bestScore, endScore, End_Distance_Num;    // 分数 UI
    UnityEngine.UI.Text End_Num_Gold;

    UnityEngine.UI.Text End_Gold_Num_total;
    UnityEngine.UI.Text End_Silver_BestGold_Num;

    UnityEngine.UI.Button End_Restart_Btn, End_Next_Btn;

    /// <summary>
    /// Silver granted by the last end screen (kills times five). ToAddGoldForVideo scales this
    /// value, so it must be set by ShowDiedMenu or ShowLVLWin before a video reward arrives.
    /// </summary>
    int endGold_get;

    UnityEngine.UI.Button End_AD_Btn, End_Gold_Button, End_Silver_GoldBest_Button;

    /// <summary>
    /// Cause of death taken from the PlayerDied event data and reported by ShowDiedMenu; if an
    /// event carries no data, the previous value stays.
    /// </summary>
    string diedForObj;

    /// <summary>
    /// Set when this mediator asks for a video ad and cleared on the first success, so one video
    /// pays out at most once.
    /// </summary>
    bool isToViewVideo;

    WeapItem[] weapItems;
    UnityEngine.UI.Text MapGroupIndexText, killEnemyText, combText;
    Transform combObj;
    UnityEngine.UI.Image Button_power_Image;
    UnityEngine.UI.Button Button_power;
    UnityEngine.UI.Image powerProcess;
    Transform powerReady;

    UnityEngine.UI.Button button_zanting;
    Transform Pause_UI;
    UnityEngine.UI.Button pause_back, pause_play, pause_language,
        pause_music, pause_sound;
    UnityEngine.UI.Text Language_Select_Text;

    Transform Music_OFF, Music_Pic, Sound_OFF, Sound_Pic;

    UnityEngine.UI.Button Button_switch;

    UnityEngine.UI.Text End_Tips_Text;

    UnityEngine.UI.Button End_Btn_Silver_LVL;
    UnityEngine.UI.Text End_Btn_Silver_Text_LVL;

    UnityEngine.UI.Button End_Btn_Gold_LVL;
    UnityEngine.UI.Text End_Btn_Gold_Text_LVL;
    UnityEngine.UI.Text End_Tips_Text_LVL;
    UnityEngine.UI.Button End_Next_Btn_LVL, End_Restart_Btn_LVL, End_AD_Btn_LVL;

    UnityEngine.UI.Text Story_Kill_Num, Story_Sliver_Num;

    TaskItem_End[] taskItems;
    UnityEngine.UI.Text Story_Title_1_Text;

    UnityEngine.UI.Button Fail_Restart_Btn, Fail_Home_Btn;

    /// <summary>
    /// Seconds the switch button stays locked after a press, through isSwitching and SwitchOver.
    /// </summary>
    float switchCDTime = 0.5f;

    Transform Inside_Clg_Total;
    UnityEngine.UI.Button Inside_Clg_Total_Btn;
    Transform Inside_Clg_Type_0;
    TaskDetailItem taskDetailItems;
    UnityEngine.UI.Text fail_title;
    UnityEngine.UI.Text[] fail_tips = new Text[3];
    UnityEngine.UI.Button Button_Continue_Detail;
    Transform Best, KillInfo;
    UnityEngine.UI.Button Button_Reload;
    /// <summary>
    /// Makes the low-distance shake in OnRefreshScore start only once per mediator lifetime.
    /// </summary>
    bool isShakeScore;

    /// <summary>
    /// Silver and gold totals read before the level-win rewards are applied; they are the starting
    /// values of the counting animations in ShowLVLWin.
    /// </summary>
    int lvl_oldSilver, lvl_oldGold;
    int lvl_newSilver, lvl_newGold;

    /// <summary>
    /// Per requirement id, the progress count at which the next in-game prompt appears; it grows by
    /// the task group's promptInteral each time a prompt fires.
    /// </summary>
    Dictionary<int, int> oldPromptNumDic = new Dictionary<int, int>();

    /// <summary>
    /// Debounce flag for the weapon switch button, cleared by SwitchOver after switchCDTime.
    /// </summary>
    bool isSwitching;

    int ShowPromptTaskCount, ShowPromptTaskCompleteCount;

    TaskItem Mission_Task;
    /// <summary>
    /// Pool of detail rows cloned from Mission_Task; it only grows, and ShowTaskItem hides the rows
    /// it does not need.
    /// </summary>
    List<TaskItem> taskItems_details = new List<TaskItem>(); // 挑战任务牌子数组
    List<TaskItemInGame> taskItemsInGame_details = new List<TaskItemInGame>();

    /// <summary>
    /// Task group rows of the current level. RefreshTaskDetail and ShowTaskItem index them in
    /// parallel with tps, so the i-th tps entry must belong to the i-th group.
    /// </summary>
    List<C_TaskGroup> taskGroups;
    /// <summary>
    /// Keys are requirement ids; the enumeration order of the entries decides which row, sign icon
    /// and detail item each task uses.
    /// </summary>
    Dictionary<int, TaskProcess> tps = new Dictionary<int, TaskProcess>(); // 3 个挑战任务

    /// <summary>
    /// Resolves every widget by object name and attaches click handlers; it must run before OnOpen,
    /// which uses these fields without null checks.
    /// </summary>
    public override void BindElement()
    {
        base.BindElement();
        startObj = FindComponet<Transform> ("StartUI");
        endObj = FindComponet<Transform> ("EndUI");
        endLVLObj = FindComponet<Transform> ("StoryUI");
        endLVLFailObj = FindComponet<Transform> ("FailUI");

        Challenge_UI = FindComponet<Transform>("Challenge_UI");

        score = FindComponet<Text> ("Text_Score");
        bestScore = FindComponet<Text> ("Text_Best");

        endScore = FindComponet<Text> ("End_Kill_Score");

        // Object names use 1-based suffixes (weapItem1 to weapItem3), while the array and the
        // button argument use 0-based i.
        weapItems = new WeapItem[weapNum];
        for (int i = 0; i < weapNum; i++)
        {
            int index = i + 1;
            WeapItem weapItem = new WeapItem();
            weapItem.obj = FindComponet<Transform>("weapItem" + index);
            weapItem.numText = FindComponet<Text>("weapNum" + index);
            weapItem.timerIcon = FindComponet<Image>("TimerIcon" + index);
            weapItem.icon = FindComponet<RawImage>("Icon" + index);
            weapItem.effectPoint = FindComponet<Transform>("eff_point_" + index);
            weapItem.offIcon = FindComponet<Transform>("WeapNum" + index + "_BG_OFF");
            weapItem.onIcon = FindComponet<Transform>("WeapNum" + index + "_BG_ON");
            weapItem.weapNum_Left = FindComponet<Text>("weapNum" + index + "_Left");
            weapItem.selectBtn = FindComponet<Button>("weapItem" + index + "_Btn");
            weapItem.emptyIcon = FindComponet<Transform>("WeapNum" + index + "_BG_Empty");

            if (weapItem.selectBtn != null)
            {
                // The 0-based slot index is handed to OnClickSelectWeapBtn as its object argument;
                // buttons that are not found are left unwired.
                SetBtnFunc(weapItem.selectBtn, OnClickSelectWeapBtn, i);
            }

            weapItems[i] = weapItem;
        }

        // Exactly three in-game task rows are bound, which caps the number of tasks
        // RefreshTaskDetail can show.
        for (int i = 0; i < 3; i++)
        {
            taskItemsInGame_details.Add(FindComponet<TaskItemInGame>("Inside_Clg_Total_"+(i+1)));
        }

        MapGroupIndexText = FindComponet<Text>("MapGroupIndexText");
        MapGroupIndexText.text = string.Empty;

        killEnemyText = FindComponet<Text>("killEnemyText");
        killEnemyText.text = "0";

        combText = FindComponet<Text>("combText");

        combObj = FindComponet<Transform>("combObj");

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

        End_Num_Gold = FindComponet<Text>("End_Num");
        End_Restart_Btn = FindComponet<Button>("End_Restart_Btn");
        SetBtnFunc(End_Restart_Btn, OnClickRestart);
        End_Next_Btn = FindComponet<Button>("End_Next_Btn");
        SetBtnFunc(End_Next_Btn, OnClickNext);

        End_AD_Btn = FindComponet<Button>("End_AD_Btn");
        SetBtnFunc(End_AD_Btn, OnViewVideo);

        End_Distance_Num = FindComponet<Text>("End_Distance_Num");
        End_Gold_Button = FindComponet<Button>("End_Btn_Silver");
        SetBtnFunc(End_Gold_Button, OnClickEnd_Gold_Button);
        End_Silver_GoldBest_Button = FindComponet<Button>("End_Btn_Gold");
        SetBtnFunc(End_Silver_GoldBest_Button, OnClickEnd_Silver_GoldBest_Button);

        End_Gold_Num_total = FindComponet<Text>("End_Btn_Silver_Text");
        End_Silver_BestGold_Num = FindComponet<Text>("End_Btn_Gold_Text");

        Button_switch = FindComponet<Button>("Button_switch");
        SetBtnFunc(Button_switch, OnClickButton_switch);

        End_Tips_Text = FindComponet<Text>("End_Tips_Text");

        End_Btn_Silver_LVL = FindComponet<Button>("End_Btn_Silver_LVL");
        End_Btn_Silver_Text_LVL = FindComponet<Text>("End_Btn_Silver_Text_LVL");

        End_Btn_Gold_LVL = FindComponet<Button>("End_Btn_Gold_LVL");
        End_Btn_Gold_Text_LVL = FindComponet<Text>("End_Btn_Gold_Text_LVL");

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

        taskItems = new TaskItem_End[taskNum];
        for (int i = 0; i < taskNum; i++)
        {
            taskItems[i] = FindComponet<TaskItem_End>($"Story_Task{i + 1}");
        }

        Story_Title_1_Text = FindComponet<Text>("Story_Title_1_Text");

        Fail_Restart_Btn = FindComponet<Button>("Fail_Restart_Btn");
        SetBtnFunc(Fail_Restart_Btn, OnClickRestart);
        Fail_Home_Btn = FindComponet<Button>("Fail_Home_Btn");
        SetBtnFunc(Fail_Home_Btn, OnClickFail_Home_Btn);

        Inside_Clg_Total = FindComponet<Transform>("Inside_Clg_Total_New");
        // Hidden at bind time; OnOpen shows it only in level mode.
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

        Mission_Task = FindComponet<TaskItem>("Challenge_Task");
        Best = FindComponet<Transform>("Best");
        KillInfo = FindComponet<Transform>("KillInfo");

        fail_title = FindComponet<Text>("Fail_C_E");
        for (int i = 0; i < fail_tips.Length; i++)
        {
            fail_tips[i] = FindComponet<Text>($"Fail_Tips_{i + 1}_Text");
        }

        Button_Reload = FindComponet<Button>("Button_Reload");
        SetBtnFunc(Button_Reload, OnClickReload);
    }

    /// <summary>
    /// Resets the HUD for a new run: the start panel is shown, end panels are hidden, counters are
    /// cleared, and the power button is disabled and hidden. Level mode then loads the challenge
    /// tasks.
    /// </summary>
    public override void OnOpen()
    {
        base.OnOpen();

        startObj.gameObject.SetActive(true);
        endObj.gameObject.SetActive(false);
        endLVLObj.gameObject.SetActive(false);
        Challenge_UI.gameObject.SetActive(false);
        score.text = "0";
        // Best kill count falls back to 0 when nothing is stored yet.
        bestScore.text = SingletonClass<PlayerData>.Instance.GetData(DataType.BestKillNum, 0).ToString();

        RefreshWeap();


        MapGroupIndexText.text = string.Empty;
        killEnemyText.text = "0";
        combText.text = string.Empty;
        combObj.gameObject.SetActive(false);

        powerProcess.fillAmount = 0;
        powerReady.gameObject.SetActive(false);
        Button_power_Image.raycastTarget = false;
        Button_power.gameObject.SetActive(false);

        // Endless mode shows the best score and kill info. Any other mode shows the challenge
        // panel instead and needs GameManager's cur_Lvl and curC_Req to be set.
        if (SingletonClass<GameManager>.Instance.gameModel == GameModel.Infinite)
        {
            Inside_Clg_Total.gameObject.SetActive(false);
            Best.gameObject.SetActive(true);
            KillInfo.gameObject.SetActive(true);
        }
        else
        {
            Inside_Clg_Total.gameObject.SetActive(true);
            Best.gameObject.SetActive(false);
            KillInfo.gameObject.SetActive(false);
            // tps and taskGroups must both be assigned before RefreshTaskDetail, which reads them
            // in parallel.
            tps = SingletonClass<GameManager>.Instance.curC_Req;
            taskGroups = CSVDataInfo.GetTaskGroups(SingletonClass<GameManager>.Instance.cur_Lvl.taskGroupID);
            RefreshTaskDetail();
        }
        // The prompt popup stays hidden until ShowPromptTask scales it in.
        taskDetailItems.gameObject.SetActive(false);
    }

    /// <summary>
    /// Handles a weapon slot press. It does nothing if that start weapon is already equipped or
    /// IsEnoughWeap reports no stock for it. Otherwise it sends OnClickSelectWeapBtn with the
    /// weapon's DataType value, not the slot index.
    /// </summary>
    void OnClickSelectWeapBtn(object index)
    {
        int ind = (int)index;

        List<int> startWeaps = SingletonClass<GameManager>.Instance.GetStartWeap();
        // 如果为当前装备的武器类型
        if (SingletonClass<GameManager>.Instance.curPersonDataType == (DataType)startWeaps[ind])
        {
            return;
        }

        // 如果该武器数量，与总弹药数量都为 0
        if (!SingletonClass<GameManager>.Instance.IsEnoughWeap((DataType)startWeaps[ind]))
        {
            return;
        }
        SendEvent(new GameEvent()
        {
            eventName = "OnClickSelectWeapBtn",
            data = startWeaps[ind]
        });
    }

    /// <summary>
    /// Rebuilds the weapon slots from GameManager. While the machine gun has stock, only slot 2 is
    /// meant to show and the switch and reload logic is skipped. Otherwise each start weapon's slot
    /// shows its icon, wallet bullets and stock, and the switch and reload buttons are set from the
    /// counts.
    /// </summary>
    void RefreshWeap()
    {
        List<int> startWeaps = SingletonClass<GameManager>.Instance.GetStartWeap();
        bool isHaveMachine = SingletonClass<GameManager>.Instance.IsEnoughWeap(DataType.MachineGun);

        if (isHaveMachine)
        {
            // If the machine-gun slot is already visible, nothing needs changing, so the method
            // returns early instead of toggling the slots on every refresh.
            bool isMachineGunShown = isHaveMachine && SingletonClass<GameManager>.Instance.IsEnoughWeap(DataType.MachineGun) && weapItems[2].obj.gameObject.activeSelf;
            if (isMachineGunShown)
                return;

            // Slot 2 is shown first, then the slots indexed by the start weapons are hidden along
            // with the switch button.
            weapItems[2].obj.gameObject.SetActive(true);
            for (int i = 0; i < startWeaps.Count; i++)
            {
                weapItems[i].obj.gameObject.SetActive(false);
            }
            Button_switch.gameObject.SetActive(false);
            return;
        }
        else
        {
            weapItems[2].obj.gameObject.SetActive(false);
        }


        // sureNum counts the start weapons that still have stock or loaded bullets; isRelod turns
        // true when the equipped weapon can be reloaded.
        int sureNum = 0;
        bool isRelod = false;
        for (int i = 0; i < startWeaps.Count; i++)
        {
            WeapLevel weaplv = SingletonClass<GameManager>.Instance.GetCurWeapLvl(startWeaps[i]);
            int weapNumMax = SingletonClass<GameManager>.Instance.GetWeapNum((DataType)startWeaps[i]);
            int showNum = SingletonClass<GameManager>.Instance.GetWeapWalletBulletNum((DataType)startWeaps[i]);
            
            // 如果武器数量与子弹数量不为 0
            if (weapNumMax > 0 || showNum > 0)
            {
                sureNum++;
            }

            bool isEquipWeap = SingletonClass<GameManager>.Instance.curPersonDataType == (DataType)startWeaps[i];

            weapItems[i].onIcon.gameObject.SetActive(isEquipWeap);
            // Each slot shows exactly one background: on when equipped, off when unequipped with
            // stock or bullets, and empty when unequipped with neither.
            weapItems[i].offIcon.gameObject.SetActive(!isEquipWeap && (weapNumMax != 0 || showNum != 0));
            weapItems[i].emptyIcon.gameObject.SetActive(!isEquipWeap && (weapNumMax == 0 && showNum == 0));

            // Reload is offered only for the equipped weapon with spare stock whose wallet count
            // differs from its level's showBullet. Example: showBullet 12, showNum 7, weapNumMax 3
            // makes the reload button visible.
            if (isEquipWeap && weapNumMax > 0)
            {
                if (showNum != weaplv.showBullet)
                {
                    isRelod = true;
                }
            }

            // The texture is loaded from Tex/UI/ using the iconScene name in the weapon's CSV
            // info, each time the slots refresh.
            weapItems[i].icon.texture = SingletonClass<GameManager>.Instance.LoadTex("Tex/UI/",CSVDataInfo.GetWeapInfo(startWeaps[i]).iconScene).texture;
            weapItems[i].numText.text = string.Format("{0}", showNum);
            weapItems[i].weapNum_Left.text = string.Format("/{0}", weapNumMax);
            weapItems[i].obj.gameObject.SetActive(true);
        }

        // Switching only makes sense with two or more usable weapons. Example: stocks 5 and 0 with
        // bullets 0 and 0 give sureNum 1, so the button hides.
        Button_switch.gameObject.SetActive(sureNum >= 2);
        Button_Reload.gameObject.SetActive(isRelod);
    }

    /// <summary>
    /// Every event registered here has a matching UnRegisterEvent in OnUnRegister; a new
    /// subscription needs both lines, or the handler stays attached after the mediator closes.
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
    /// Plays the ammo pickup effect on the slot of the collected box's weapon type. The machine gun
    /// and events without data get no effect, and the type must be one of the start weapons so that
    /// IndexOf finds a slot.
    /// </summary>
    private void OnGetBox(GameEvent e)
    {
        if (e.data != null)
        {
            DataType boxType = (DataType)(int)e.data;
            if (boxType != DataType.MachineGun)
            {
                List<int> startWeap = SingletonClass<GameManager>.Instance.GetStartWeap();
                int index = startWeap.IndexOf((int)boxType);
                WeapItem weapItem = weapItems[index];
                if (weapItem != null)
                {
                    // The effect is parented to the slot's effect point and its local position and
                    // scale are reset, so it sits on the slot whatever the prefab's own transform
                    // is.
                    GameObject eff = SingletonClass<GameManager>.Instance.LoadObj("Prefabs/Effect/", ObjName.Eff_CollectAmmo.ToString(), weapItem.effectPoint);
                    eff.transform.localPosition = Vector3.zero;
                    eff.transform.localScale = Vector3.one;
                }
            }
        }
    }

    private void OnClickSwitchWeap(GameEvent e)
    {
        RefreshWeap();
    }

    private void OnToEquWeapWalletBulletCompleted(GameEvent e)
    {
        RefreshWeap();
    }

    private void OnToEquWeapWalletBullet(GameEvent e)
    {

    }

    private void OnChangeWeapBulletNum(GameEvent e)
    {
        RefreshWeap();
    }

    private void OnChangePerson(GameEvent e)
    {
        RefreshWeap();
    }

    /// <summary>
    /// Pays the video reward only while the endless end panel is open and only for a video this
    /// mediator requested; the flag is cleared first, so a repeated success does nothing.
    /// </summary>
    private void OnViewVideoSuccess(GameEvent e)
    {
        if (endObj.gameObject.activeSelf && isToViewVideo)
        {
            isToViewVideo = false;
            StartCoroutine(ToAddGoldForVideo());
            Umeng.Analytics.Event("ViewVideoEnd3PTimes");
        }
    }

    /// <summary>
    /// The base silver is already credited by ShowDiedMenu, so the video adds twice that amount to
    /// reach triple. Example: endGold_get 20 gives totalGold 60 and add 40, with the label counting
    /// from 20 to 60 over about one second of game time.
    /// </summary>
    IEnumerator ToAddGoldForVideo()
    {
        int totalGold = endGold_get * 3, add = endGold_get * 2;
        // With no kills, endGold_get is 0, so nothing animates, nothing is granted and the AD
        // buttons stay as they are.
        if (totalGold != 0)
        {
            float time = 0;
            while (time < 1)
            {
                time += Time.deltaTime;
                float s = Mathf.Lerp(endGold_get, totalGold, time);
                End_Num_Gold.text = ((int)s).ToString();
                Story_Sliver_Num.text = ((int)s).ToString();
                yield return null;
            }
            // Silver is granted only after the count-up finishes, then both AD buttons hide so the
            // reward cannot be requested again from this panel.
            SingletonClass<PlayerData>.Instance.ChangeData(DataType.Gold, add);
            End_AD_Btn.gameObject.SetActive(false);
            End_AD_Btn_LVL.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Writes the stored gold value into both the endless and the level-win labels; ShowLVLWin
    /// calls this with a null event.
    /// </summary>
    private void OnRefreshGoldBest(GameEvent e)
    {
        End_Silver_BestGold_Num.text = SingletonClass<PlayerData>.Instance.GetData(DataType.GoldBest, 0).ToString();
        End_Btn_Gold_Text_LVL.text = SingletonClass<PlayerData>.Instance.GetData(DataType.GoldBest, 0).ToString();
    }

    /// <summary>
    /// Same as OnRefreshGoldBest but for the silver (Gold) total; ShowDiedMenu and ShowLVLWin call
    /// it with a null event.
    /// </summary>
    private void OnRefreshGold(GameEvent e)
    {
        End_Gold_Num_total.text = SingletonClass<PlayerData>.Instance.GetData(DataType.Gold, 0).ToString();
        End_Btn_Silver_Text_LVL.text = SingletonClass<PlayerData>.Instance.GetData(DataType.Gold, 0).ToString();
    }

    /// <summary>
    /// When the combo window ends, the label keeps the last streak value and the combo display is
    /// hidden.
    /// </summary>
    private void OnKillEnemyTimeEnd(GameEvent e)
    {
        combText.text = SingletonClass<GameManager>.Instance.killEnemyNumContinue.ToString();
        combObj.gameObject.SetActive(false);
    }

    /// <summary>
    /// The machine-gun slot is hidden before RefreshWeap runs, so RefreshWeap's early return for an
    /// already visible machine gun is not taken and the start weapons come back.
    /// </summary>
    private void OnFireTimeEnd(GameEvent e)
    {
        weapItems[2].obj.gameObject.SetActive(false);
        RefreshWeap();
    }

    private void OnFireTimeRefresh(GameEvent e)
    {
        // e.data must be a boxed float, the elapsed fraction of the fire time. The timer fill
        // shows the rest: 0.25 elapsed gives 0.75.
        weapItems[2].timerIcon.fillAmount = (1 - (float)e.data);
    }

    /// <summary>
    /// Updates the kill count. A streak above one shows the combo number with a short pop (scale
    /// 1.5 over 0.2 s, back to 1 over 0.1 s); a single kill hides the combo.
    /// </summary>
    private void OnKillEnemy(GameEvent e)
    {
        killEnemyText.text = SingletonClass<GameManager>.Instance.killEnemyNum.ToString();

        if (SingletonClass<GameManager>.Instance.killEnemyNumContinue > 1)
        {
            combObj.gameObject.SetActive(true);
            combText.text = SingletonClass<GameManager>.Instance.killEnemyNumContinue.ToString();
            combObj.transform.DOScale(Vector3.one * 1.5f, 0.2f).OnComplete(() =>
            {
                combObj.transform.DOScale(Vector3.one, 0.1f);
            });
        }
        else
        {
            combObj.gameObject.SetActive(false);
        }

        RefreshPowerProcess();
    }

    void RefreshPowerProcess()
    {
    }

    private void OnRefreshMapGroupIndex(GameEvent e)
    {
        MapGroupIndexText.text = SingletonClass<GameManager>.Instance.curMapGroupIndex.ToString();
    }

    private void OnChangeWeap(GameEvent e)
    {
        RefreshWeap();
    }

    /// <summary>
    /// Endless mode shows the raw score. Level mode shows the distance left to the level's
    /// houseDis, clamped to between 0 and houseDis.
    /// </summary>
    private void OnRefreshScore(GameEvent e)
    {
        if (SingletonClass<GameManager>.Instance.gameModel == GameModel.Infinite)
        {
            score.text = SingletonClass<GameManager>.Instance.Score.ToString();
        }
        else
        {
            // Example: houseDis 400 and Score 320 give 80. That is below 400 × 0.25 = 100, so the
            // shake starts, once.
            float distance = SingletonClass<GameManager>.Instance.cur_Lvl.houseDis - SingletonClass<GameManager>.Instance.Score;
            distance = Mathf.Clamp(distance, 0, SingletonClass<GameManager>.Instance.cur_Lvl.houseDis);
            score.text = distance.ToString();

            if (!isShakeScore)
            {
                if (distance < SingletonClass<GameManager>.Instance.cur_Lvl.houseDis * 0.25f)
                {
                    isShakeScore = true;
                    ToShakeScore();
                }
            }
        }
    }

    /// <summary>
    /// Hides the HUD and plays the end-of-level dialogue only when the level has one and
    /// IsUnlockChapterLVL is false for it; otherwise a short tip dialogue plays. Both paths end in
    /// ShowDiedLVL.
    /// </summary>
    private void OnLVL_Complete(GameEvent e)
    {
        startObj.gameObject.SetActive(false);

        if (SingletonClass<GameManager>.Instance.cur_Lvl.dialogueEnd != 0 && !SingletonClass<PlayerData>.Instance.IsUnlockChapterLVL(SingletonClass<GameManager>.Instance.curLvlId))
        {
            StartCoroutine(ShowEndStory());
        }
        else
        {
            StartCoroutine(ShowEndTipsOnWinLvl());
        }
    }

    /// <summary>
    /// Waits one frame, starts the interphone, waits 0.8 s, then opens a one-line dialogue built
    /// from a tip index; the dialogue's close callback continues in EndShowEndTipsOnWinLvl.
    /// </summary>
    IEnumerator ShowEndTipsOnWinLvl()
    {
        yield return null;

        SendEvent(new GameEvent() { eventName = "Start_InterPhone" });

        yield return new WaitForSeconds(0.8f);

        C_Dialogue cd = new C_Dialogue();
        cd.nameIndex = 265;
        cd.conIndex = DialogueData.GetIndexEndDialog();
        cd.jump = 0;

        // Dialogue_UI takes a two-element Tag: the list of dialogue lines and a dialogue id, here
        // 0.
        Singleton<UIManager>.Instance.OpenUI("Dialogue_UI", "Prefabs/UI/", new object[2] { new List<C_Dialogue>() { cd }, 0 }, () =>
        {
            StartCoroutine(EndShowEndTipsOnWinLvl());
        });
    }

    IEnumerator EndShowEndTipsOnWinLvl()
    {
        SendEvent(new GameEvent() { eventName = "End_InterPhone" });
        yield return new WaitForSeconds(0.8f);
        SendEvent(new GameEvent() { eventName = "Close_InterPhone" });

        ShowDiedLVL();
    }

    /// <summary>
    /// Same interphone sequence as the tip path, but loads the level's dialogueEnd lines from CSV
    /// and passes that id to Dialogue_UI.
    /// </summary>
    IEnumerator ShowEndStory()
    {
        SendEvent(new GameEvent() { eventName = "Start_InterPhone" });

        yield return new WaitForSeconds(0.8f);

        Singleton<UIManager>.Instance.OpenUI("Dialogue_UI", "Prefabs/UI/", new object[2] { CSVDataInfo.GetC_Dialogue(SingletonClass<GameManager>.Instance.cur_Lvl.dialogueEnd), SingletonClass<GameManager>.Instance.cur_Lvl.dialogueEnd }, () =>
        {
            StartCoroutine(DelayEndStory());
        });
    }

    /// <summary>
    /// Closes the interphone with the same 0.8 s pause before showing the result. The dialogueEnd
    /// check keeps the close events from firing for a level without an end dialogue.
    /// </summary>
    IEnumerator DelayEndStory()
    {
        if (SingletonClass<GameManager>.Instance.cur_Lvl.dialogueEnd != 0)
        {
            SendEvent(new GameEvent() { eventName = "End_InterPhone" });
            yield return new WaitForSeconds(0.8f);
            SendEvent(new GameEvent() { eventName = "Close_InterPhone" });
        }
        ShowDiedLVL();
    }

    /// <summary>
    /// Records the cause of death if given and shows the result after a delay, so the death itself
    /// can play out first.
    /// </summary>
    private void OnDiedPlayer(GameEvent e)
    {
        if (e.data != null)
        {
            diedForObj = e.data.ToString();
        }

        StartCoroutine(DelayShowDied());
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so the one-second delay stretches if Time.timeScale is
    /// lowered. Level mode goes to the level result; any other mode goes to the endless result.
    /// </summary>
    IEnumerator DelayShowDied()
    {
        yield return new WaitForSeconds(1f);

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
    /// Chooses the win or fail panel from GameManager.gameState; only WinLVL counts as a win.
    /// </summary>
    void ShowDiedLVL()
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
    /// Sends distance and kill analytics keyed by 1-based level number and day or night
    /// environment, shows the fail panel with the level title and three different random tips, then
    /// offers an interstitial.
    /// </summary>
    void ShowLVLLose()
    {
        {
            if (SingletonClass<GameManager>.Instance.gameEnvironment == GameEnvironment.Day)
            {
                // The day distance metric is the score divided by 30 with integer division: Score
                // 95 reports 3.
                Umeng.Analytics.Event("St_Distances_" + (SingletonClass<GameManager>.Instance.curLvlId + 1), ((int)SingletonClass<GameManager>.Instance.Score / 30).ToString());
                Umeng.Analytics.Event("St_Kills_" + (SingletonClass<GameManager>.Instance.curLvlId + 1), SingletonClass<GameManager>.Instance.killEnemyNum.ToString());
            }
            else
            {
                Umeng.Analytics.Event("Nm_Distances_" + (SingletonClass<GameManager>.Instance.curLvlId + 1), SingletonClass<GameManager>.Instance.curMapGroupIndex.ToString());
                Umeng.Analytics.Event("Nm_Kills_" + (SingletonClass<GameManager>.Instance.curLvlId + 1), SingletonClass<GameManager>.Instance.killEnemyNum.ToString());
            }
        }

        startObj.gameObject.SetActive(false);
        endLVLFailObj.gameObject.SetActive(true);

        // The title is chapter-level with five levels per chapter number: chapter id 1 and level
        // id 7 give "2-3 ".
        fail_title.text = $"{SingletonClass<GameManager>.Instance.curChapterId + 1}-{(SingletonClass<GameManager>.Instance.curLvlId % 5) + 1} "
            + SingletonClass<GameManager>.Instance.GetText(SingletonClass<GameManager>.Instance.cur_Lvl.nameIndex);

        // A duplicate draw repeats the same i, so TipsData needs at least three distinct tip
        // indices reachable by GetRandIndex, or this loop never ends.
        List<int> pickedTips = new List<int>();
        for (int i = 0; i < 3; i++)
        {
            int randIndex = SingletonClass<GameManager>.Instance.GetRandIndex(TipsData.tipsP);
            int index = TipsData.tipsIndex[randIndex];
            if (pickedTips.Contains(index))
            {
                i--;
            }
            else
            {
                pickedTips.Add(index);
                fail_tips[i].text = SingletonClass<GameManager>.Instance.GetText(index);
            }
        }

        CheckInterstitial();
    }

    /// <summary>
    /// Shows the level-win panel and awards silver for kills, gold for challenges newly done in
    /// this run, and a one-time tutorial bonus. It then saves and animates the totals from old to
    /// new. If any step throws, the catch logs it, saves and skips straight to ShowLVLCompleteEnd,
    /// so the player is never left on a panel without buttons.
    /// </summary>
    void ShowLVLWin()
    {
        startObj.gameObject.SetActive(false);
        endLVLObj.gameObject.SetActive(true);

        try
        {
            if (SingletonClass<GameManager>.Instance.gameEnvironment == GameEnvironment.Day)
            {
                Umeng.Analytics.Event("St_Kills_" + (SingletonClass<GameManager>.Instance.curLvlId + 1), SingletonClass<GameManager>.Instance.killEnemyNum.ToString());
                Umeng.Analytics.Event("St_Pass_" + (SingletonClass<GameManager>.Instance.curLvlId + 1));
            }
            else
            {
                Umeng.Analytics.Event("Nm_Kills_" + (SingletonClass<GameManager>.Instance.curLvlId + 1), SingletonClass<GameManager>.Instance.killEnemyNum.ToString());
                Umeng.Analytics.Event("Nm_Pass_" + (SingletonClass<GameManager>.Instance.curLvlId + 1));
            }

            // The next, AD and restart buttons stay hidden until ShowLVLCompleteEnd runs after the
            // total animations.
            End_Next_Btn_LVL.gameObject.SetActive(false);
            End_AD_Btn_LVL.gameObject.SetActive(false);
            End_Restart_Btn_LVL.gameObject.SetActive(false);

            int randIndex = SingletonClass<GameManager>.Instance.GetRandIndex(TipsData.tipsP);
            int index = TipsData.tipsIndex[randIndex];
            End_Tips_Text_LVL.text = SingletonClass<GameManager>.Instance.GetText(index);

            Story_Kill_Num = FindComponet<Text>("Story_Kill_Num");
            Story_Sliver_Num = FindComponet<Text>("Story_Sliver_Num");

            // The old totals are read before any reward is applied, so the animations start from
            // the pre-win amounts.
            lvl_oldSilver = SingletonClass<PlayerData>.Instance.GetData(DataType.Gold, 0);
            lvl_oldGold = SingletonClass<PlayerData>.Instance.GetData(DataType.GoldBest, 0);

            // Silver is five per kill and is credited at once: 12 kills give 60.
            float getGold = SingletonClass<GameManager>.Instance.killEnemyNum * 5;
            endGold_get = (int)getGold;
            if (getGold > endGold_get)
            {
                endGold_get++;
            }
            SingletonClass<PlayerData>.Instance.ChangeData(DataType.Gold, endGold_get);
            Story_Sliver_Num.text = "0";

            // After 0.5 s the earned silver counts up from 0, then a silver icon flies from that
            // label to the silver total.
            StartCoroutine(PlayTextNumAnimation(Story_Sliver_Num, 0, endGold_get, () => {
                Singleton<UIManager>.Instance.MoveUIEffect(ObjName.UI_Sliver.ToString(),
                    Story_Sliver_Num.transform.position, End_Btn_Silver_Text_LVL.transform.position, null, 1);
            }, 0.5f));

            Story_Kill_Num.text = SingletonClass<GameManager>.Instance.killEnemyNum.ToString();

            // These refreshes write the final totals, but they are overwritten with the old values
            // further down, just before the counting animations start.
            OnRefreshGold(null);

            OnRefreshGoldBest(null);

            C_LVL cur_Lvl = SingletonClass<GameManager>.Instance.cur_Lvl;
            List<C_TaskGroup> taskGroups = CSVDataInfo.GetTaskGroups(cur_Lvl.taskGroupID);
            int taskCount = taskGroups.Count;

            int addSt = 0;

            Story_Title_1_Text.text = $"{SingletonClass<GameManager>.Instance.curChapterId + 1}-{(SingletonClass<GameManager>.Instance.curLvlId % 5) + 1} {SingletonClass<GameManager>.Instance.GetText(cur_Lvl.nameIndex)}";

            // A one-time bonus for chapter 0, level id 1: GuidWeap is set so it cannot repeat, and
            // 10 pistol and 500 silver are added. It comes before lvl_newSilver is read, so the
            // animation includes the 500.
            if (SingletonClass<GameManager>.Instance.curChapterId == 0 && SingletonClass<GameManager>.Instance.curLvlId == 1 && !SingletonClass<PlayerData>.Instance.HasKey(DataType.GuidWeap.ToString()))
            {
                SingletonClass<PlayerData>.Instance.SetData(DataType.GuidWeap, 1); //新手阶段
                SingletonClass<PlayerData>.Instance.ChangeWeapData(DataType.Pistol, 10);
                SingletonClass<PlayerData>.Instance.ChangeData(DataType.Gold, 500);
            }

            // Rows past the level's task count are hidden. Each shown row takes one of three
            // states: objs[0] if already complete in saved data, objs[2] if not done in this run,
            // or objs[1] if newly done in this run, which also earns that group's gold.
            for (int i = 0; i < taskNum; i++)
            {
                if (i >= taskCount)
                    taskItems[i].gameObject.SetActive(false);
                else
                {
                    taskItems[i].gameObject.SetActive(true);
                    // tp is the saved record for this level and requirement; newTP is the run's
                    // live progress from GameManager. The description fills %d and %e with the
                    // live targets.
                    TaskProcess tp = SingletonClass<PlayerData>.Instance.GetTaskProcess(cur_Lvl.id, (RequrementType)taskGroups[i].requireID);
                    C_Require require = CSVDataInfo.GetC_Require(taskGroups[i].requireID);
                    TaskProcess newTP = SingletonClass<GameManager>.Instance.GetTaskProcess(tp.id);
                    string desc = SingletonClass<GameManager>.Instance.GetText(require.nameIndex).Replace("%d", newTP.target.ToString()).Replace("%e", newTP.target2.ToString());
                    if (tp.complete == 1)
                    {
                        taskItems[i].objs[0].SetActive(true);
                        taskItems[i].objs[1].SetActive(false);
                        taskItems[i].objs[2].SetActive(false);
                        taskItems[i].descTexts[0].text = desc;
                    }
                    else
                    {
                        if (newTP == null || newTP.complete == 0)
                        {
                            taskItems[i].objs[0].SetActive(false);
                            taskItems[i].objs[1].SetActive(false);
                            taskItems[i].objs[2].SetActive(true);
                            taskItems[i].descTexts[2].text = desc;
                        }
                        else
                        {
                            taskItems[i].objs[0].SetActive(false);
                            taskItems[i].objs[1].SetActive(true);
                            taskItems[i].objs[2].SetActive(false);
                            taskItems[i].descTexts[1].text = desc;
                            taskItems[i].addSliverText.text = taskGroups[i].gold.ToString();
                            addSt += taskGroups[i].gold;
                            // The position, label and amount are copied into locals because the
                            // lambdas run later, after the loop has moved on; capturing i directly
                            // would read its final value.
                            Vector3 targetPos = taskItems[i].addSliverText.transform.position;
                            Text cacheText = taskItems[i].addSliverText;
                            int cacheGold= taskGroups[i].gold;
                            Vector3 localP = taskItems[i].goldTran.localPosition;
                            // The gold badge starts 200 units to the right and slides back over
                            // 0.5 s, then its amount counts up and a gold icon flies to the gold
                            // total.
                            taskItems[i].goldTran.localPosition = localP + Vector3.right * 200;
                            try
                            {
                                taskItems[i].goldTran.DOLocalMove(localP, 0.5f).OnComplete(() => {
                                    StartCoroutine(PlayTextNumAnimation(cacheText, 0, cacheGold,
                                            () => {
                                                Singleton<UIManager>.Instance.MoveUIEffect(ObjName.UI_Gold.ToString(),
                                                    targetPos, End_Btn_Gold_Text_LVL.transform.position, null, 0);
                                            }));
                                });
                            }
                            catch (Exception e)
                            {
                                Logger.LogManager.Log(e.Message);
                                if (SingletonDonDestroy<LogEvent>.Instance != null)
                                    SingletonDonDestroy<LogEvent>.Instance.SendLog(e.ToString());
                            }

                            Umeng.Analytics.Event("St_Clg_" + (SingletonClass<GameManager>.Instance.curLvlId + 1), taskGroups[i].taskID.ToString());
                        }
                    } 
                }
            }
            
            // All newly completed challenges' gold is added in one change after the loop. Example:
            // groups worth 10 and 20 done in this run give addSt 30.
            if (addSt != 0)
            {
                SingletonClass<PlayerData>.Instance.ChangeData(DataType.GoldBest, addSt);
            }

            // Saving comes after every currency change and before the new totals are read, so the
            // displayed end values match what is stored.
            SingletonClass<GameManager>.Instance.SaveGameData();

            lvl_newSilver = SingletonClass<PlayerData>.Instance.GetData(DataType.Gold, 0);
            lvl_newGold = SingletonClass<PlayerData>.Instance.GetData(DataType.GoldBest, 0);
            // The labels are reset to the pre-win values so both counters visibly run from old to
            // new after a 2.8 s wait.
            End_Btn_Silver_Text_LVL.text = lvl_oldSilver.ToString();
            End_Btn_Gold_Text_LVL.text = lvl_oldGold.ToString();
            Action ac = () => { ShowLVLCompleteEnd(); };
            // Only the silver animation carries the completion action, so ShowLVLCompleteEnd runs
            // once, about 3.8 s after this point.
            StartCoroutine(PlayTextNumAnimation(End_Btn_Silver_Text_LVL, lvl_oldSilver, lvl_newSilver, ac, 2.8f));
            StartCoroutine(PlayTextNumAnimation(End_Btn_Gold_Text_LVL, lvl_oldGold, lvl_newGold, null, 2.8f));
        }
        catch (Exception e)
        {
            // Fallback when any step above throws: the error is sent if LogEvent exists, the data
            // saved so far is stored, and the buttons are revealed at once.
            if (SingletonDonDestroy<LogEvent>.Instance != null)
                SingletonDonDestroy<LogEvent>.Instance.SendLog(e.ToString());
            SingletonClass<GameManager>.Instance.SaveGameData();
            ShowLVLCompleteEnd();
        }
    }

    /// <summary>
    /// Reveals Next (AD stays hidden) and offers an interstitial; it is reached from the silver
    /// animation or the error fallback.
    /// </summary>
    void ShowLVLCompleteEnd()
    {
        End_AD_Btn_LVL.gameObject.SetActive(false);
        End_Next_Btn_LVL.gameObject.SetActive(true);

        CheckInterstitial();
    }

    IEnumerator PlayGoldAnimation()
    {

        yield return null;
    }

    /// <summary>
    /// Waits waitTime seconds, then counts the label from start to end over about one second of
    /// scaled time, then calls ac if it is not null. Because Time.deltaTime is zero while timeScale
    /// is 0, the count stalls during a pause.
    /// </summary>
    IEnumerator PlayTextNumAnimation(Text text, int start, int end, Action ac, float waitTime = 0)
    {
        yield return new WaitForSeconds(waitTime);
        float t = 0;
        while (t < 1)
        {
            t += Time.deltaTime;
            // Lerp clamps t at 1, so the last frame shows exactly end. Example: 100 to 160 shows
            // 130 when t reaches 0.5.
            int n = (int)Mathf.Lerp(start, end, t / 1);
            text.text = n.ToString();
            yield return null;
        }
        if (ac != null)
        {
            ac();
        }
    }

    /// <summary>
    /// Fills the endless result panel: kills and the silver for them (credited at once), totals,
    /// distance and a tip. It offers the AD button only when a video is ready, updates best kills
    /// and distance, adds to lifetime totals, sends analytics and offers an interstitial.
    /// </summary>
    void ShowDiedMenu()
    {
        startObj.gameObject.SetActive(false);
        endObj.gameObject.SetActive(true);
        endScore.text = SingletonClass<GameManager>.Instance.killEnemyNum.ToString();

        float getGold = SingletonClass<GameManager>.Instance.killEnemyNum * 5;
        endGold_get = (int)getGold;
        if (getGold > endGold_get)
        {
            endGold_get++;
        }
        SingletonClass<PlayerData>.Instance.ChangeData(DataType.Gold, endGold_get);
        End_Num_Gold.text = endGold_get.ToString();

        OnRefreshGold(null);

        OnRefreshGoldBest(null);

        // The video button is offered only when a video ad is already loaded.
        if (SingletonClass<ADManager>.Instance.isReadyVideoAd())
        {
            End_AD_Btn.gameObject.SetActive(true);
        }
        else
        {
            End_AD_Btn.gameObject.SetActive(false);
        }

        End_Distance_Num.text = string.Format("{0} {1}", SingletonClass<GameManager>.Instance.Score, SingletonClass<GameManager>.Instance.GetText(2));

        // Next is shown only with at least one kill and Restart only with none, so exactly one of
        // the two is visible.
        End_Next_Btn.gameObject.SetActive(SingletonClass<GameManager>.Instance.killEnemyNum != 0);
        End_Restart_Btn.gameObject.SetActive(SingletonClass<GameManager>.Instance.killEnemyNum == 0);
        // Each record is overwritten only when strictly beaten, and a record-break analytics event
        // is sent; an equal result changes nothing.
        if (SingletonClass<GameManager>.Instance.killEnemyNum > SingletonClass<PlayerData>.Instance.GetData(DataType.BestKillNum, 0))
        {
            SingletonClass<PlayerData>.Instance.SetData(DataType.BestKillNum, SingletonClass<GameManager>.Instance.killEnemyNum);

            Umeng.Analytics.Event("KillNumBest", SingletonClass<GameManager>.Instance.killEnemyNum.ToString());
        }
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
        // Deaths are bucketed for analytics: up to 300, then over 300 up to 500; runs longer than
        // 500 send neither event.
        if (SingletonClass<GameManager>.Instance.Score <= 300)
        {
            Umeng.Analytics.Event("S_01_Die_Before300");
        }
        else if (SingletonClass<GameManager>.Instance.Score <= 500)
        {
            Umeng.Analytics.Event("S_02_Die_After300Before500");
        }
        // The fire rate is rounded to two decimals before being sent, so 0.4567 is reported as
        // 0.46.
        double fireRate = Math.Round(SingletonClass<GameManager>.Instance.GetShootByPickUpWeap(), 2);
        Umeng.Analytics.Event("Fire_Rate", fireRate.ToString());

        // Lifetime distance is accumulated as a long; the score is truncated when cast, so a score
        // of 123.9 adds 123.
        SingletonClass<PlayerData>.Instance.ChangeDataLong(DataType.AllRunDis, (long)SingletonClass<GameManager>.Instance.Score);
        SingletonClass<PlayerData>.Instance.ChangeDataLong(DataType.AllKillNum, SingletonClass<GameManager>.Instance.killEnemyNum);

        CheckInterstitial();

        int randIndex = SingletonClass<GameManager>.Instance.GetRandIndex(TipsData.tipsP);
        int index = TipsData.tipsIndex[randIndex];
        End_Tips_Text.text = SingletonClass<GameManager>.Instance.GetText(index);
    }

    /// <summary>
    /// Counts an end screen in loseGameTimes, then shows an interstitial if one is loaded, or asks
    /// for one so it may be ready next time. Wins and losses both pass through here.
    /// </summary>
    void CheckInterstitial()
    {
        SingletonClass<GameManager>.Instance.loseGameTimes++;
        if (SingletonClass<ADManager>.Instance.IsReadyInterstitial())
        {
            SingletonClass<ADManager>.Instance.ShowInterstitial();

            Umeng.Analytics.Event("InterTimes");
        }
        else
        {
            SingletonClass<ADManager>.Instance.RequestInterstitial();
        }
    }

    /// <summary>
    /// Bound to the gold buttons on both end panels (End_Btn_Gold and End_Btn_Gold_LVL) and opens
    /// Pay_Inside_UI; the method and field names here do not match the objects they are bound to.
    /// </summary>
    private void OnClickEnd_Silver_GoldBest_Button()
    {
        Singleton<UIManager>.Instance.OpenUI("Pay_Inside_UI", "Prefabs/UI/");
    }

    /// <summary>
    /// Bound to the silver buttons (End_Btn_Silver and End_Btn_Silver_LVL) and opens
    /// Silver_Inside_UI.
    /// </summary>
    private void OnClickEnd_Gold_Button()
    {
        Singleton<UIManager>.Instance.OpenUI("Silver_Inside_UI", "Prefabs/UI/");
    }

    /// <summary>
    /// Marks the request as this mediator's before showing the ad, so OnViewVideoSuccess can tell
    /// its own video from others.
    /// </summary>
    void OnViewVideo()
    {
        isToViewVideo = true;
        SingletonClass<ADManager>.Instance.showVideoAD();
    }

    void OnClickNext()
    {
        Singleton<UIManager>.Instance.OpenUI("Card_UI", "Prefabs/UI/");
    }

    void OnClickRestart()
    {
        SingletonClass<GameManager>.Instance.RestartGame();
    }

    /// <summary>
    /// Closes the menu through ToCloseMenu before loading scene 0 in the background.
    /// </summary>
    void OnClickFail_Home_Btn()
    {
        ToCloseMenu();
        SceneManager.LoadSceneAsync(0);
    }

    /// <summary>
    /// Works only while the run is in the Start state and the power bar is full (progress 1 or
    /// more): it removes every enemy and empties the bar.
    /// </summary>
    void OnClickPowerBtn()
    {
        if (!IsInGame())
            return;

        float process = SingletonClass<GameManager>.Instance.GetPowerProcess();
        if (process >= 1)
        {
            SingletonClass<GameManager>.Instance.DeleteAllEnemy();
            SingletonClass<GameManager>.Instance.ClearPower();

            RefreshPowerProcess();
        }
    }

    /// <summary>
    /// Sends OnClickSwitchWeap, which this mediator also handles by refreshing the slots, and
    /// reports progress on requirement req_10. Presses within switchCDTime of the last one are
    /// ignored.
    /// </summary>
    void OnClickButton_switch()
    {
        if (isSwitching)
            return;

        isSwitching = true;
        SendEvent(new GameEvent() { eventName = "OnClickSwitchWeap" });
        // Invoke finds SwitchOver by its name as a string, so renaming that method would leave
        // isSwitching stuck at true and the button locked.
        Invoke("SwitchOver", switchCDTime);
        SingletonClass<GameManager>.Instance.ChangeTaskState(RequrementType.req_10,1,true);
    }

    void SwitchOver()
    {
        isSwitching = false;
    }

    /// <summary>
    /// Only GameState.Start counts as playing; Pause, WinLVL and every other state return false.
    /// </summary>
    bool IsInGame()
    {
        if (SingletonClass<GameManager>.Instance.gameState == GameState.Start)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Pause without the pause panel, used by the challenge detail view. It syncs the sound and
    /// music icons, stops looping weapon sound, disables the joystick and freezes time. It does
    /// nothing outside the Start state.
    /// </summary>
    void PauseGame()
    {
        if (!IsInGame())
            return;

        SetSoundState(SingletonClass<PlayerData>.Instance.GetData(DataType.Sound, 1) != 0);
        SetMusicState(SingletonClass<PlayerData>.Instance.GetData(DataType.Music, 1) != 0);
        Singleton<SoundManager>.Instance.StopLoopWeap();
        SingletonClass<GameManager>.Instance.SetEasyJoyState(false);
        // With timeScale at 0, Time.deltaTime is zero, so the coroutines above that count with
        // deltaTime stop advancing while paused.
        Time.timeScale = 0f;
        SingletonClass<GameManager>.Instance.gameState = GameState.Pause;
    }

    /// <summary>
    /// Undoes PauseGame: the joystick is back on, time runs at normal speed and the state is Start
    /// again.
    /// </summary>
    void ContinueGame()
    {
        SingletonClass<GameManager>.Instance.SetEasyJoyState(true);
        Time.timeScale = 1f;
        SingletonClass<GameManager>.Instance.gameState = GameState.Start;
    }

    /// <summary>
    /// Same steps as PauseGame, plus it opens the pause panel and shows the current language.
    /// </summary>
    void OnClickPause()
    {
        if (!IsInGame())
            return;

        SetSoundState(SingletonClass<PlayerData>.Instance.GetData(DataType.Sound, 1) != 0);
        SetMusicState(SingletonClass<PlayerData>.Instance.GetData(DataType.Music, 1) != 0);
        Singleton<SoundManager>.Instance.StopLoopWeap();
        SingletonClass<GameManager>.Instance.SetEasyJoyState(false);
        Time.timeScale = 0f;
        Pause_UI.gameObject.SetActive(true);
        SingletonClass<GameManager>.Instance.gameState = GameState.Pause;
        // LanguageType values start at 1, so the label index is the value minus one.
        Language_Select_Text.text = PlayerData.languageTexts[(int)SingletonClass<GameManager>.Instance.curLanguageType - 1];
    }

    /// <summary>
    /// Mirror of ContinueGame that also closes the pause panel.
    /// </summary>
    void OnClickPause_Play()
    {
        SingletonClass<GameManager>.Instance.SetEasyJoyState(true);
        Time.timeScale = 1f;
        Pause_UI.gameObject.SetActive(false);
        SingletonClass<GameManager>.Instance.gameState = GameState.Start;
    }

    void OnClickPause_Back()
    {
        // Time scale and the machine-gun time are reset before leaving, since loading the scene
        // resets neither: the menu would stay frozen and the next run start with the machine gun.
        Time.timeScale = 1;
        SingletonClass<GameManager>.Instance.IsRunningFireTime = false;
        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// Cycles the language through values 1 to 7: value 7 steps to 8, which wraps to 1.
    /// </summary>
    void OnClickPause_Langauge()
    {
        int lan = (int)SingletonClass<GameManager>.Instance.curLanguageType + 1;

        if (lan >= 8)
            lan = 1;

        SingletonClass<GameManager>.Instance.curLanguageType = (LanguageType)lan;

        Language_Select_Text.text = PlayerData.languageTexts[lan - 1];
    }

    /// <summary>
    /// Toggles music; an unset value defaults to 1 (on). The stored flag, the icons and the volume
    /// are changed together so they stay in step.
    /// </summary>
    void OnClickPause_Music()
    {
        int music = SingletonClass<PlayerData>.Instance.GetData(DataType.Music, 1);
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
    /// Same toggle as music, for sound effects, using the Sound key and SetVolume_Sound.
    /// </summary>
    void OnClickPause_Sound()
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
    /// Exactly one of the two icons is active: Pic when on, OFF when off.
    /// </summary>
    void SetMusicState(bool state)
    {
        Music_OFF.gameObject.SetActive(!state);
        Music_Pic.gameObject.SetActive(state);
    }

    void SetSoundState(bool state)
    {
        Sound_OFF.gameObject.SetActive(!state);
        Sound_Pic.gameObject.SetActive(state);
    }

    /*
     Detail UI
     */

    void OnTask_Changed(GameEvent e)
    {
        // e.data is a requirement id. Ids not in taskGroups are logged and ignored. When the live
        // count reaches the stored threshold, the threshold grows by one promptInteral and a
        // prompt is shown. The rows then refresh 0.2 s later.
        int id = (int)e.data;
        TaskProcess tp = SingletonClass<GameManager>.Instance.GetTaskProcess(id);
        C_TaskGroup cTaskGroup = taskGroups.Find((it) => it.requireID == id);
        if (cTaskGroup == null)
        {
            Debug.Log("error !");
            return;
        }
        if (!oldPromptNumDic.ContainsKey(id))
        {
            oldPromptNumDic[id] = cTaskGroup.promptInteral;
        }
        // Example with promptInteral 5: counts 5 and 10 each show a prompt, 7 does not. After a
        // jump from 5 to 12, the threshold becomes 10, so the next event shows a prompt again.
        if (tp.num >= oldPromptNumDic[id])
        {
            oldPromptNumDic[id] += cTaskGroup.promptInteral;
            StartCoroutine(ShowPromptTask(id));
        }
        // RefreshTaskDetail is called by its name through Invoke, so renaming it breaks this
        // delayed refresh without any compile error.
        Invoke("RefreshTaskDetail", 0.2f);
    }

    /// <summary>
    /// The id is a requirement id; its in-game row is the one RefreshTaskDetail gives it, the
    /// task's place in tps.
    /// </summary>
    IEnumerator ShowPromptTask(int id)
    {
        // The rows are refreshed first so the popup copies current text and sprite from the task's
        // row.
        RefreshTaskDetail();
        // The requirement id must be a key of tps; its position among the keys gives the in-game
        // row.
        TaskItemInGame taskItem = taskItemsInGame_details[tps.Keys.ToList().IndexOf(id)];
        taskDetailItems.Show(taskItem.decsText.text, taskItem.processText.text, taskItem.processImg.sprite);
        taskDetailItems.gameObject.SetActive(true);
        taskDetailItems.transform.DOScale(Vector3.one, 0.5f);
        // The popup needs a child named progress with an Image; its color flashes as the
        // highlight.
        Image progress = taskDetailItems.transform.Find("progress").GetComponent<Image>();
        var clearColor = new Color(1,1,1,0);
        var greenColor = new Color(0, 1, 0, 0.19f);

        yield return new WaitForSeconds(0.2f);
        // Sequence: scale in over 0.5 s, wait 0.2 s, flash green (alpha 0.19) for 0.5 s, fade to
        // clear for 0.5 s, then shrink to zero and hide.
        progress.DOColor(greenColor, 0.5f).OnComplete(()=>
        {
            progress.DOColor(clearColor, 0.5f).OnComplete(() =>
            {
                taskDetailItems.transform.DOScale(Vector3.zero, 0.5f).OnComplete(() =>
                {
                    taskDetailItems.gameObject.SetActive(false);
                });
            });
        });
    }

    /// <summary>
    /// Updates the sign icons before showing the prompt, so the completed mark is visible as the
    /// popup appears.
    /// </summary>
    void OnTask_Completed(GameEvent e)
    {
        int requeID = (int)e.data;
        CheckTaskSingItemsState();
        StartCoroutine(ShowPromptTask(requeID));
    }

    /// <summary>
    /// Walks tps in order and sets icon index 0, 1, 2: on when complete is 1, off when it is 0.
    /// More than three tasks would run past the array.
    /// </summary>
    void CheckTaskSingItemsState()
    {
        int index = 0;
        foreach (var item in tps)
        {
            taskSingItems[index].gameObject.SetActive(true);
            taskSingItems[index].on.gameObject.SetActive(item.Value.complete == 1);
            taskSingItems[index].off.gameObject.SetActive(item.Value.complete == 0);
            index++;
        }
    }

    /// <summary>
    /// Closes the challenge panel and resumes through ContinueGame, undoing OnClickDetail.
    /// </summary>
    private void OnClickButton_Continue_Detail()
    {
        Challenge_UI.gameObject.SetActive(false);
        ContinueGame();
    }

    /// <summary>
    /// Freezes the run through PauseGame and opens the full challenge list. The panel opens even
    /// when not playing, since only the freeze checks the state.
    /// </summary>
    private void OnClickDetail()
    {
        PauseGame();
        Challenge_UI.gameObject.SetActive(true);
        ShowTaskItem();
    }

    /// <summary>
    /// Fills the challenge panel with one detail row per tps entry, cloning Mission_Task as needed
    /// and hiding the spare rows. A complete task shows its completed part: the done text if the
    /// saved record is also complete, otherwise target/target. An unfinished one shows clamped
    /// progress.
    /// </summary>
    void ShowTaskItem()
    {
        Umeng.Analytics.Event("St_Clg_Check");
        Mission_Task.gameObject.SetActive(false);
        List<TaskProcess> tasks = tps.Values.ToList();
        for (int i = 0; i < taskItems_details.Count; i++)
        {
            taskItems_details[i].gameObject.SetActive(false);
        }
        for (int i = 0, count = tasks.Count; i < count; i++)
        {
            if (i >= taskItems_details.Count)
            {
                // Rows are cloned from the hidden Mission_Task template under the same parent and
                // kept for later calls, so the pool only grows.
                TaskItem taskItem = Instantiate(Mission_Task);
                taskItem.transform.SetParent(Mission_Task.transform.parent);
                taskItem.transform.localPosition = Vector3.zero;
                taskItem.transform.localScale = Vector3.one;
                taskItems_details.Add(taskItem);
            }

            TaskProcess req = tasks[i];
            TaskProcess req_PD = SingletonClass<PlayerData>.Instance.GetTaskProcess(req.lvl, (RequrementType)req.id);
            // The description comes from taskGroups[i], so the i-th tps entry must belong to that
            // group.
            C_Require cReq = CSVDataInfo.GetC_Require(taskGroups[i].requireID);
            string desc = SingletonClass<GameManager>.Instance.GetText(cReq.nameIndex).Replace("%d", req.target.ToString()).Replace("%e", req.target2.ToString());
            if (req.complete == 1)
            {
                taskItems_details[i].part_complete.gameObject.SetActive(true);
                taskItems_details[i].part_process.gameObject.SetActive(false);
                if (req_PD.complete == 1) // 已领取奖励
                {
                    taskItems_details[i].completeObjText.gameObject.SetActive(true);
                    taskItems_details[i].completeProcessText.gameObject.SetActive(false);
                }
                else
                {
                    taskItems_details[i].completeObjText.gameObject.SetActive(false);
                    taskItems_details[i].completeProcessText.gameObject.SetActive(true);
                    taskItems_details[i].completeProcessText.text = $"{req.target}/{req.target}";
                }
                taskItems_details[i].completeDescText.text = desc;
            }
            else
            {
                taskItems_details[i].part_complete.gameObject.SetActive(false);
                taskItems_details[i].part_process.gameObject.SetActive(true);
                taskItems_details[i].processDestcText.text = desc;
                // Progress is clamped to the target: num 12 with target 10 shows 10/10, and a
                // negative num shows 0.
                taskItems_details[i].processText.text = $"{Mathf.Clamp(req.num, 0, req.target)}/{req.target}";
            }
            taskItems_details[i].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Rebuilds the three in-game task rows from tps, taking the live TaskProcess from GameManager
    /// for each entry. Rows are hidden first, so a level with fewer tasks leaves the rest hidden.
    /// </summary>
    void RefreshTaskDetail()
    {
        List<TaskProcess> taskProcesses = tps.Values.ToList();
        for (int i = 0; i < taskItemsInGame_details.Count; i++)
        {
            taskItemsInGame_details[i].gameObject.SetActive(false);
        }
        for (int i = 0, count = taskProcesses.Count; i < count; i++)
        {
            TaskItemInGame taskItem = taskItemsInGame_details[i];

            // The live record is fetched again by id rather than read from tps, and its targets
            // fill the short description.
            TaskProcess newTP = SingletonClass<GameManager>.Instance.GetTaskProcess(taskProcesses[i]. id);
            C_Require cReq = CSVDataInfo.GetC_Require(taskGroups[i].requireID);
            string desc = SingletonClass<GameManager>.Instance.GetText(cReq.shortNameIndex).Replace("%d", newTP.target.ToString()).Replace("%e", newTP.target2.ToString());
            taskItem.decsText.text = desc;
            if (newTP.complete == 1)
            {
                taskItem.completeObj.SetActive(true);
                taskItem.processObj.SetActive(false);
                // The saved record tells whether the completed mark is an icon (saved as complete)
                // or a target/target count.
                TaskProcess tp = SingletonClass<PlayerData>.Instance.GetTaskProcess(newTP.lvl, (RequrementType)newTP.id);
                if (tp.complete == 1) // 已领取奖励
                {
                    taskItem.completetNumText.gameObject.SetActive(false);
                    taskItem.completeIcon.gameObject.SetActive(true);
                }
                else
                {
                    taskItem.completetNumText.gameObject.SetActive(true);
                    taskItem.completeIcon.gameObject.SetActive(false);
                    taskItem.completetNumText.text = $"{newTP.target}/{newTP.target}";
                }
            }
            else
            {
                taskItem.completeObj.SetActive(false);
                taskItem.processObj.SetActive(true);
                // Clamped the same way as in ShowTaskItem: num 7 with target 5 shows 5/5.
                taskItem.processNumText.text = $"{Mathf.Clamp( newTP.num,0,newTP.target)}/{newTP.target}";
            }
            taskItem.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Asks for a reload by event and plays the reload sound at once; whether the reload happens is
    /// decided by the event's handler.
    /// </summary>
    void OnClickReload()
    {
        SendEvent(new GameEvent() { eventName = "RelodWeap" });
        Singleton<SoundManager>.Instance.PlayOneShoot("Reload");
    }
}
