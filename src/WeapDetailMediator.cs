/*
 * Drives the weapon detail screen: it shows a weapon's model, stats and level, and handles
 * unlocking, upgrading and trading fragments for silver. OnOpen reads the weapon id from Tag,
 * shows the cached model and loads the config table, then ShowWeap reads the saved weapon record.
 * ShowWeap picks one of three panels: Unlock for level 0, Max for the table's last level, NotMax
 * otherwise. The click handlers change the saved record and currency, then redraw the screen,
 * either directly or through the "UpgradeWeap" event that this mediator sends and also listens
 * for. The UI labels the DataType.GoldBest currency as gold or diamonds and DataType.Gold as
 * silver.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class WeapDetailMediator : UIMediator
{
    /// <summary>
    /// 模型
    /// </summary>
    Transform modelParent;
    /// <summary>
    /// 描述
    /// </summary>
    Text weapDescText;
    /// <summary>
    /// 武器名称
    /// </summary>
    Text WPDetail_Title;
    /// <summary>
    /// 武器等级
    /// </summary>
    Text WPDetail_Lv_Num;
    /// <summary>
    /// 武器伤害数值
    /// </summary>
    Text processDamageText;
    /// <summary>
    /// 武器伤害比例
    /// </summary>
    UIImageProcess processDamageImage;
    /// <summary>
    /// 武器频率数值
    /// </summary>
    Text processFireRateText;
    /// <summary>
    /// 武器频率比例
    /// </summary>
    UIImageProcess processFireRateImage;
    /// <summary>
    /// 弹夹数值
    /// </summary>
    Text processMagezineText;
    /// <summary>
    /// 弹夹比例
    /// </summary>
    UIImageProcess processMagezineImage;
    /// <summary>
    /// 换弹时间数值
    /// </summary>
    Text processReloadText;
    /// <summary>
    /// 换弹时间比例
    /// </summary>
    UIImageProcess processReloadImage;
    /// <summary>
    /// 当前碎片数量
    /// </summary>
    Text WPDetail_Progress_UL_Num;
    /// <summary>
    /// 当前碎片比例
    /// </summary>
    UIImageProcess WPDetail_Progress_UL_ON;
    /// <summary>
    /// 解锁
    /// </summary>
    Button WPDetail_Btn_UL;
    /// <summary>
    /// 解锁按钮已解锁
    /// </summary>
    Transform WPDetail_Btn_UL_BG_ON;
    /// <summary>
    /// 解锁按钮未解锁
    /// </summary>
    Transform WPDetail_Btn_UL_BG_OFF;
    /// <summary>
    /// 进入抽奖
    /// </summary>
    Button WPDetail_Btn_UL_GetParts;
    /// <summary>
    /// 显示碎片数量
    /// </summary>
    Text WPDetail_Progress_UP_Num;
    /// <summary>
    /// 碎片显示
    /// </summary>
    UIImageProcess WPDetail_Progress_UP_ON;
    /// <summary>
    /// 升级按钮已亮起（碎片足够，金币足够）
    /// </summary>
    Transform WPDetail_Btn_UP_BG_ON;
    /// <summary>
    /// 升级按钮未亮起（碎片不足或者金币不足）
    /// </summary>
    Transform WPDetail_Btn_UP_IMG_OFF;
    /// <summary>
    /// 抽碎片
    /// </summary>
    Button WPDetail_Btn_UP_GetParts;
    /// <summary>
    /// 升级所需银币
    /// </summary>
    Text WPDetail_Btn_UP_Num;
    /// <summary>
    /// 碎片换银
    /// </summary>
    Text WPDetail_Progress_Trans_PartsNum;
    /// <summary>
    /// 兑换可得银币
    /// </summary>
    Text WPDetail_Progress_Trans_SilverNum;
    /// <summary>
    /// 按钮：可以兑换
    /// </summary>
    Button WPDetail_Btn_Trans;
    /// <summary>
    /// 按钮：已经亮起
    /// </summary>
    Transform WPDetail_Btn_Trans_IMG_ON;
    /// <summary>
    /// 按钮：没亮起
    /// </summary>
    Transform WPDetail_Btn_Trans_IMG_OFF;
    /// <summary>
    /// 添加金币按钮：加钻石
    /// </summary>
    Button AddGoldBtn;
    /// <summary>
    /// 添加金币按钮：加金币
    /// </summary>
    Button AddSilverBtn;
    /// <summary>
    /// 返回菜单
    /// </summary>
    Button BackBtn;
    /// <summary>
    /// 升级按钮
    /// </summary>
    Button UpgradeBtn;
    /// <summary>
    /// Gold Num 钻石
    /// </summary>
    Text goldText;
    /// <summary>
    /// Gold Num 金币
    /// </summary>
    Text silverText;
    /// <summary>
    /// 武器数据
    /// </summary>
    WeapInfo winfo;
    /// <summary>
    /// 当前武器配置
    /// </summary>
    WeapLevel curWL;
    /// <summary>
    /// 下一等级的武器配置
    /// </summary>
    WeapLevel nextWl;
    /// <summary>
    /// 本地数据
    /// </summary>
    WeapData curWLD;
    /// <summary>
    /// 武器ID
    /// </summary>
    int wpId;
    /// <summary>
    /// 武器配置表
    /// </summary>
    List<WeapLevel> wps;

    /// <summary>
    /// Panel roots for the three states; SetWeapDetailState keeps exactly one of them active.
    /// </summary>
    Transform WPDetail_Unlock;
    Transform WPDetail_NotMax;
    Transform WPDetail_Max;

    /// <summary>
    /// 模型列表
    /// </summary>
    Dictionary<int, GameObject> modelDic = new Dictionary<int, GameObject>();

    /// <summary>
    /// Looks up each widget by its child name and wires the button handlers. Progress bars 1 to 4
    /// map to damage, fire rate, magazine and reload.
    /// </summary>
    public override void BindElement()
    {
        base.BindElement();

        processDamageImage = FindComponet<UIImageProcess>("WPDetail_Progress_1_ON");
        processFireRateImage = FindComponet<UIImageProcess>("WPDetail_Progress_2_ON");
        processMagezineImage = FindComponet<UIImageProcess>("WPDetail_Progress_3_ON");
        processReloadImage = FindComponet<UIImageProcess>("WPDetail_Progress_4_ON");

        processDamageText = FindComponet<Text>("WPDetail_Progress_1_Num");
        processFireRateText = FindComponet<Text>("WPDetail_Progress_2_Num");
        processMagezineText = FindComponet<Text>("WPDetail_Progress_3_Num");
        processReloadText = FindComponet<Text>("WPDetail_Progress_4_Num");

        WPDetail_Progress_UP_Num = FindComponet<Text>("WPDetail_Progress_UP_Num");
        WPDetail_Progress_UP_ON = FindComponet<UIImageProcess>("WPDetail_Progress_UP_ON");
        WPDetail_Btn_UP_BG_ON = FindComponet<Transform>("WPDetail_Btn_UP_BG_ON");
        WPDetail_Btn_UP_IMG_OFF = FindComponet<Transform>("WPDetail_Btn_UP_IMG_OFF");
        UpgradeBtn = FindComponet<Button>("WPDetail_Btn_UP");
        SetBtnFunc(UpgradeBtn, OnClickUpgradeBtn);

        WPDetail_Btn_UL_GetParts = FindComponet<Button>("WPDetail_Btn_UL_GetParts");
        SetBtnFunc(WPDetail_Btn_UL_GetParts, OnClickWPDetail_Btn_UL_GetParts);
        WPDetail_Progress_UL_Num = FindComponet<Text>("WPDetail_Progress_UL_Num");
        WPDetail_Progress_UL_ON = FindComponet<UIImageProcess>("WPDetail_Progress_UL_ON");
        WPDetail_Btn_UL = FindComponet<Button>("WPDetail_Btn_UL");
        SetBtnFunc(WPDetail_Btn_UL, OnClickUnLockWeap);
        WPDetail_Btn_UL_BG_ON = FindComponet<Transform>("WPDetail_Btn_UL_BG_ON");
        WPDetail_Btn_UL_BG_OFF = FindComponet<Transform>("WPDetail_Btn_UL_BG_OFF");

        WPDetail_Btn_UP_GetParts = FindComponet<Button>("WPDetail_Btn_UP_GetParts");
        SetBtnFunc(WPDetail_Btn_UP_GetParts, OnClickWPDetail_Btn_UP_GetParts);
        WPDetail_Btn_UP_Num = FindComponet<Text>("WPDetail_Btn_UP_Num");

        WPDetail_Progress_Trans_PartsNum = FindComponet<Text>("WPDetail_Progress_Trans_PartsNum");
        WPDetail_Progress_Trans_SilverNum = FindComponet<Text>("WPDetail_Progress_Trans_SilverNum");
        WPDetail_Btn_Trans = FindComponet<Button>("WPDetail_Btn_Trans");
        WPDetail_Btn_Trans_IMG_ON = FindComponet<Transform>("WPDetail_Btn_Trans_IMG_ON");
        WPDetail_Btn_Trans_IMG_OFF = FindComponet<Transform>("WPDetail_Btn_Trans_IMG_OFF");
        SetBtnFunc(WPDetail_Btn_Trans, OnClickFragmeToSilver);
        goldText = FindComponet<Text>("WPDetail_Gold_Num");
        silverText = FindComponet<Text>("WPDetail_Silver_Num");
        AddGoldBtn = FindComponet<Button>("WPDetail_Gold_Frame");
        AddSilverBtn = FindComponet<Button>("WPDetail_Silver_Frame");
        BackBtn = FindComponet<Button>("WPDetail_Btn_Back");
        // The gold frame opens the diamond shop (GoldBest) and the silver frame opens the silver
        // shop (Gold).
        SetBtnFunc(AddGoldBtn, OnClickAddGoldBestBtn);
        SetBtnFunc(AddSilverBtn, OnClickAddGoldBtn);
        SetBtnFunc(BackBtn, OnClickBackBtn);

        weapDescText = FindComponet<Text>("WPDetail_Dcp");
        WPDetail_Title = FindComponet<Text>("WPDetail_Title");

        WPDetail_Lv_Num = FindComponet<Text>("WPDetail_Lv_Num");
        WPDetail_Unlock = FindComponet<Transform>("WPDetail_Unlock");
        WPDetail_NotMax = FindComponet<Transform>("WPDetail_NotMax");
        WPDetail_Max = FindComponet<Transform>("WPDetail_Max");

        modelParent = FindComponet<Transform>("WeapModeParent");
    }

    public override void OnOpen()
    {
        base.OnOpen();
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -1);
        // Tag must be an object array whose first element is a boxed int weapon id; any other
        // shape throws here.
        wpId = (int)((object[])Tag)[0];

        // Resets the model parent's rotation, so each opening starts from the default angle.
        modelParent.transform.localEulerAngles = Vector3.zero;

        // Models are cached per weapon id. An entry is reloaded when it is missing or its
        // GameObject has been destroyed, because Unity's == null check is true for destroyed
        // objects.
        if (!modelDic.ContainsKey(wpId) || modelDic[wpId] == null)
        {
            modelDic[wpId] = SingletonClass<GameManager>.Instance.LoadObj("Prefabs/Mode/", CSVDataInfo.GetWeapInfo(wpId).iconModel);
            modelDic[wpId].transform.SetParent(modelParent);
            modelDic[wpId].transform.localPosition = Vector3.zero;
            modelDic[wpId].transform.localScale = Vector3.one;
        }
        // Of all cached models, only the one for the current weapon stays active.
        foreach (var v in modelDic)
        {
            v.Value.SetActive(v.Key == wpId);
        }

        winfo = CSVDataInfo.GetWeapInfo(wpId);
        // Every stat bar below is compared with the last entry of this table, so the list must
        // hold at least one level.
        wps = CSVDataInfo.GetWPInfos(wpId);

        ShowWeap();
        WPDetail_Title.text = SingletonClass<GameManager>.Instance.GetText(winfo.nameIndex);
        weapDescText.text = SingletonClass<GameManager>.Instance.GetText(winfo.descIndex);
        goldText.text = SingletonClass<PlayerData>.Instance.GetData(DataType.GoldBest, 0).ToString();
        silverText.text = SingletonClass<PlayerData>.Instance.GetData(DataType.Gold, 0).ToString();

        // Cleared before the delayed check so that an upgrade click in the next 0.1 seconds does
        // not run the guide-closing step.
        isGuidWeap = false;
        Invoke("CheckGuide", 0.1f);
    }

    bool isGuidWeap = false;

    /// <summary>
    /// Runs 0.1 seconds after OnOpen through MonoBehaviour.Invoke. When the weapon guide is active,
    /// it opens Guide_UI and passes it the upgrade button's image.
    /// </summary>
    void CheckGuide()
    {
        isGuidWeap = SingletonClass<GameManager>.Instance.IsGuidWeap();
        if (isGuidWeap)
        {
            Singleton<UIManager>.Instance.OpenUI("Guide_UI", "Prefabs/UI/", new object[] { UpgradeBtn.image, 3, 0 }, null);
        }
    }

    /// <summary>
    /// 显示武器信息
    /// </summary>
    void ShowWeap()
    {
        int maxLvl = wps.Count;
        // The weapon id is cast to DataType to key the player's saved record for this weapon.
        curWLD = SingletonClass<PlayerData>.Instance.GetWeapData((DataType)wpId);
        // Both are reset so the click handlers find curWL null while the weapon is locked and
        // nextWl null at max level.
        curWL = null;
        nextWl = null;

        // Level 0 means the weapon is still locked. Each stat shows "-" against the max-level
        // value, each bar is empty, and only unlock progress is filled.
        if (curWLD.lvl == 0)
        {
            WPDetail_Lv_Num.text = "-";
            processDamageText.text = string.Format("{0} / {1}", "-", wps[maxLvl - 1].atk);
            processDamageImage.Process = 0;
            processFireRateText.text = string.Format("{0} / {1}", "-",
                GetChangeV(wps[maxLvl - 1].fireOfInteral));
            processFireRateImage.Process = 0;
            processMagezineText.text = string.Format("{0} / {1}", "-", wps[maxLvl - 1].showBullet);
            processMagezineImage.Process = 0;
            processReloadText.text = string.Format("{0} / {1}", "-",
                GetChangeV(wps[maxLvl - 1].changeBulletTime));
            processReloadImage.Process = 0;
            WPDetail_Progress_UL_ON.Process = curWLD.fragmentCount / winfo.unlockFragment;
            WPDetail_Progress_UL_Num.text = string.Format("{0} / {1}",
                curWLD.fragmentCount, winfo.unlockFragment);
            SetUnlock();
        }
        else
        {
            WPDetail_Lv_Num.text = curWLD.lvl.ToString();
            // Each stat is shown as current / max-level value, and its bar is their ratio. Fire
            // rate and reload go through GetChangeV first.
            curWL = CSVDataInfo.GetWPInfo(wpId, curWLD.lvl);

            processDamageText.text = string.Format("{0} / {1}", curWL.atk, wps[maxLvl - 1].atk);
            processDamageImage.Process = curWL.atk / wps[maxLvl - 1].atk;
            processFireRateText.text = string.Format("{0} / {1}",
                GetChangeV(curWL.fireOfInteral), GetChangeV(wps[maxLvl - 1].fireOfInteral));
            processFireRateImage.Process = GetChangeV(curWL.fireOfInteral) /
                (float)GetChangeV(wps[maxLvl - 1].fireOfInteral);
            processMagezineText.text = string.Format("{0} / {1}",
                curWL.showBullet, wps[maxLvl - 1].showBullet);
            processMagezineImage.Process = curWL.showBullet / (float)wps[maxLvl - 1].showBullet;
            processReloadText.text = string.Format("{0} / {1}",
                GetChangeV(curWL.changeBulletTime), GetChangeV(wps[maxLvl - 1].changeBulletTime));
            processReloadImage.Process = GetChangeV(curWL.changeBulletTime) /
                (float)GetChangeV(wps[maxLvl - 1].changeBulletTime);

            // Max level is reached when the current level's record is the table's last entry. Only
            // then is there no next level to fetch.
            if (curWL == wps[maxLvl - 1])
            {
                SetMax();
            }
            else
            {
                SetNotMax();
            }
        }
    }

    /// <summary>
    /// With enough fragments, the unlock button and its lit background are shown. Otherwise the
    /// unlit background and the get-parts (lottery) button are shown.
    /// </summary>
    void SetUnlock()
    {
        bool isEnough = curWLD.fragmentCount >= winfo.unlockFragment;

        WPDetail_Btn_UL.gameObject.SetActive(isEnough);
        WPDetail_Btn_UL_BG_ON.gameObject.SetActive(isEnough);
        WPDetail_Btn_UL_BG_OFF.gameObject.SetActive(!isEnough);
        WPDetail_Btn_UL_GetParts.gameObject.SetActive(!isEnough);

        SetWeapDetailState(WeapDetailType.Unlock);
    }

    /// <summary>
    /// Previews the trade of every held fragment for silver. The product is truncated by the int
    /// cast: for example, 7 fragments at a rate of 12.5 gives 87.5, shown as 87.
    /// </summary>
    void SetMax()
    {
        WPDetail_Progress_Trans_PartsNum.text = curWLD.fragmentCount.ToString();
        WPDetail_Progress_Trans_SilverNum.text = ((int)(curWLD.fragmentCount *
            CSVDataInfo.GetGloData().fragmentTrunSilverP)).ToString();

        // The trade button image is lit whenever at least one fragment is held.
        bool isEnough = curWLD.fragmentCount > 0;
        WPDetail_Btn_Trans_IMG_ON.gameObject.SetActive(isEnough);
        WPDetail_Btn_Trans_IMG_OFF.gameObject.SetActive(!isEnough);

        SetWeapDetailState(WeapDetailType.Max);
    }

    /// <summary>
    /// Reads the record for level lvl + 1. Example: 30 fragments against a cost of 40 gives a bar
    /// at 0.75 and text "30 / 40"; the upgrade button is hidden and the get-parts button is shown.
    /// </summary>
    void SetNotMax()
    {
        nextWl = CSVDataInfo.GetWPInfo(wpId, curWLD.lvl + 1);

        WPDetail_Progress_UP_ON.Process = curWLD.fragmentCount / (float)nextWl.fragment;
        WPDetail_Progress_UP_Num.text = string.Format("{0} / {1}", curWLD.fragmentCount, nextWl.fragment);
        bool fragEnough = curWLD.fragmentCount >= nextWl.fragment;
        bool silverEnough = SingletonClass<PlayerData>.Instance.GetData(DataType.Gold, 0) >= nextWl.silver;
        bool bgOnEnough = fragEnough && silverEnough;
        // The upgrade button appears once fragments are enough, but it is lit only when silver is
        // also enough. With too little silver, a click still reaches OnClickUpgradeBtn and ends
        // with a tip.
        UpgradeBtn.gameObject.SetActive(fragEnough);
        WPDetail_Btn_UP_BG_ON.gameObject.SetActive(bgOnEnough);
        WPDetail_Btn_UP_IMG_OFF.gameObject.SetActive(!bgOnEnough);
        WPDetail_Btn_UP_GetParts.gameObject.SetActive(!fragEnough);
        WPDetail_Btn_UP_Num.text = nextWl.silver.ToString();
        SetWeapDetailState(WeapDetailType.NotMax);
    }

    /// <summary>
    /// Divides 60 by the value and rounds up. For example, 0.25 gives 240 and 2.5 gives 24. Fire
    /// rate and reload are shown and compared in this converted form.
    /// </summary>
    int GetChangeV(float v)
    {
        return Mathf.CeilToInt(60 / v);
    }

    void SetWeapDetailState(WeapDetailType type)
    {
        WPDetail_Unlock.gameObject.SetActive(type == WeapDetailType.Unlock);
        WPDetail_NotMax.gameObject.SetActive(type == WeapDetailType.NotMax);
        WPDetail_Max.gameObject.SetActive(type == WeapDetailType.Max);
    }

    /// <summary>
    /// Each listener registered here has a matching removal in OnUnRegister. "UpgradeWeap" is also
    /// sent by OnClickUpgradeBtn, so a successful upgrade redraws through OnUpgradeWeap.
    /// </summary>
    public override void OnRegister()
    {
        base.OnRegister();
        RegisterEvent("OnRefreshLanguage", OnRefreshLanguage);
        RegisterEvent(DataType.Gold.ToString(), OnRefreshGold);
        RegisterEvent(DataType.GoldBest.ToString(), OnRefreshGoldBest);
        RegisterEvent("UpgradeWeap", OnUpgradeWeap);
    }

    public override void OnUnRegister()
    {
        base.OnUnRegister();
        UnRegisterEvent("OnRefreshLanguage", OnRefreshLanguage);
        UnRegisterEvent(DataType.Gold.ToString(), OnRefreshGold);
        // The event names come from the DataType enum names, so they must stay the same as in
        // OnRegister for removal to match.
        UnRegisterEvent(DataType.GoldBest.ToString(),OnRefreshGoldBest);
        UnRegisterEvent("UpgradeWeap", OnUpgradeWeap);
    }

    /// <summary>
    /// Re-reads the saved record and rebuilds every stat and panel.
    /// </summary>
    void OnUpgradeWeap(GameEvent e)
    {
        ShowWeap();
    }

    void OnRefreshGoldBest(GameEvent e)
    {
        goldText.text = SingletonClass<PlayerData>.Instance.GetData(DataType.GoldBest, 0).ToString();
    }

    void OnRefreshGold(GameEvent e)
    {
        silverText.text = SingletonClass<PlayerData>.Instance.GetData(DataType.Gold, 0).ToString();
    }

    /// <summary>
    /// Re-applies the localized name and description for the weapon set in OnOpen.
    /// </summary>
    void OnRefreshLanguage(GameEvent e)
    {
        WPDetail_Title.text = SingletonClass<GameManager>.Instance.GetText(winfo.nameIndex);
        weapDescText.text = SingletonClass<GameManager>.Instance.GetText(winfo.descIndex);
    }
    /// <summary>
    /// 添加金币：钻石
    /// </summary>
    void OnClickAddGoldBestBtn()
    {
        // Each navigation handler closes this menu first, then opens the target UI with OpenAgain
        // as its callback.
        ToCloseMenu();
        Singleton<UIManager>.Instance.OpenUI("Pay_UI", "Prefabs/UI/", null, OpenAgain);
    }
    /// <summary>
    /// 添加金币：金币
    /// </summary>
    void OnClickAddGoldBtn()
    {
        ToCloseMenu();
        Singleton<UIManager>.Instance.OpenUI("Silver_UI", "Prefabs/UI/", null, OpenAgain);
    }
    /// <summary>
    /// 回退ui
    /// </summary>
    void OnClickBackBtn()
    {
        ToCloseMenu();
        PlayOnCloseAction();
    }
    /// <summary>
    /// 获取碎片
    /// </summary>
    void OnClickWPDetail_Btn_UL_GetParts()
    {
        ToCloseMenu();
        Singleton<UIManager>.Instance.OpenUI("Lottery_UI", "Prefabs/UI/", null, OpenAgain);
    }

    /// <summary>
    /// 获取碎片
    /// </summary>
    void OnClickWPDetail_Btn_UP_GetParts()
    {
        ToCloseMenu();
        Singleton<UIManager>.Instance.OpenUI("Lottery_UI", "Prefabs/UI/", null, OpenAgain);
    }

    /// <summary>
    /// The guide step runs before any check, so the guide is closed and GuidWeap is saved as 2 even
    /// when the upgrade is refused below.
    /// </summary>
    void OnClickUpgradeBtn()
    {
        if (isGuidWeap)
        {
            SingletonClass<EventMgr>.Instance.SendEvent(new GameEvent() { eventName = "Guid_Close" });
            SingletonClass<PlayerData>.Instance.SetData(DataType.GuidWeap, 2);
        }

        // The checks run in order: locked, max level, fragments, silver. Only missing fragments
        // lead somewhere else, to the lottery; the other checks just show a tip.
        if (curWL == null)
        {
            Singleton<UIManager>.Instance.ShowTips("weap is locked ,please unlock !");
            return;
        }
        if (nextWl == null)
        {
            Singleton<UIManager>.Instance.ShowTips("weap is max lvl !");
            return;
        }
        if (curWLD.fragmentCount < nextWl.fragment)
        {
            ToCloseMenu();
            Singleton<UIManager>.Instance.OpenUI("Lottery_UI", "Prefabs/UI/", null, OpenAgain);
            return;
        }
        if (SingletonClass<PlayerData>.Instance.GetData(DataType.Gold, 0) < nextWl.silver)
        {
            Singleton<UIManager>.Instance.ShowTips("gold is not enough");
            return;
        }
        // Example: 50 fragments with a next-level cost of 40 leaves 10, and level 3 becomes 4. The
        // record is saved before the silver is deducted.
        ToCloseMenu();
        curWLD.fragmentCount -= nextWl.fragment;
        curWLD.lvl++;
        // The click fragment count is set equal to the remaining fragments after each spend.
        curWLD.clickFragmentCount = curWLD.fragmentCount;
        SingletonClass<PlayerData>.Instance.SetWeapData(curWLD);
        SingletonClass<PlayerData>.Instance.ChangeData(DataType.Gold, -nextWl.silver);
        // curWL still holds the old level here, because ShowWeap only reassigns it when the event
        // on the next line is handled. The popup therefore gets the old and new levels, and this
        // call must stay before SendEvent.
        Singleton<UIManager>.Instance.OpenUI("GETWP_UI", "Prefabs/UI/", new object[] { WeapPopUpMediator.PopUpType.lvlup,wpId,curWL.lvl,nextWl.lvl }, OpenAgain);
        SendEvent(new GameEvent() { eventName = "UpgradeWeap" });

        // Sends analytics events: one total count, and one tagged with the weapon id.
        Umeng.Analytics.Event("Weapon_Lvlup_Total");
        Umeng.Analytics.Event("Weapon_Lvlup", wpId.ToString());
    }
    /// <summary>
    /// Spends the unlock fragment cost and raises the level from 0 to 1. The stored count is
    /// truncated to int, so any fraction in the cost is ignored when subtracting. Unlike an
    /// upgrade, this does not send "UpgradeWeap".
    /// </summary>
    void OnClickUnLockWeap()
    {
        bool isEnough = curWLD.fragmentCount >= winfo.unlockFragment;
        if (!isEnough)
        {
            Singleton<UIManager>.Instance.ShowTips("fragment is not enough !");
            return;
        }

        curWLD.fragmentCount -= (int)winfo.unlockFragment;
        curWLD.lvl++;
        curWLD.clickFragmentCount = curWLD.fragmentCount;
        SingletonClass<PlayerData>.Instance.SetWeapData(curWLD);
        ToCloseMenu();
        Singleton<UIManager>.Instance.OpenUI("GETWP_UI", "Prefabs/UI/", new object[] { WeapPopUpMediator.PopUpType.unlock,wpId }, OpenAgain);

        Umeng.Analytics.Event("Weapon_Unlock_Total");
        Umeng.Analytics.Event("Weapon_Unlock", wpId.ToString());
    }

    /// <summary>
    /// 碎片兑换银币
    /// </summary>
    void OnClickFragmeToSilver()
    {
        // Zero or negative fragment counts are refused with a tip.
        if (curWLD.fragmentCount <= 0)
        {
            Singleton<UIManager>.Instance.ShowTips("fragment is not enough !");
            return;
        }
        // Uses the same truncated rate product as the SetMax preview, so the silver credited
        // matches the number shown.
        int silver = (int)(curWLD.fragmentCount *
            CSVDataInfo.GetGloData().fragmentTrunSilverP);
        SingletonClass<PlayerData>.Instance.ChangeData(DataType.Gold, silver);
        // All fragments are spent at once: both counts are zeroed and saved, then SetMax redraws
        // the panel with the trade button unlit.
        curWLD.fragmentCount = 0;
        curWLD.clickFragmentCount = 0;
        SingletonClass<PlayerData>.Instance.SetWeapData(curWLD);
        SetMax();
    }

    void OnClickResolveWeap()
    {
        
    }

    /// <summary>
    /// The three panel states chosen by ShowWeap and applied by SetWeapDetailState.
    /// </summary>
    public enum WeapDetailType
    {
        Unlock,
        NotMax,
        Max
    }
}
