/*
 * Opens UI panels by name. Each name maps to a mediator type; an open mediator of that type is
 * reused, and otherwise the prefab is loaded from Resources, cloned under root and given a
 * mediator. Loaded prefabs are cached by path, and the class also spawns short-lived tip popups, a
 * loading screen kept across scene loads, and moving UI effects.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using System;
using DG.Tweening;

public class UIManager : Singleton<UIManager>
{
    /// <summary>
    /// UI挂接在这个节点上
    /// </summary>
    public Transform root;

    public Dictionary<string, Type> uiTypesDic = new Dictionary<string, Type>();
    Dictionary<string, GameObject> uiObjsDic = new Dictionary<string, GameObject>();

    public override void Awake()
    {
        base.Awake();
        RegisterType();
    }

    bool isStarted;
    /// <summary>
    /// 注册
    /// </summary>
    private void RegisterType()
    {
        // The guard stops a second call from adding the same keys again, which would throw.
        if (isStarted)
        {
            return;
        }
        isStarted = true;
        if (root == null)
        {
            // A scene object named "Canvas" is needed when root is not assigned in the inspector.
            root = GameObject.Find("Canvas").transform;
        }
        uiTypesDic.Add("Panel_StartMenu", typeof(GameMenuMediator));
        uiTypesDic.Add("NewArmory_UI", typeof(NewArmoryMediator));
        uiTypesDic.Add("Prepare_UI", typeof(PrepareMediator));
        uiTypesDic.Add("Pay_UI", typeof(RechargeMenuMediator));
        uiTypesDic.Add("1stCharge_UI", typeof(GiftMediator));
        uiTypesDic.Add("Choose_UI", typeof(ChooseWeapMediator));
        uiTypesDic.Add("WPDetail_UI", typeof(WeapDetailMediator));
        uiTypesDic.Add("GETWP_UI", typeof(WeapPopUpMediator));
        uiTypesDic.Add("Card_UI", typeof(CardMediator));
        uiTypesDic.Add("Silver_UI", typeof(SilverConvertMediator));
        uiTypesDic.Add("Lottery_UI", typeof(LotteryMediator));
        uiTypesDic.Add("GetParts_UI", typeof(GetPartsMediator));
        uiTypesDic.Add("Tools_UI", typeof(ToolsMediator));
        uiTypesDic.Add("Tutorial_UI", typeof(TutorialMediator));
        uiTypesDic.Add("Menu_Start_UI", typeof(MainStartMediator));
        uiTypesDic.Add("TableBar_UI", typeof(TableBarMediator));
        uiTypesDic.Add("Option_UI", typeof(OptionMediator));
        uiTypesDic.Add("Pay_Inside_UI", typeof(RechargeMenuInSideMediator));
        uiTypesDic.Add("Silver_Inside_UI", typeof(SilverConvertInSideMediator));
        uiTypesDic.Add("Mission_UI", typeof(MissionMediator));
        uiTypesDic.Add("Story_UI", typeof(StoryMediator));
        uiTypesDic.Add("Dialogue_UI", typeof(DialogueMediator));
        uiTypesDic.Add("Guide_UI", typeof(GuideMediator));
        uiTypesDic.Add("ChangeName_UI", typeof(ChangeMediator));
        uiTypesDic.Add("Window_UI", typeof(WindowMediator));
        uiTypesDic.Add("Panel_StartMenu_2", typeof(GameMenu2Mediator));
    }

    public Type GetUIType(string type)
    {
        // Throws KeyNotFoundException for a name that was never registered; OpenUI checks with
        // ContainsKey instead.
        return uiTypesDic[type];
    }

    /// <summary>
    /// 打开UI，根据路径和名字
    /// </summary>
    /// <param name="UIName">UI的名字.</param>
    /// <param name="path">UI的位置.</param>
    /// <param name="tag">附带的参数.</param>
    public UIMediator OpenUI(string UIName, string path = "Prefabs/UI/", object tag = null, System.Action onClose = null)
    {
        //如果这个UI是打开
        //从缓存型找，看看有没有

        if (!uiTypesDic.ContainsKey(UIName))
        {
            Debug.Log("not exist ! : " + UIName);
            return null;
        }

        var type = uiTypesDic[UIName];

        // Mediators are looked up by the type's full name, so one instance per mediator type is
        // reused with the new tag and close callback.
        var mr = MediatorMgr.Instance.GetMediator(type.ToString());
        if (mr != null)
        {
            mr.Tag = tag;
            mr.onCloseEvent = onClose;
            ToOpenUIMediator(mr);

            return mr;
        }

        // With the default path, "Pay_UI" loads the Resources path "Prefabs/UI/Pay_UI".
        string prefabPath = path + UIName;
        var uiPrefab = GetGameObjPrefab(prefabPath);
        if (null == uiPrefab)
        {
            Debug.LogWarning("Not exist obj : " + prefabPath);
            return null;
        }

        var dupUI = CloneGameObj(uiPrefab);

        mr = UIMediator.Attach(dupUI, type, tag, onClose);

        ToOpenUIMediator(mr);
        return mr;
    }

    /// <summary>
    /// 打开这个成功执行的方法
    /// </summary>
    /// <param name="mr"></param>
    private void ToOpenUIMediator(UIMediator mr)
    {
        // The last sibling is drawn after its siblings, so the opened panel appears on top of the
        // others under the same parent.
        mr.transform.SetAsLastSibling();
        mr.ToOpenMenu();
    }

    private GameObject CloneGameObj(GameObject obj)
    {
        GameObject dupUI = UnityEngine.Object.Instantiate(obj) as GameObject;
        // SetParent keeps the world position by default, so scale and local position are reset
        // afterwards to place the clone at root's origin.
        dupUI.transform.SetParent(root);
        dupUI.transform.localScale = Vector3.one;
        dupUI.transform.localPosition = Vector3.zero;
        // Restoring the prefab name drops the "(Clone)" suffix that Instantiate adds.
        dupUI.name = obj.name;

        return dupUI;
    }

    private GameObject GetGameObjPrefab(string key)
    {
        if (!uiObjsDic.ContainsKey(key))
        {
            // A failed load stores null, so later calls for that path return null without loading
            // again.
            uiObjsDic[key] = Resources.Load<GameObject>(key);
        }
        return uiObjsDic.ContainsKey(key) ? uiObjsDic[key] : null;
    }

    public void ShowTips(string text)
    {
        var tipsPrefab = GetGameObjPrefab("Prefabs/UI/Tips");
        var tipsObj = UnityEngine.Object.Instantiate(tipsPrefab);
        var tipsText = tipsObj.GetComponentInChildren<UnityEngine.UI.Text>();
        tipsText.text = text;
        var tran = tipsObj.transform.FindChild("Tips_BG");
        tran.localScale = new Vector3(tran.localScale.x, 0, tran.localScale.z);
        // The background grows from zero height over 0.5 s, holds for 1 s, then shrinks over 0.5
        // s, ending at 2 s when the Destroy below removes the popup.
        tran.DOScaleY(1f, 0.5f).OnComplete((( ) =>
        {
            tran.DOScaleY(0f, 0.5f).SetDelay(1f);
        }));
        tipsObj.SetActive(true);
        Destroy(tipsObj.gameObject, 2f);
        tipsObj.transform.SetAsLastSibling();
    }

    static GameObject loadingObj;
    public static void ShowLoading()
    {
        // The loading screen is created once and survives scene loads; after that it is only shown
        // or hidden.
        if(loadingObj == null)
        {
            var loadingPre = Resources.Load<GameObject>("Prefabs/UI/Canvas_Loading");
            loadingObj = UnityEngine.Object.Instantiate(loadingPre);
            UnityEngine.Object.DontDestroyOnLoad(loadingObj);
        }
        loadingObj.SetActive(true);
    }
    public static void HideLoading()
    {
        if(loadingObj!= null)
        {
            loadingObj.SetActive(false);
        }
    }


    public void MoveUIEffect(string objN, Vector3 start, Vector3 end, System.Action ac,int sign = 0)
    {
        // The effect is loaded through the same prefab cache and placed at root's origin, and
        // MoveTargertCure.Move receives the endpoints, the callback and sign.
        var effectPrefab = GetGameObjPrefab("Prefabs/Effect/" + objN);
        var effectObj = UnityEngine.Object.Instantiate(effectPrefab);
        effectObj.transform.SetParent(root);
        effectObj.gameObject.SetActive(true);
        effectObj.transform.localScale = Vector3.one;
        effectObj.transform.localPosition = Vector3.zero;
        var cure = effectObj.GetComponent<MoveTargertCure>();
        cure.Move(start, end, ac,sign);
    }


}
