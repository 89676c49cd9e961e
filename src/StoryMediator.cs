/*
 * Drives the story map screen: chapter headers with left and right arrows, one flag per level, a
 * night animator per chapter, and the day/night toggle. BindElement walks the first showChapterNum
 * chapters of CSVDataInfo.MC_Chapter. It splits each chapter's lvl string on '|' to find how many
 * flags to bind, and numbers the levels globally with a running offset. OnOpen refreshes the
 * header and the flags, which also records maxUnlockLvl, and then positions the map. After a
 * restart it can reopen the mission panel, and it finally syncs the day/night buttons. The day and
 * night clicks set GameManager.gameEnvironment, redraw the flags and play the chapter animators.
 * The arrows and the DragMapChangeChapter event keep the header in step with
 * mapDrag.curChpaterIndex.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StoryMediator : UIMediator
{
    private Text chapterText;
    private Text chapterDescText;
    private Button leftBtn;
    private Button rightBtn;
    private MapDrag mapDrag;

    private List<C_Chapter> chapters;
    /// <summary>
    /// Also sizes nightArs and the flag loop; a chapter up to this count is read from the chapter
    /// table when the table holds it.
    /// </summary>
    private int showChapterNum = 3;
    /// <summary>
    /// Overwritten with the chapter table's row count in BindElement.
    /// </summary>
    private int chapter_count = 3;

    /// <summary>
    /// Keyed by chapter index 0 to showChapterNum-1. Every index gets an entry, even one with no
    /// flags.
    /// </summary>
    private Dictionary<int, MChapterInfo> MCh = new Dictionary<int, MChapterInfo>();

    /// <summary>
    /// Written by ShowMapFlagInfo. OnOpen calls that before CheckPos, so the map scrolls to a
    /// current value.
    /// </summary>
    private int maxUnlockLvl = 0;


    private Animator[] nightArs;
    private Button dayBtn;
    private Button nightBtn;

    private Transform dayOn;
    private Transform dayOff;

    private Transform nightYes;
    private Transform nightOn;
    private Transform nightOff;
    private Transform nightNo;

    /// <summary>
    /// OnClickMapFlag clears this, so the next OnOpen leaves the map where it was instead of
    /// calling CheckPos. Each OnOpen sets it back to true once it has checked it.
    /// </summary>
    private bool isCheckPos = true;

    public override void BindElement()
    {
        base.BindElement();

        chapterText = FindComponet<Text>("Story_CPT_Num");
        chapterDescText = FindComponet<Text>("Story_CPT_Name");
        leftBtn = FindComponet<Button>("Story_CPT_Left");
        rightBtn = FindComponet<Button>("Story_CPT_Right");
        SetBtnFunc(leftBtn, OnClickLeftBtn);
        SetBtnFunc(rightBtn, OnClickRightBtn);

        mapDrag = FindComponet<MapDrag>("Story_UI");
        chapters = CSVDataInfo.MC_Chapter;
        chapter_count = chapters.Count;
        // Gives each flag a level number across all chapters. If each chapter lists 5 levels,
        // chapter 0 holds levels 0 to 4 and chapter 1 holds 5 to 9. Flag Story_Map_BG_C_2_3 then
        // becomes chapter 1, level 5 + 2 = 7.
        int offset = 0;
        for (int i = 0; i < showChapterNum; i++)
        {
            // A chapter beyond the table's count gets no flags, and is not read from it.
            string[] lvls = chapter_count > i ? chapters[i].lvl.Split('|') : new string[0];
            int lvl_count = chapter_count > i ? lvls.Length : 0;
            MChapterInfo mChapterInfo = new MChapterInfo();
            mChapterInfo.chapterId = i;
            for (int j = 0; j < lvl_count; j++)
            {
                MapFlagItem item = FindComponet<MapFlagItem>(string.Format("Story_Map_BG_C_{0}_{1}", i + 1, j + 1));
                item.chapter = i;
                item.lvl = j + offset;
                // The chapter and level are packed into an object[], which OnClickMapFlag casts
                // back in the same order.
                SetBtnFunc(item.btn, OnClickMapFlag, new object[] { item.chapter, item.lvl });
                mChapterInfo.items.Add(item);
            }
            MCh[i] = mChapterInfo;
            offset += lvls.Length;
        }

        // There is one animator per shown chapter, and ShowNight plays all of them.
        nightArs = new Animator[showChapterNum];
        for (int i = 0; i < showChapterNum; i++)
        {
            nightArs[i] = FindComponet<Animator>("Story_Map_BG_C_" + (i + 1) + "_Night");
        }
        dayBtn = FindComponet<Button>("Story_Normal_Btn");
        dayOn = FindComponet<Transform>("Story_Normal_Btn_BG_ON");
        dayOff = FindComponet<Transform>("Story_Normal_Btn_BG_OFF");

        nightBtn = FindComponet<Button>("Story_Night_Btn");
        nightYes = FindComponet<Transform>("Story_Night_Btn_Yes");
        nightOn = FindComponet<Transform>("Story_Night_Btn_Yes_BG_ON");
        nightOff = FindComponet<Transform>("Story_Night_Btn_Yes_BG_OFF");
        nightNo = FindComponet<Transform>("Story_Night_Btn_No");

        SetBtnFunc(dayBtn, OnClickDay);
        SetBtnFunc(nightBtn, OnClickNight);
    }

    public override void OnOpen()
    {
        base.OnOpen();
        // Runs the drag handler with no event to fill the header; the handler never reads its
        // argument.
        OnDragMapChangeChapter(null);
        ShowMapFlagInfo();
        Umeng.Analytics.Event("Show_Stroy");

        if (isCheckPos)
        {
            mapDrag.CheckPos(maxUnlockLvl);
        }

        if (SingletonClass<GameManager>.Instance.IsRestartGame)
        {
            SingletonClass<GameManager>.Instance.IsRestartGame = false;
            int lvl = SingletonClass<GameManager>.Instance.curLvlId;
            // A won level that is unlocked moves the target to the next level. For example,
            // curLvlId 7 becomes 8, the chapter is 8 / 5 = 1, and the mission panel opens for
            // chapter 1, level 8. A won level 14 becomes 15 and is clamped back to 14.
            if (SingletonClass<PlayerData>.Instance.IsUnlockChapterLVL(lvl) && SingletonClass<GameManager>.Instance.gameState == GameState.WinLVL)
            {
                lvl += 1;
            }
            lvl = Mathf.Clamp(lvl, 0, 14);
            int chapter = lvl / 5;
            // This call clears isCheckPos, but that flag is set back to true just below.
            OnClickMapFlag(new object[] { chapter, lvl });
        }
        isCheckPos = true;
        RefreshDayNightState();

        if (SingletonClass<GameManager>.Instance.IsNewUser18())
        {
            // Invoke calls DelayShow by name after 0.1 seconds. DelayShow checks the new-user
            // condition again because it may have changed in the meantime.
            Invoke("DelayShow", 0.1f);
        }

    }

    private void DelayShow()
    {
        if (SingletonClass<GameManager>.Instance.IsNewUser18() )
        {
            if(MCh.ContainsKey(0) && MCh[0].items.Count > 0)
            {
                // Points the guide at the first flag of chapter 0 and stops map dragging while it
                // is shown; the check above skips this when chapter 0 has no flags.
                Singleton<UIManager>.Instance.OpenUI("Guide_UI", "Prefabs/UI/", new object[] { MCh[0].items[0].btn.targetGraphic, 1, 2 });
                mapDrag.enabled = false;
            }
        }

    }

    private void OnClickDay()
    {
        // A click on the mode that is already selected does nothing, so the transition animation
        // is not replayed.
        if (dayOn.gameObject.activeSelf)
        {
            return;
        }
        SingletonClass<GameManager>.Instance.gameEnvironment = GameEnvironment.Day;
        StateDayState(true);
        ShowNight(true);
        Umeng.Analytics.Event("Tap_Normal");
    }
    private void OnClickNight()
    {
        // Night mode needs level 0 unlocked; otherwise a tip with text 632 is shown and nothing
        // else changes.
        if(!SingletonClass<PlayerData>.Instance.IsUnlockChapterLVL(0))
        {
            Singleton<UIManager>.Instance.ShowTips(SingletonClass<GameManager>.Instance.GetText(632));
            return;
        }

        if (nightOn.gameObject.activeSelf)
        {
            return;
        }
        SingletonClass<GameManager>.Instance.gameEnvironment = GameEnvironment.Night;
        StateDayState(false);
        ShowNight(true);
        Umeng.Analytics.Event("Tap_Nightmare");

        //新手引导 设置夜色以后结束
        SingletonClass<EventMgr>.Instance.SendEvent(new GameEvent() { eventName = "Guid_Close" });
    }

    /// <summary>
    /// true selects day and false selects night. Only the ON/OFF art changes here; the Yes/No
    /// availability of night is set by RefreshDayNightState. The flags are redrawn because they
    /// depend on unlock progress.
    /// </summary>
    private void StateDayState(bool state)
    {
        dayOn.gameObject.SetActive(state);
        dayOff.gameObject.SetActive(!state);

        nightOn.gameObject.SetActive(!state);
        nightOff.gameObject.SetActive(state);

        ShowMapFlagInfo();
    }

    private void RefreshDayNightState()
    {
        bool daystate = SingletonClass<GameManager>.Instance.gameEnvironment == GameEnvironment.Day;
        dayOn.gameObject.SetActive(daystate);
        dayOff.gameObject.SetActive(!daystate);

        // Night stays selectable while night is the current mode, even with level 0 locked, so the
        // selected mode is still drawn. nightOn and nightOff are only updated when the Yes art is
        // visible.
        bool nightSelectable = SingletonClass<PlayerData>.Instance.IsUnlockChapterLVL(0) || !daystate;
        nightYes.gameObject.SetActive(nightSelectable);
        nightNo.gameObject.SetActive(!nightSelectable);

        if (nightSelectable)
        {
            nightOn.gameObject.SetActive(!daystate);
            nightOff.gameObject.SetActive(daystate);
        }
    }

    /// <summary>
    /// true plays the transition clips; false plays the idle clip of the current environment.
    /// </summary>
    private void ShowNight(bool isLearp)
    {
        for (int i = 0; i < showChapterNum; i++)
        {
            if (isLearp)
            {
                nightArs[i].Play(SingletonClass<GameManager>.Instance.gameEnvironment == GameEnvironment.Day ? "Night_Mode_Off" : "Night_Mode_On");
            }
            else
            {
                nightArs[i].Play(SingletonClass<GameManager>.Instance.gameEnvironment == GameEnvironment.Day ? "Idle" : "night");
            }
        }
    }

    private void ShowMapFlagInfo()
    {
        maxUnlockLvl = SingletonClass<PlayerData>.Instance.GetMaxUnlockChapterLVL();
        foreach (var item in MCh)
        {
            MChapterInfo chapterInfo = item.Value;
            for (int i = 0; i < chapterInfo.items.Count; i++)
            {
                // Counts the level's tasks whose progress has complete == 1. Two of three done
                // shows as "2" and "/3".
                C_LVL missionConfig = CSVDataInfo.GetC_LVL(chapterInfo.items[i].lvl);
                List<C_TaskGroup> taskInfos = CSVDataInfo.GetTaskGroups(missionConfig.taskGroupID);
                int taskCount = taskInfos.Count;
                int completedCount = 0;
                for (int j = 0; j < taskCount; j++)
                {
                    TaskProcess taskProcess = SingletonClass<PlayerData>.Instance.GetTaskProcess(chapterInfo.items[i].lvl, (RequrementType)taskInfos[j].requireID);
                    if (taskProcess.complete == 1)
                    {
                        completedCount++;
                    }
                }

                chapterInfo.items[i].lvl_curText.text = (completedCount).ToString();
                chapterInfo.items[i].lvl_totalText.text = "/" + taskCount;
                // With IsOpenAll set, every flag is shown and the unlock checks are skipped.
                if (PlayerData.IsOpenAll)
                {
                    chapterInfo.items[i].btn.gameObject.SetActive(true);
                    continue;
                }
                bool isOpen = SingletonClass<PlayerData>.Instance.IsUnlockChapterLVL(chapterInfo.items[i].lvl);
                chapterInfo.items[i].btn.gameObject.SetActive(isOpen);
                // A locked flag is still shown when it is the next level to play, meaning its
                // level equals maxUnlockLvl, and its animator is enabled if the flag has one.
                // Other locked flags stay hidden.
                if (!isOpen)
                {
                    bool isBegin = maxUnlockLvl == chapterInfo.items[i].lvl;
                    chapterInfo.items[i].btn.gameObject.SetActive(isBegin);
                    if (isBegin)
                    {
                        Animator ar = chapterInfo.items[i].flag.GetComponent<Animator>();
                        if (ar != null)
                        {
                            ar.enabled = true;
                        }
                    }
                }
            }

        }
    }

    public override void OnRegister()
    {
        base.OnRegister();
        RegisterEvent("DragMapChangeChapter", OnDragMapChangeChapter);
    }

    public override void OnUnRegister()
    {
        base.OnUnRegister();
        UnRegisterEvent("DragMapChangeChapter", OnDragMapChangeChapter);
    }

    private void OnDragMapChangeChapter(GameEvent e)
    {
        if (chapterText != null)
        {
            // The header is text 289 followed by the 1-based chapter number, so index 1 shows as
            // text 289 and "2".
            chapterText.text = SingletonClass<GameManager>.Instance.GetText(289) + (mapDrag.curChpaterIndex + 1);
        }
        if (chapterDescText != null)
        {
            chapterDescText.text = SingletonClass<GameManager>.Instance.GetText(CSVDataInfo.GetChapter(mapDrag.curChpaterIndex).nameIndex);
        }
        if (leftBtn != null)
        {
            // The arrows are hidden at indices 0 and 2, the two ends of the three-chapter range.
            leftBtn.gameObject.SetActive(mapDrag.curChpaterIndex != 0);
        }
        if (rightBtn != null)
        {
            rightBtn.gameObject.SetActive(mapDrag.curChpaterIndex != 2);
        }

    }

    private void OnClickLeftBtn()
    {
        mapDrag.ShowChapter(mapDrag.curChpaterIndex - 1);
    }

    private void OnClickRightBtn()
    {
        mapDrag.ShowChapter(mapDrag.curChpaterIndex + 1);
    }

    private void OnClickMapFlag(object obj)
    {       
        // Makes the next OnOpen skip CheckPos, so the map keeps its position while the mission
        // panel is shown.
        isCheckPos = false;
        
        object[] objs = obj as object[];
        int chapter = (int)objs[0];
        int lvl = (int)objs[1];
        Singleton<UIManager>.Instance.OpenUI("Mission_UI", "Prefabs/UI/", new object[] { chapter, lvl }, OpenAgain);
    }

    /// <summary>
    /// Groups the flags bound for one chapter, in the order of its level list.
    /// </summary>
    public class MChapterInfo
    {
        public int chapterId;  //范围0――2
        public List<MapFlagItem> items = new List<MapFlagItem>();
    }

}
