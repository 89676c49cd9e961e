/*
 * Shows a weapon popup with four stats (damage, fire rate, magazine, reload) as text and progress
 * bars, in one of three modes: level-up, unlock or resolve. BindElement looks up every widget by
 * name once. OnOpen reads the mode, the weapon id and, for level-up, the start and end levels from
 * the Tag object array, then fills the widgets from CSVDataInfo data. Each stat is shown against
 * the weapon's last level entry, which acts as the maximum. Each weapon's 3D model is loaded once
 * into modelDic and reused later, and only the current one is left active.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public class WeapPopUpMediator : UIMediator
{
    /// <summary>
    /// The numbers matter because OnOpen converts objs[0] through int to this enum.
    /// </summary>
    public enum PopUpType
    {
        lvlup = 0,
        unlock = 1,
        resolve = 2
    }

    private Transform modelParent;

    private Text WPDetail_Title;
    /// <summary>
    /// 进度条
    /// </summary>
    private Text processDamageText;
    private Text processDamageTextAdd;
    private UIImageProcess processDamageImage;
    private UIImageProcess processDamageImageUp;

    private Text processFireRateText;
    private Text processFireRateTextAdd;
    private UIImageProcess processFireRateImage;
    private UIImageProcess processFireRateImageUp;

    private Text processMagezineText;
    private Text processMagezineTextAdd;
    private UIImageProcess processMagezineImage;
    private UIImageProcess processMagezineImageUp;

    private Text processReloadText;
    private Text processReloadTextAdd;
    private UIImageProcess processReloadImage;
    private UIImageProcess processReloadImageUp;

    private Transform GETWP_Lv_Text;
    private Text GETWP_Lv_Num_start;
    private Transform GETWP_Lv_Arrow;
    private Transform GETWP_Lv_NumUP;
    private Text GETWP_Lv_Num_end;

    private Text GETWP_Turn_Text_1;

    private PopUpType popUpType;

    private Button BackBtn;

    WeapInfo winfo;
    int wpId;

    int startLvl = 0;
    int endLvl = 0;

    /// <summary>
    /// All level entries of the current weapon; the last one is the maximum for every ratio.
    /// </summary>
    List<WeapLevel> wps;

    /// <summary>
    /// Keyed by weapon id. Models stay parented under modelParent between openings and are switched
    /// on and off instead of reloaded.
    /// </summary>
    private Dictionary<int, GameObject> modelDic = new Dictionary<int, GameObject>();

    public WeapPopUpMediator()
        : base()
    {

    }

    public override void BindElement()
    {
        base.BindElement();

        // Each stat has an ON bar, an UP bar, a value text and a plus text, bound in rows by the
        // numbers 1 to 4.
        processDamageImage = FindComponet<UIImageProcess>("GETWP_Progress_1_ON");
        processFireRateImage = FindComponet<UIImageProcess>("GETWP_Progress_2_ON");
        processMagezineImage = FindComponet<UIImageProcess>("GETWP_Progress_3_ON");
        processReloadImage = FindComponet<UIImageProcess>("GETWP_Progress_4_ON");

        processDamageImageUp = FindComponet<UIImageProcess>("GETWP_Progress_1_UP");
        processFireRateImageUp = FindComponet<UIImageProcess>("GETWP_Progress_2_UP");
        processMagezineImageUp = FindComponet<UIImageProcess>("GETWP_Progress_3_UP");
        processReloadImageUp = FindComponet<UIImageProcess>("GETWP_Progress_4_UP");

        processDamageText = FindComponet<Text>("GETWP_Progress_1_Num");
        processFireRateText = FindComponet<Text>("GETWP_Progress_2_Num");
        processMagezineText = FindComponet<Text>("GETWP_Progress_3_Num");
        processReloadText = FindComponet<Text>("GETWP_Progress_4_Num");

        processDamageTextAdd = FindComponet<Text>("GETWP_Progress_1_NumUP");
        processFireRateTextAdd = FindComponet<Text>("GETWP_Progress_2_NumUP");
        processMagezineTextAdd = FindComponet<Text>("GETWP_Progress_3_NumUP");
        processReloadTextAdd = FindComponet<Text>("GETWP_Progress_4_NumUP");

        BackBtn = FindComponet<Button>("GETWP_Btn_Back");

        SetBtnFunc(BackBtn, OnClickBackBtn, true);

        WPDetail_Title = FindComponet<Text>("GETWP_Title_LvUP");


        GETWP_Lv_Text = FindComponet<Transform>("GETWP_Lv_Text");
        GETWP_Lv_Num_start = FindComponet<Text>("GETWP_Lv_Num_start");
        GETWP_Lv_Arrow = FindComponet<Transform>("GETWP_Lv_Arrow");
        GETWP_Lv_NumUP = FindComponet<Transform>("GETWP_Lv_NumUP");
        GETWP_Lv_Num_end = FindComponet<Text>("GETWP_Lv_Num_end");
        GETWP_Turn_Text_1 = FindComponet<Text>("GETWP_Turn_Text_1");

        modelParent = FindComponet<Transform>("WeapModeParent");
    }

    public override void OnOpen()
    {
        base.OnOpen();
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -12f);

        // Tag must be an object array: [0] is the mode as int and [1] the weapon id as int. For
        // level-up, [2] is the start level and [3] the end level. A missing entry or a different
        // type throws here.
        object[] objs = this.Tag as object[];

        popUpType = (PopUpType)(int)objs[0];

        wpId = (int)objs[1];
        winfo = CSVDataInfo.GetWeapInfo(wpId);

        wps = CSVDataInfo.GetWPInfos(wpId);

        // The last entry is the cap for every bar; an empty list makes this index -1 and throws.
        WeapLevel wpMax = wps[wps.Count - 1];
        switch (popUpType)
        {
            case PopUpType.lvlup:
                GETWP_Turn_Text_1.gameObject.SetActive(false);
				GETWP_Lv_Text.gameObject.SetActive(true);
				GETWP_Lv_Arrow.gameObject.SetActive(true);
                // GetWPInfo below fetches the stat row for each of these two levels.
                startLvl = (int)objs[2];
                endLvl = (int)objs[3];

                //阶段增加
                GETWP_Lv_Num_start.text = startLvl.ToString();
                GETWP_Lv_Num_end.text = endLvl.ToString();

                WeapLevel wp = CSVDataInfo.GetWPInfo(wpId, startLvl);
                WeapLevel wpend = CSVDataInfo.GetWPInfo(wpId, endLvl);

                // Value text shows the end level's value over the cap, e.g. atk 30 at the end
                // level and 50 at the last level gives "30/50".
                processDamageText.text = string.Format("{0}/{1}", wpend.atk, wpMax.atk);
                // Fire rate and reload go through GetChangeV on both sides of the slash, so the
                // text shows converted whole numbers, not raw table values.
                processFireRateText.text = string.Format("{0}/{1}", GetChangeV(wpend.fireOfInteral), GetChangeV(wpMax.fireOfInteral));
                processMagezineText.text = string.Format("{0}/{1}", wpend.showBullet, wpMax.showBullet);
                processReloadText.text = string.Format("{0}/{1}", GetChangeV(wpend.changeBulletTime), GetChangeV(wpMax.changeBulletTime));

                // Plus text is end minus start, e.g. showBullet going from 12 to 15 gives "+3".
                processDamageTextAdd.text = string.Format("+{0}", wpend.atk - wp.atk);
                processFireRateTextAdd.text = string.Format("+{0}", GetChangeV(wpend.fireOfInteral) - GetChangeV(wp.fireOfInteral));
                processMagezineTextAdd.text = string.Format("+{0}", wpend.showBullet - wp.showBullet);
                processReloadTextAdd.text = string.Format("+{0}", GetChangeV(wpend.changeBulletTime) - GetChangeV(wp.changeBulletTime));

                // The ON bar shows the start level's share of the cap, while the UP bar gets both
                // the start and end shares to show the gain.
                processDamageImage.Process = wp.atk / wpMax.atk;
                processFireRateImage.Process = GetChangeV(wp.fireOfInteral) / GetChangeV(wpMax.fireOfInteral);
                processMagezineImage.Process = (float)wp.showBullet / (float)wpMax.showBullet;
                processReloadImage.Process = GetChangeV(wp.changeBulletTime) / GetChangeV(wpMax.changeBulletTime);

                processDamageImageUp.SetProcess(wp.atk / wpMax.atk, wpend.atk / wpMax.atk);
                processFireRateImageUp.SetProcess(GetChangeV(wp.fireOfInteral) / GetChangeV(wpMax.fireOfInteral), GetChangeV(wpend.fireOfInteral) / GetChangeV(wpMax.fireOfInteral));
                processMagezineImageUp.SetProcess((float)wp.showBullet / (float)wpMax.showBullet, (float)wpend.showBullet / (float)wpMax.showBullet);
                processReloadImageUp.SetProcess(GetChangeV(wp.changeBulletTime) / GetChangeV(wpMax.changeBulletTime), GetChangeV(wpend.changeBulletTime) / GetChangeV(wpMax.changeBulletTime));

                break;
            case PopUpType.unlock:
                GETWP_Turn_Text_1.gameObject.SetActive(false);
				GETWP_Lv_Text.gameObject.SetActive(false);
				GETWP_Lv_Arrow.gameObject.SetActive(false);
                // Unlock has no level change: the level label and arrow are hidden and the end
                // number reads 1.
                GETWP_Lv_Num_end.text = "1";

                WeapLevel unlockWp = CSVDataInfo.GetWPInfo(wpId, 1);

                processDamageText.text = string.Format("{0}/{1}", unlockWp.atk, wpMax.atk);
                processFireRateText.text = string.Format("{0}/{1}", GetChangeV(unlockWp.fireOfInteral), GetChangeV(wpMax.fireOfInteral));
                processMagezineText.text = string.Format("{0}/{1}", unlockWp.showBullet, wpMax.showBullet);
                processReloadText.text = string.Format("{0}/{1}", GetChangeV(unlockWp.changeBulletTime), GetChangeV(wpMax.changeBulletTime));

                // Cleared so no plus text from an earlier level-up opening of this popup remains.
                processDamageTextAdd.text = string.Empty;
                processFireRateTextAdd.text = string.Empty;
                processMagezineTextAdd.text = string.Empty;
                processReloadTextAdd.text = string.Empty;

                processDamageImage.Process = unlockWp.atk / wpMax.atk;
                processFireRateImage.Process = GetChangeV(unlockWp.fireOfInteral) / GetChangeV(wpMax.fireOfInteral);
                processMagezineImage.Process = (float)unlockWp.showBullet / (float)wpMax.showBullet;
                processReloadImage.Process = GetChangeV(unlockWp.changeBulletTime) / GetChangeV(wpMax.changeBulletTime);

                // Zeroed so gain bars from an earlier level-up opening do not stay visible.
                processDamageImageUp.Process = 0;
                processFireRateImageUp.Process = 0;
                processMagezineImageUp.Process = 0;
                processReloadImageUp.Process = 0;
                break;
            case PopUpType.resolve:
                GETWP_Turn_Text_1.gameObject.SetActive(true);
                // Text entry 76 has its %d replaced by the weapon's unlockFragment count.
                GETWP_Turn_Text_1.text = SingletonClass<GameManager>.Instance.GetText(76).Replace("%d", winfo.unlockFragment.ToString());
				GETWP_Lv_Text.gameObject.SetActive(false);
				GETWP_Lv_Arrow.gameObject.SetActive(false);
                GETWP_Lv_Num_end.text = "1";

                // Resolve fills the stats exactly as unlock does, from the level 1 entry; only the
                // extra turn text differs.
                WeapLevel resolveWp = CSVDataInfo.GetWPInfo(wpId, 1);

                processDamageText.text = string.Format("{0}/{1}", resolveWp.atk, wpMax.atk);
                processFireRateText.text = string.Format("{0}/{1}", GetChangeV(resolveWp.fireOfInteral), GetChangeV(wpMax.fireOfInteral));
                processMagezineText.text = string.Format("{0}/{1}", resolveWp.showBullet, wpMax.showBullet);
                processReloadText.text = string.Format("{0}/{1}", GetChangeV(resolveWp.changeBulletTime), GetChangeV(wpMax.changeBulletTime));


                processDamageTextAdd.text = string.Empty;
                processFireRateTextAdd.text = string.Empty;
                processMagezineTextAdd.text = string.Empty;
                processReloadTextAdd.text = string.Empty;

                processDamageImage.Process = resolveWp.atk / wpMax.atk;
                processFireRateImage.Process = GetChangeV(resolveWp.fireOfInteral) / GetChangeV(wpMax.fireOfInteral);
                processMagezineImage.Process = (float)resolveWp.showBullet / (float)wpMax.showBullet;
                processReloadImage.Process = GetChangeV(resolveWp.changeBulletTime) / GetChangeV(wpMax.changeBulletTime);

                processDamageImageUp.Process = 0;
                processFireRateImageUp.Process = 0;
                processMagezineImageUp.Process = 0;
                processReloadImageUp.Process = 0;
                break;
        }

        // Resets the parent's rotation so every opening shows the model from the same angle.
        modelParent.transform.localEulerAngles = Vector3.zero;
        // Reloads when the id is new or the stored object has been destroyed, since Unity's ==
        // null is true for destroyed objects.
        if (!modelDic.ContainsKey(wpId) || modelDic[wpId] == null)
        {
            modelDic[wpId] = SingletonClass<GameManager>.Instance.LoadObj("Prefabs/Mode/", CSVDataInfo.GetWeapInfo(wpId).iconModel);
            modelDic[wpId].transform.SetParent(modelParent);
            modelDic[wpId].transform.localPosition = Vector3.zero;
            modelDic[wpId].transform.localScale = Vector3.one;
        }

        // Runs on every opening, so models cached by earlier openings are hidden.
        foreach (KeyValuePair<int, GameObject> item in modelDic)
        {
            item.Value.SetActive(item.Key == wpId);
        }

        WPDetail_Title.text = SingletonClass<GameManager>.Instance.GetText(winfo.nameIndex);
    }

    /// <summary>
    /// Returns 60 divided by the time value, rounded up to a whole number, so smaller times give
    /// larger values. For example, 0.25 gives 240, and 0.7 gives 86 (85.7 rounded up).
    /// </summary>
    float GetChangeV(float v)
    {
        return Mathf.CeilToInt(60f / v);
    }

    public override void OnRegister()
    {
        base.OnRegister();
        RegisterEvent("OnRefreshLanguage", OnRefreshLanguage);
    }
    public override void OnUnRegister()
    {
        base.OnUnRegister();
        // Must use the same event name and handler as OnRegister to remove that registration.
        UnRegisterEvent("OnRefreshLanguage", OnRefreshLanguage);
    }

    void OnRefreshLanguage(GameEvent e)
    {

    }

    /// <summary>
    /// Closes first, then runs the close action held by the base class.
    /// </summary>
    void OnClickBackBtn()
    {
        ToCloseMenu();
        PlayOnCloseAction();
    }
}
