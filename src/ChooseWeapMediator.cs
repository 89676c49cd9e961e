/*
 * Runs a screen where the player picks two weapons before a run. Each unlocked weapon gets a card
 * in a grid of reused ArmoryItem cards. Clicking a card puts its weapon in the first empty slot,
 * or takes it out of the slot that holds it. ToClickWeap is the only path that changes slot
 * contents; it and RefreshWeaps both end in CheckState, which reads the shared cwitems array to
 * set the slot visuals and the play button. OnOpen empties both slots before refreshing the grid
 * and restoring the saved pair. Pressing play saves both weapon ids and passes them to
 * GameManager, while a finished rewarded video grants a random locked weapon and rebuilds the
 * grid.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class ChooseWeapMediator : UIMediator
{
    /// <summary>
    /// Unlocked weapons in grid order. Index i here is the same as card arItems[i] and as the click
    /// payload that OnClickWeap receives.
    /// </summary>
    List<WeapLevel> weaps = new List<WeapLevel>();
    /// <summary>
    /// Pool of created cards that only grows. Cards at or beyond the current weaps.Count are not
    /// touched by RefreshWeaps.
    /// </summary>
    List<ArmoryItem> arItems = new List<ArmoryItem>();

    #region Btn Watch AD
    Button PLAY_Button;
    Button Button_Back;

    Text GoldNum;
    Button ButtonAddGold;

    Text silverText;
    Button ButtonAddSilver;
    GridLayoutGroup gridG;

    /// <summary>
    /// Template card; it is hidden in BindElement and cloned once per new grid position.
    /// </summary>
    ArmoryItem Choose_Btn_Option_WP;
    /// <summary>
    /// Slot 0 is the main slot and slot 1 the backup slot; a null wl marks an empty slot.
    /// </summary>
    ChooseWeapItem[] cwitems;
    

    Transform Choose_Next_Btn_ON;
    Transform Choose_Next_Btn_OFF;


    Button Choose_Btn_GetParts;

    Transform Choose_Next_Text;

    Button Pay_AD_Btn;

    /// <summary>
    /// Set only by OnClickPayBtn and cleared by OnViewVideoSuccess, so a video completion event
    /// that arrives while it is false grants nothing.
    /// </summary>
    bool isShowAD;
    #endregion
    #region Btn GetWeap

    Transform Center_Obj;
    Image weapIconImage;
    Button Image_BG_Btn;
    #endregion

    /// <summary>
    /// Blocks PromptAR from running again until its 1.5 second wait ends.
    /// </summary>
    bool isPromptAR;

    /// <summary>
    /// Must run before OnOpen, which reads cwitems. The two slots get click payloads 0 and 1, which
    /// OnClickSelectUpWeap uses directly as the index into cwitems.
    /// </summary>
    public override void BindElement()
    {
        base.BindElement();

        PLAY_Button = FindComponet<Button>("Choose_Next_Btn");
        SetBtnFunc(PLAY_Button, OnClickPlayBtn);

        Button_Back = FindComponet<Button>("Choose_Btn_Back");
        SetBtnFunc(Button_Back, OnClickBack);

        GoldNum = FindComponet<Text>("Choose_Btn_Gold_Num");
        ButtonAddGold = FindComponet<Button>("Choose_Btn_Gold_Frame");
        SetBtnFunc(ButtonAddGold, OnClickAddGoldBtn);

        silverText = FindComponet<Text>("Choose_Btn_Silver_Num");
        ButtonAddSilver = FindComponet<Button>("Choose_Btn_Silver_Frame");
        SetBtnFunc(ButtonAddSilver, OnClickAddSilverBtn);

        cwitems = new ChooseWeapItem[2];
        ChooseWeapItem mainItem = new ChooseWeapItem();
        ChooseWeapItem backupItem = new ChooseWeapItem();

        mainItem.btn = FindComponet<Button>("Choose_Btn_Main");
        mainItem.Choose_Btn_Main_ON = FindComponet<Transform>("Choose_Btn_Main_ON");
        mainItem.Choose_Btn_Main_OFF = FindComponet<Transform>("Choose_Btn_Main_OFF");
        mainItem.Choose_Btn_Main_ON_Progress_Full= FindComponet<Transform>("Choose_Btn_Main_ON_Progress_Full");
        mainItem.Choose_Btn_Main_ON_Progress_ON = FindComponet<UIImageProcess>("Choose_Btn_Main_ON_Progress_ON");
        backupItem.Choose_Btn_Main_ON = FindComponet<Transform>("Choose_Btn_Backup_ON");
        backupItem.Choose_Btn_Main_OFF = FindComponet<Transform>("Choose_Btn_Backup_OFF");
        backupItem.Choose_Btn_Main_ON_Progress_Full = FindComponet<Transform>("Choose_Btn_Backup_ON_Progress_Full");
        backupItem.Choose_Btn_Main_ON_Progress_ON = FindComponet<UIImageProcess>("Choose_Btn_Backup_ON_Progress_ON");

        backupItem.btn = FindComponet<Button>("Choose_Btn_Backup");
        SetBtnFunc(mainItem.btn, OnClickSelectUpWeap,0);
        SetBtnFunc(backupItem.btn, OnClickSelectUpWeap, 1);

        mainItem.Choose_Btn_Main_ON_IMG = FindComponet<Image>("Choose_Btn_Main_ON_IMG");
        mainItem.Choose_Btn_Main_ON_WPName = FindComponet<Text>("Choose_Btn_Main_ON_WPName");
        mainItem.Choose_Btn_Main_ON_WPLvNum = FindComponet<Text>("Choose_Btn_Main_ON_WPLvNum");
        backupItem.Choose_Btn_Main_ON_IMG = FindComponet<Image>("Choose_Btn_Backup_ON_IMG");
        backupItem.Choose_Btn_Main_ON_WPName = FindComponet<Text>("Choose_Btn_Backup_ON_WPName");
        backupItem.Choose_Btn_Main_ON_WPLvNum = FindComponet<Text>("Choose_Btn_Backup_ON_WPLvNum");
        cwitems[0] = mainItem;
        cwitems[1] = backupItem;

        gridG = FindComponet<GridLayoutGroup>("Choose_Btn_Option");
        Choose_Btn_Option_WP = FindComponet<ArmoryItem>("Choose_Btn_Option_WP");
        // Instantiate copies this inactive state, which is why RefreshWeaps activates each clone.
        Choose_Btn_Option_WP.gameObject.SetActive(false);

        Choose_Next_Btn_ON = FindComponet<Transform>("Choose_Next_Btn_ON");
        Choose_Next_Btn_OFF = FindComponet<Transform>("Choose_Next_Btn_OFF");

        Choose_Btn_GetParts = FindComponet<Button>("Choose_Btn_GetParts");
        SetBtnFunc(Choose_Btn_GetParts, OnClickChoose_Btn_GetParts);

        Choose_Next_Text = FindComponet<Transform>("Choose_Next_Text");

        Pay_AD_Btn = FindComponet<Button>("Pay_AD_Btn");
        SetBtnFunc(Pay_AD_Btn, OnClickPayBtn);

        Center_Obj = FindComponet<Transform>("Center_Obj");
        weapIconImage = FindComponet<Image>("Image_WeapIcon");
        Image_BG_Btn = FindComponet<Button>("Image_BG_Btn");
        SetBtnFunc(Image_BG_Btn, OnClickImage_BG_Btn);
    }

    public override void OnOpen()
    {
        base.OnOpen();
        // Empties both slots. Only slot 0 shows its OFF placeholder, because CheckState hides both
        // ON and OFF on slot 1 while slot 0 is empty.
        for (int i = 0; i < cwitems.Length; i++)
        {
            cwitems[i].Choose_Btn_Main_ON.gameObject.SetActive(false);
            cwitems[i].Choose_Btn_Main_OFF.gameObject.SetActive(i == 0);
            cwitems[i].wl = null;
        }

        isPromptAR = false;

        // Runs while both slots are empty, so every card starts with the unequipped background.
        RefreshWeaps();

        // A missing key becomes -1, and the saved pair is restored only when both keys exist. For
        // example, saved ids 5 and 8 fill slot 0 with weapon 5 and then slot 1 with weapon 8.
        int savedWeap1 = SingletonClass<PlayerData>.Instance.HasKey(DataType.SelectWeap1.ToString()) ? SingletonClass<PlayerData>.Instance.GetData(DataType.SelectWeap1, 0) : -1;
        int savedWeap2 = SingletonClass<PlayerData>.Instance.HasKey(DataType.SelectWeap2.ToString()) ? SingletonClass<PlayerData>.Instance.GetData(DataType.SelectWeap2, 0) : -1;
        if (savedWeap1 != -1 && savedWeap2 != -1)
        {
            ToClickWeap(weaps.FindIndex(it => it.id == savedWeap1));
            ToClickWeap(weaps.FindIndex(it => it.id == savedWeap2));
        }

        // GoldNum shows GoldBest and silverText shows Gold; OnRefreshGoldBest and OnRefreshGold
        // keep the same pairing.
        GoldNum.text = SingletonClass<PlayerData>.Instance.GetData(DataType.GoldBest, 0).ToString();
        silverText.text = SingletonClass<PlayerData>.Instance.GetData(DataType.Gold, 0).ToString();

        System.GC.Collect();

        if (SingletonClass<GameManager>.Instance.IsNewUser18())
        {
            // Invoke finds DelayShow by its string name, so renaming that method breaks this call
            // without a compile error.
            Invoke("DelayShow", 0.2f);
        }

        // The rewarded video button shows only while at least one locked weapon remains to be
        // granted.
        Pay_AD_Btn.gameObject.SetActive(SingletonClass<GameManager>.Instance.GetLockWeaps().Count > 0);
    }

    /// <summary>
    /// Closes the reward popup and checks the ad button again, since the grant may have unlocked
    /// the last locked weapon.
    /// </summary>
    void OnClickImage_BG_Btn()
    {
        Center_Obj.gameObject.SetActive(false);

        Pay_AD_Btn.gameObject.SetActive(SingletonClass<GameManager>.Instance.GetLockWeaps().Count > 0);
    }

    void OnClickPayBtn()
    {
        // When no video is ready, a tip is shown and isShowAD stays unchanged.
        if (SingletonClass<ADManager>.Instance.isReadyVideoAd())
        {
            isShowAD = true;
            SingletonClass<ADManager>.Instance.showVideoAD();
        }
        else
        {
            Singleton<UIManager>.Instance.ShowTips("Video is loading , please try again later");
        }
    }

    void DelayShow()
    {
        // Checks the new-user state again because it can change during the 0.2 second delay.
        if (SingletonClass<GameManager>.Instance.IsNewUser18())
        {
            ScrollRect scroll = gridG.transform.parent.GetComponent<ScrollRect>();
            if (scroll != null)
                scroll.enabled = false;
            // Points the guide at card 0, so it needs at least one card in arItems.
            Singleton<UIManager>.Instance.OpenUI("Guide_UI", "Prefabs/UI/", new object[]{ arItems[0].lockBg.GetComponent<Image>(),GuideType.Choose_3, ArrowType.Right }, null);
        }
    }

    void RefreshWeaps()
    {
        // SetParent makes the object the last child. Moving the ad button out of the grid and then
        // back after the new cards keeps it after every weapon card in layout order.
        Pay_AD_Btn.transform.SetParent(gridG.transform.parent);

        weaps = SingletonClass<GameManager>.Instance.GetUnLockWeaps();
        int weapCount = weaps.Count;
        int itemCount = arItems.Count;
        for (int i = 0; i < weapCount; i++)
        {
            // Cards are only created for positions the pool does not yet cover. The payload i is
            // fixed when the card is made, and it matches the same weaps index on later refreshes.
            if (i >= itemCount)
            {
                ArmoryItem newItem = Instantiate(Choose_Btn_Option_WP);
                newItem.transform.SetParent(gridG.transform);
                // Zeroes local z and resets the scale after reparenting into the grid.
                newItem.transform.localPosition = new Vector3(newItem.transform.localPosition.x, newItem.transform.localPosition.y, 0);
                newItem.transform.localScale = Vector3.one;
                newItem.gameObject.SetActive(true);
                SetBtnFunc(newItem.btn, OnClickWeap, i);
                arItems.Add(newItem);
            }

            // A weapon already in a slot keeps the equipped look.
            bool equipped = cwitems.Any(it => it.wl == weaps[i]);
            arItems[i].unLockBg.gameObject.SetActive(!equipped);
            arItems[i].lockBg.gameObject.SetActive(equipped);
            WeapInfo wi = CSVDataInfo.GetWeapInfo(weaps[i].id);
            arItems[i].icon.sprite = SingletonClass<GameManager>.Instance.LoadTex("Tex/UI/", wi.icon);
            arItems[i].lvlText.text = weaps[i].lvl.ToString();
            arItems[i].nameText.text = SingletonClass<GameManager>.Instance.GetText(wi.nameIndex);

            // The fill is owned fragments divided by the fragments needed for the next level, or
            // by the max level's requirement when there is no next level. For example, 30 owned
            // and 60 needed gives 0.5; at max level, 100 owned against 50 gives 2, which
            // fillAmount clamps to 1.
            WeapLevel nextLvData = CSVDataInfo.GetWPInfo(weaps[i].id, weaps[i].lvl + 1);
            WeapLevel maxLvData = CSVDataInfo.GetMaxWPInfo(weaps[i].id);
            float totalFragment = nextLvData != null ? nextLvData.fragment : maxLvData.fragment;
            WeapData wd = SingletonClass<PlayerData>.Instance.GetWeapData((DataType)weaps[i].id);
            arItems[i].fillImage.fillAmount = wd.fragmentCount / totalFragment;

            // Clears the highlight and any PromptAR animation left from an earlier refresh.
            arItems[i].lightObj.SetActive(false);

            arItems[i].PromptAR.gameObject.SetActive(false);
        }
        Pay_AD_Btn.transform.SetParent(gridG.transform);

        CheckState(); 
    }

    /// <summary>
    /// Clicking a filled slot sends its weapon back through ToClickWeap, which empties that slot;
    /// clicking an empty slot does nothing.
    /// </summary>
    void OnClickSelectUpWeap(object obj)
    {
        int index = (int)obj;
        if(cwitems[index].wl != null)
        {
            ToClickWeap(weaps.IndexOf(cwitems[index].wl));
        }
    }

    void OnClickWeap(object obj)
    {
        int index = (int)obj;
        ToClickWeap(index);
        /// 新手引导
        if (SingletonClass<GameManager>.Instance.IsNewUser18())
        {
            // During the new-user guide, picking card 0 moves the guide to card 1, and picking
            // card 1 moves it to the play button.
            if (index == 0)
            {
                Singleton<UIManager>.Instance.OpenUI("Guide_UI", "Prefabs/UI/", new object[] { arItems[1].lockBg.GetComponent<Image>(), GuideType.Choose_4, ArrowType.Right}, null);
            }
            else if (index == 1)
            {
                Singleton<UIManager>.Instance.OpenUI("Guide_UI", "Prefabs/UI/", new object[] { PLAY_Button.targetGraphic, GuideType.Choose_5, ArrowType.Right }, null);
            }
        }
    }

    /// <summary>
    /// Toggles the weapon. For example, with slots [A, empty], clicking B gives [A, B]. Clicking A
    /// then gives [empty, B], and the next card clicked fills slot 0. With both slots full,
    /// clicking a third weapon finds no empty slot and only CheckState runs.
    /// </summary>
    void ToClickWeap(int index)
    {
        WeapLevel wl = weaps[index];

        ChooseWeapItem slot = cwitems.FirstOrDefault(it => it.wl == wl);
        if (slot != null)
        {
            slot.wl = null;
            slot.Choose_Btn_Main_OFF.gameObject.SetActive(true);
            slot.Choose_Btn_Main_ON.gameObject.SetActive(false);
            arItems[index].unLockBg.gameObject.SetActive(true);
            arItems[index].lockBg.gameObject.SetActive(false);
        }
        else
        {
            WeapInfo wi = CSVDataInfo.GetWeapInfo(wl.id);
            // Fills only the first empty slot, then breaks out of the loop.
            for (int i = 0; i < cwitems.Length; i++)
            {
                if (cwitems[i].wl == null)
                {
                    cwitems[i].wl = wl;
                    cwitems[i].Choose_Btn_Main_ON.gameObject.SetActive(true);
                    cwitems[i].Choose_Btn_Main_OFF.gameObject.SetActive(false);

                    cwitems[i].Choose_Btn_Main_ON_IMG.sprite = SingletonClass<GameManager>.Instance.LoadTex("Tex/UI/", wi.icon);
                    cwitems[i].Choose_Btn_Main_ON_WPName.text = SingletonClass<GameManager>.Instance.GetText(wi.nameIndex);
                    cwitems[i].Choose_Btn_Main_ON_WPLvNum.text = wl.lvl.ToString();
                    // 背景区分
                    arItems[index].unLockBg.gameObject.SetActive(false);
                    arItems[index].lockBg.gameObject.SetActive(true);

                    WeapLevel nextLvData = CSVDataInfo.GetWPInfo(wl.id, wl.lvl + 1);
                    WeapLevel maxLvData = CSVDataInfo.GetMaxWPInfo(wl.id);
                    // Uses the same fragment ratio as the card fill in RefreshWeaps.
                    float totalFragment = nextLvData != null ?  nextLvData.fragment : maxLvData.fragment;
                    WeapData wd = SingletonClass<PlayerData>.Instance.GetWeapData((DataType)wl.id);

                    cwitems[i].Choose_Btn_Main_ON_Progress_ON.Process = wd.fragmentCount / totalFragment;
                    // The full-progress marker is hidden whatever the ratio is.
                    cwitems[i].Choose_Btn_Main_ON_Progress_Full.gameObject.SetActive(false);
                    
                    break;
                }
            }
        }

        CheckState();
    }

    /// <summary>
    /// Updates only slot 1 here; slot 0's visuals are set by OnOpen and ToClickWeap. With slot 0
    /// empty, an empty slot 1 is fully hidden and a filled slot 1 keeps its current look. With slot
    /// 0 filled, slot 1 shows ON when it holds a weapon and OFF when it does not.
    /// </summary>
    void CheckState()
    {
        for (int i = 0; i < cwitems.Length; i++)
        {
            if (i == 0)
                continue;

            if (cwitems[0].wl == null)
            {
                if (cwitems[i].wl == null)
                {
                    cwitems[i].Choose_Btn_Main_ON.gameObject.SetActive(false);
                    cwitems[i].Choose_Btn_Main_OFF.gameObject.SetActive(false);
                }
            }
            else
            {
                if (cwitems[i].wl == null)
                {
                    cwitems[i].Choose_Btn_Main_ON.gameObject.SetActive(false);
                    cwitems[i].Choose_Btn_Main_OFF.gameObject.SetActive(true);
                }
                else
                {
                    cwitems[i].Choose_Btn_Main_ON.gameObject.SetActive(true);
                    cwitems[i].Choose_Btn_Main_OFF.gameObject.SetActive(false);
                }
            }
        }

        // The play button shows as enabled only when both slots are filled.
        if (cwitems.Any(it => it.wl == null))
        {
            Choose_Next_Btn_ON.gameObject.SetActive(false);
            Choose_Next_Btn_OFF.gameObject.SetActive(true);
            Choose_Next_Text.gameObject.SetActive(true);
        }
        else
        {
            Choose_Next_Btn_ON.gameObject.SetActive(true);
            Choose_Next_Btn_OFF.gameObject.SetActive(false);
            Choose_Next_Text.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Each event registered here has a matching UnRegisterEvent call in OnUnRegister with the same
    /// handler.
    /// </summary>
    public override void OnRegister()
    {
        base.OnRegister();
        RegisterEvent(DataType.Gold.ToString(), OnRefreshGold);
        RegisterEvent(DataType.GoldBest.ToString(), OnRefreshGoldBest);
        RegisterEvent("OnPaySuccess", OnPaySuccess);
        RegisterEvent("OnRestoreSuccess", OnRestoreSuccess);
        RegisterEvent("RefreshWeapDataInfo", OnRefreshWeapDataInfo);

        RegisterEvent("OnViewVideoSuccess", OnViewVideoSuccess);
    }

    public override void OnUnRegister()
    {
        base.OnUnRegister();
        UnRegisterEvent(DataType.Gold.ToString(), OnRefreshGold);
        UnRegisterEvent(DataType.GoldBest.ToString(), OnRefreshGoldBest);
        UnRegisterEvent("OnPaySuccess", OnPaySuccess);
        UnRegisterEvent("OnRestoreSuccess", OnRestoreSuccess);
        UnRegisterEvent("RefreshWeapDataInfo", OnRefreshWeapDataInfo);
        UnRegisterEvent("OnViewVideoSuccess", OnViewVideoSuccess);
    }

    void OnViewVideoSuccess(GameEvent e)
    {
        if (!isShowAD)
            return;

        isShowAD = false;

        // 获得随机武器
        List<WeapLevel> lockWeaps = SingletonClass<GameManager>.Instance.GetLockWeaps();
        int lockCount = lockWeaps.Count;
        // Random.Range with ints excludes the upper bound; with 3 locked weapons the index is 0, 1
        // or 2.
        if (lockCount > 0)
        {
            int randomIndex = Random.Range(0, lockCount);
            WeapLevel wl = lockWeaps[randomIndex];
            WeapData wd = SingletonClass<PlayerData>.Instance.GetWeapData((DataType)wl.id);
            // Saves the chosen weapon at level 1. RefreshWeaps then rebuilds the grid from
            // GetUnLockWeaps and shows the reward icon in Center_Obj.
            wd.lvl = 1;
            SingletonClass<PlayerData>.Instance.SetWeapData(wd);

            WeapInfo wi = CSVDataInfo.GetWeapInfo(wl.id);
            weapIconImage.sprite = SingletonClass<GameManager>.Instance.LoadTex("Tex/UI/", wi.icon);
            Center_Obj.gameObject.SetActive(true);

            Umeng.Analytics.Event("ViewVideo_GetNewWeap");

            RefreshWeaps();
        }
    }

    /// <summary>
    /// Rebuilds the grid when weapon data changes, keeping the current slot contents.
    /// </summary>
    void OnRefreshWeapDataInfo(GameEvent e)
    {
        RefreshWeaps();
    }

    void OnRestoreSuccess(GameEvent e)
    {
    }

    void OnRefreshGold(GameEvent e)
    {
        silverText.text = SingletonClass<PlayerData>.Instance.GetData(DataType.Gold, 0).ToString();
    }

    /// <summary>
    /// Refresh best gold.
    /// </summary>
    void OnRefreshGoldBest(GameEvent e)
    {
        GoldNum.text = SingletonClass<PlayerData>.Instance.GetData(DataType.GoldBest, 0).ToString();
    }

    /// <summary>
    /// Closes the menu first, then runs the close action.
    /// </summary>
    void OnClickBack()
    {
        ToCloseMenu();
        PlayOnCloseAction();
    }

    void OnClickPlayBtn()
    {
        List<DataType> select = new List<DataType>();
        for (int i = 0; i < cwitems.Length; i++)
        {
            // Any empty slot starts the prompt and returns before anything is saved.
            if (cwitems[i].wl == null)
            {
                StartCoroutine(PromptAR());
                return;
            }
            select.Add((DataType)cwitems[i].wl.id);
        }
        // Saves the pair that OnOpen restores the next time this screen opens.
        SingletonClass<PlayerData>.Instance.SetData(DataType.SelectWeap1, cwitems[0].wl.id);
        SingletonClass<PlayerData>.Instance.SetData(DataType.SelectWeap2, cwitems[1].wl.id);
        SingletonClass<GameManager>.Instance.AddStartWeap(select);

        // The first press opens the tutorial instead of loading the scene; every later press loads
        // SceneAgent.
        if (SingletonClass<PlayerData>.Instance.GetData(DataType.FirstClickStartBtn, 0) == 0)
        {
            SingletonClass<PlayerData>.Instance.SetData(DataType.FirstClickStartBtn, 1);
            Singleton<UIManager>.Instance.OpenUI("Tutorial_UI", "Prefabs/UI/", null, null);
        }
        else
        {
            SceneManager.LoadSceneAsync("SceneAgent");
        }
    }

    /// <summary>
    /// 提示装备AR
    /// </summary>
    IEnumerator PromptAR()
    {
        if (isPromptAR)
            yield break;

        isPromptAR = true;
        Singleton<UIManager>.Instance.ShowTips(SingletonClass<GameManager>.Instance.GetText(73));
        // Highlights only cards whose unequipped background is active, and hides the prompt on
        // equipped cards.
        for (int i = 0; i < arItems.Count; i++)
        {
            if (arItems[i].unLockBg.gameObject.activeSelf)
            {
                arItems[i].PromptAR.gameObject.SetActive(true);
                arItems[i].PromptAR.Play("ChooseWeapon");
            }
            else
            {
                arItems[i].PromptAR.gameObject.SetActive(false);
            }
        }

        yield return new WaitForSeconds(1.5f);

        // Clearing the flag after the wait lets a later play press show the prompt again.
        isPromptAR = false;
    }

    void OnClickAddGoldBtn()
    {
        Singleton<UIManager>.Instance.OpenUI("Pay_UI", "Prefabs/UI/", null, null);
    }

    void OnClickAddSilverBtn()
    {
        Singleton<UIManager>.Instance.OpenUI("Silver_UI", "Prefabs/UI/", null, null);
    }

    #region 按钮广告
    void OnClickAD_Button()
    {
        ToCloseMenu();
        PlayOnCloseAction();
    }

    void OnPaySuccess(GameEvent e)
    {
    }
    #endregion

    void OnClickPrepare_1stCharge_Btn()
    {
            Singleton<UIManager>.Instance.OpenUI("1stCharge_UI", "Prefabs/UI/", null, null);
    }

    void OnClickChoose_Btn_GetParts()
    {
        Singleton<UIManager>.Instance.OpenUI("Lottery_UI", "Prefabs/UI/", null, null);
    }
}
