using UnityEngine;
using Facebook.Unity;

public class FBMessage : MonoBehaviour
{
    public static FBMessage instance;
    /// <summary>
    /// Static, so it survives scene reloads; copies created by a reload destroy themselves.
    /// </summary>
    private static bool isExist;//判断是否已经存在实例  使生命周期与游戏同步
    void Awake()
    {
        if (isExist)
        {
            Destroy(this.gameObject);//确保实例唯一性
            return;
        }
        isExist = true;
        DontDestroyOnLoad(this.gameObject);
        instance = this;
        // Either branch ends in ActivateApp, here directly or in InitCallback once initialization
        // succeeds.
        if (!FB.IsInitialized)
        {
            // Initialize the Facebook SDK
            FB.Init(InitCallback, null, null);
        }
        else
        {
            // Already initialized, signal an app activation App Event
            FB.ActivateApp();
        }
    }

    private void InitCallback()
    {
        if (FB.IsInitialized)
        {
            // Signal an app activation App Event
            FB.ActivateApp();
            Debug.Log("Succeed to Initialize the Facebook SDK");
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // Check the pauseStatus to see if we are in the foreground
        // or background
        if (!pauseStatus)
        {
            //app resume
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
            }
            else
            {
                //Handle FB.Init
                FB.Init(InitCallback, null, null);
            }
        }
    }
}
