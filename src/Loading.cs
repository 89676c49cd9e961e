/*
 * Full-screen loading overlay that loads a list of resources one at a time, optionally loads a
 * scene after them, and calls a callback at the end. StartLoading resets state through Init and
 * starts the LoadingRes coroutine, which advances curIndex; each frame Update turns curIndex and
 * the scene progress into curProcess and pushes it to imageProcess. When a scene index is given,
 * resources fill about 90 percent of the bar and the scene load fills the rest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Loading : MonoBehaviour
{
    private static Loading _instance;
    public GameObject loadingMenu;
    public Text totalProcess;
    public UIImageProcess imageProcess;
    ResourceRequest asyn;
    private int lengthRes;//总任务量
    List<ResInfo> resouceObjs;
    private float curIndex;
    private float totalIndex;
    private Action ac;
    private AsyncOperation asynScene;

    private int loadingSceneIndex;
    private float curProcess;

    public Animator ar;



    // 定义静态属性获取Loading实例（唯一实例）  
    public static Loading Instance
    {
        //只读属性  
        get
        {
            // 判断是否已有Loading实例——_instance  
            if (_instance == null)
            {
                // 加载Loading预设——prefabLoading  
                GameObject prefabLoading = Resources.Load<GameObject>("Prefabs/UI/Loading");
                // 从预设克隆Loading实例——cloneLoading  
                GameObject cloneLoading = Instantiate(prefabLoading) as GameObject;

                // 保存Loading实例（唯一实例） 
                _instance = cloneLoading.GetComponent<Loading>();
                // 指示Loading对象在加载新场景时不被销毁  
                DontDestroyOnLoad(cloneLoading);
            }

            // 返回Loading实例（唯一实例）  
            return _instance;
        }
    }


    // Awake is called before any "Start" call  
    public virtual void Awake()
    {
        // Loading实例（唯一实例）已存在(不为空)，且不是该对象本身时  
        if (_instance != null && _instance != this)
        {
            // 删除该对象  
            Destroy(gameObject);
            return;
        }


        // 保存Loading实例（唯一实例）  
        _instance = this;
    }



    /// <summary>
    /// Both branches can run in one frame, because asyn is not cleared after the resources finish;
    /// the scene branch runs second, so its value wins once a scene load has started.
    /// </summary>
    void Update()
    {
        if (asyn != null)
        {
            curProcess = curIndex / totalIndex;
            RefreshProcess();
        }

        if (asynScene != null && loadingSceneIndex != -1)
        {
            float sceneProgress = asynScene.progress;
            // While allowSceneActivation is false, Unity holds progress at 0.9, so activation is
            // switched on there to let the load complete.
            if (asynScene.progress >= 0.9f)
            {
                asynScene.allowSceneActivation = true;
            }
            // Example with 10 resources and a scene: totalIndex is 11.111112, 10 / 11.111112 is
            // 0.9, and 0.9 * 0.1 adds 0.09, giving 0.99 just before activation.
            curProcess = (curIndex / totalIndex) + sceneProgress * 0.1f;
            RefreshProcess();
        }

    }
    void RefreshProcess()
    {
        if (imageProcess != null)
        {
            imageProcess.Process = curProcess;
        }
    }
    public void Init()
    {
        asyn = null;
        asynScene = null;
        curProcess = 0;
        curIndex = 0;
        totalIndex = 0;
        RefreshProcess();
        gameObject.SetActive(true);
        if (ar != null)
        {
            ar.Play("LoadingResource_Shade");
        }
    }
    public void StartLoading(List<ResInfo> resouceObjs, Action ac, int loadingSceneIndex = -1)
    {
        Init();
        this.resouceObjs = resouceObjs;
        lengthRes = resouceObjs.Count;
        // With a scene, n / (n * 1.1111112) is about 0.9, leaving the last tenth of the bar for
        // the scene load; without one, the resources fill it all.
        totalIndex = lengthRes * (loadingSceneIndex == -1 ? 1f : 1.1111112f);
        this.ac = ac;
        this.loadingSceneIndex = loadingSceneIndex;
        StartCoroutine(LoadingRes());
    }

    /// <summary>
    /// Visibility doubles as the loading flag; HideLoading clears it.
    /// </summary>
    public bool IsLoading()
    {
        return gameObject.activeSelf;
    }
    public void HideLoading()
    {
        gameObject.SetActive(false);
    }
    IEnumerator LoadingRes()
    {
        if (lengthRes != 0)
        {
            for (int i = 0; i < lengthRes; i++)
            {
                // Path and name are joined with no separator, so path must end with a slash.
                asyn = Resources.LoadAsync<GameObject>((resouceObjs[i].path + resouceObjs[i].name));
                yield return asyn;
                if (resouceObjs[i].resType == ResInfo.ResType.GameObj)
                {
                    // Only GameObj entries are handed to GameManager; other types are loaded and
                    // counted but not kept here.
                    SingletonClass<GameManager>.Instance.SetLoadedPreObjDic(resouceObjs[i].name, asyn.asset as GameObject);
                }
                curIndex++;
            }
        }
        else
        {
            // With nothing to load, a fake task of length 1 is animated over 0.2 seconds, so the
            // bar still fills to 1, or to 0.9 when a scene follows.
            lengthRes = 1;
            totalIndex = lengthRes * (loadingSceneIndex == -1 ? 1f : 1.1111112f);
            float time = 0.2f;
            float t = 0f;
            while (true)
            {
                t += Time.smoothDeltaTime;
                float p = t / time;
                p = Mathf.Clamp(p, 0, 1);
                curIndex = Mathf.Lerp(0, lengthRes, p);
                curProcess = (curIndex / totalIndex);
                RefreshProcess();
                // p is clamped, so it reaches exactly 1 and ends the loop.
                if (p == 1)
                    break;
                else
                    yield return null;
            }

        }
        if (loadingSceneIndex != -1)
        {
            asynScene = SceneManager.LoadSceneAsync(loadingSceneIndex);
            //执行这句话，进度条会直接达到90%，所以下面要设定allowSceneActivation为true，这样可以过渡到100%
            asynScene.allowSceneActivation = false;
            yield return asynScene;
        }
        yield return null;
        // Runs after the resources and any scene load; the overlay stays visible here.
        OnComplete();
    }

    private void OnComplete()
    {
        if (ac != null)
        {
            ac();
        }

    }
}
