/*
 * Base class for UI screens. Attach adds the mediator to a view GameObject, and Setup indexes
 * every descendant transform by name before calling BindElement. The mediator is then registered
 * with MediatorMgr under its type name. ToOpenMenu and ToCloseMenu toggle the object and call
 * OnOpen and OnClose. Those use IsOpened so OnRegister and OnUnRegister run once per open/close
 * cycle. Opening broadcasts "OnOpenUI" through EventMgr, and destruction closes and unregisters
 * the mediator unless the application is quitting.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMediator : MonoBehaviour, IMediator
{
    public bool DontDestroyOnPopAllDialog;
    /// <summary>
    /// The same callback goes out with the "OnOpenUI" event and is invoked by PlayOnCloseAction.
    /// </summary>
    public Action onCloseEvent;

    //UI界面打开的时候传递进来的参数
    public object Tag { get; set; }
    public string UIName { get; set; }

    public virtual string MediatorName
    {
        get { return m_mediatorName; }
        set { m_mediatorName = value; }
    }

    public UnityEngine.Object ViewComponent
    {
        get { return m_viewComponent; }
        set { m_viewComponent = value; }
    }

    public bool IsOpened { get; set; }

    protected string m_mediatorName;

    protected UnityEngine.Object m_viewComponent;

    protected UnityEngine.RectTransform m_RectTran;
    /// <summary>
    /// Set by OnApplicationQuit and read by OnDestroy.
    /// </summary>
    private bool quitApplication = false;

    protected Dictionary<string, Transform> allEleDic = new Dictionary<string, Transform>();

    protected MediatorMgr m_owner
    {
        get { return SingletonClass<MediatorMgr>.Instance; }
    }

    /// <summary>
    /// UI界面的 transform_Canvas
    /// </summary>
    public RectTransform Root
    {
        get { return Singleton<UIManager>.Instance.root.GetComponent<RectTransform>(); }
    }

    protected T GetMediator<T>(string name) where T : UIMediator
    {
        if (m_owner != null)
        {
            return m_owner.GetMediator(name) as T;
        }

        return null;
    }

    private void OnApplicationQuit()
    {
        this.quitApplication = true;
    }

    #region 节点绑定

    /// <summary>
    /// 查找所有的节点
    /// </summary>
    protected void FindAllElement()
    {
        this.FindEle(this.transform);
    }

    private void FindEle(Transform tran)
    {
        // The walk is depth-first with the root included. A later transform with the same name
        // overwrites an earlier entry, so only the last one visited is reachable by that name.
        this.allEleDic[tran.name] = tran;
        int childCount = tran.childCount;
        for (int i = 0; i < childCount; i++)
        {
            Transform child = tran.GetChild(i);
            this.FindEle(child);
        }
    }

    protected T FindComponet<T>(string key)
    {
        if (!this.allEleDic.ContainsKey(key))
        {
            // An unknown key yields default(T), which is null for components, so callers must
            // check the result.
            return default(T);
        }

        return this.allEleDic[key].GetComponent<T>();
    }

    public virtual void BindElement()
    {

    }

    #endregion

    #region IMediator的相关接口

    public virtual void OnRegister()
    {

    }

    public virtual void OnUnRegister()
    {

    }

    /// <summary>
    /// 打开界面
    /// </summary>
    public virtual void OnOpen()
    {
        // OnRegister runs only on the closed-to-open transition. Calling ToOpenMenu again still
        // reactivates the object and resends "OnOpenUI".
        if (!IsOpened) //如果界面已经打开 就不要再进行绑定事件和打开处理
        {
            OnRegister();
        }

        IsOpened = true;
    }

    /// <summary>
    /// 关闭界面 
    /// </summary>
    public virtual void OnClose()
    {
        // This mirrors OnOpen, so OnUnRegister runs once even if the menu is closed twice.
        if (IsOpened)
        {
            this.OnUnRegister();
        }

        this.IsOpened = false;
    }

    public virtual void ToOpenMenu()
    {
        this.gameObject.SetActive(true);
        this.OnOpen();
        SingletonClass<EventMgr>.Instance.SendEvent(new GameEvent()
        {
            eventName = "OnOpenUI",
            data = new object[]{ UIName,"Prefabs/UI/",Tag },
            ac = onCloseEvent
        });
    }

    public virtual void ToCloseMenu()
    {
        // Unity's overloaded equality treats a destroyed component as null, which lets this run
        // safely on an already-destroyed mediator.
        if (this == null)
            return;
        if (this.gameObject == null)
        {
            return;
        }

        this.gameObject.SetActive(false);
        this.OnClose();
    }

    #endregion

    #region 点击事件绑定

    protected void SetBtnFunc(Button btn, UnityEngine.Events.UnityAction ac, bool isClear = true)
    {
        if (isClear)
        {
            // Clearing first stops repeated binding from stacking handlers on the same button.
            btn.onClick.RemoveAllListeners();
        }

        btn.onClick.AddListener(ac);
    }

    protected void SetBtnFunc(Button btn, UnityEngine.Events.UnityAction<object> ac, object obj, bool isClear = true)
    {
        if (isClear)
        {
            btn.onClick.RemoveAllListeners();
        }

        // obj is captured at binding time, so every click passes that same object.
        btn.onClick.AddListener(() => { ac(obj); });
    }

    #endregion

    #region 界面的注销销毁相关

    /// <summary>
    /// 界面销毁时调用此接口，关闭界面并注销
    /// </summary>
    public virtual void OnDestroy()
    {
        // Objects destroyed during application shutdown skip closing and unregistering.
        if (this.quitApplication)
        {
            return;
        }

        this.OnClose();
        m_owner.UnRegister(MediatorName);
    }

    /// <summary>
    /// 界面能重复打开时 进行重复
    /// </summary>
    public virtual void OpenAgain()
    {
        // Later siblings draw on top in Unity UI, so the reopened screen appears above its
        // siblings.
        transform.SetAsLastSibling();
        this.ToOpenMenu();
    }

    #endregion

    public virtual void PlayOnCloseAction()
    {
        if (this.onCloseEvent != null)
        {
            this.onCloseEvent();
        }
    }
    public void RegisterEvent(string eventName, Action<GameEvent> ac)
    {
        SingletonClass<EventMgr>.Instance.OnRegister(eventName, ac);
    }
    public void UnRegisterEvent(string eventName, Action<GameEvent> ac)
    {
        SingletonClass<EventMgr>.Instance.OnUnRegister(eventName, ac);
    }

    public void SendEvent(GameEvent e)
    {
        SingletonClass<EventMgr>.Instance.SendEvent(e);
    }

    /// <summary>
    /// 创建媒介,必须在创建view后调用
    /// </summary>
    public virtual void Setup(GameObject go)
    {
        this.UIName = go.name;
        this.ViewComponent = go;
        this.FindAllElement();
        // BindElement runs after the index is filled, so overrides can look up children with
        // FindComponet.
        this.BindElement();
    }

    public static T Attach<T>(GameObject go) where T : UIMediator
    {
        T mediator = go.AddComponent<T>();

        mediator.Setup(go);

        // The key is the type's full name, so every mediator of the same type registers under one
        // key.
        SingletonClass<MediatorMgr>.Instance.Register(typeof(T).ToString(), mediator);

        return mediator;
    }

    public static UIMediator Attach(GameObject go, Type t)
    {
        return UIMediator.Attach(go, t, null);
    }

    public static UIMediator Attach(GameObject go, Type t, object tag)
    {
        return UIMediator.Attach(go, t, tag, null);
    }

    public static UIMediator Attach(GameObject go, Type t, object tag, Action onCloseEvent)
    {
        // t must derive from UIMediator; otherwise the cast gives null and the next line throws.
        UIMediator mediator = go.AddComponent(t) as UIMediator;
        // Tag and onCloseEvent are set before Setup so BindElement overrides can already read
        // them.
        mediator.Tag = tag;
        mediator.onCloseEvent = onCloseEvent;
        mediator.Setup(go);

        SingletonClass<MediatorMgr>.Instance.Register(t.ToString(), mediator);

        return mediator;
    }

}
