// Stand-in for the ad SDK's interstitial wrapper (GoogleMobileAdsDemoScript_Insert), which the host
// places in scene 0: a request loads an interstitial at once; Show "shows" it (one log line) and
// uses it up. The first copy keeps itself across scenes; later copies (menu reloads) remove themselves.
using UnityEngine;

public class GoogleMobileAdsDemoScript_Insert : MonoBehaviour
{
    public static GoogleMobileAdsDemoScript_Insert Instance;

    bool ready;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void RequestInterstitial()
    {
        ready = true;
        ServiceLog.Record("AdMob", "interstitial loaded");
    }

    public bool IsReady()
    {
        return ready;
    }

    public void Show()
    {
        if (!ready)
        {
            ServiceLog.Record("AdMob", "interstitial not ready");
            return;
        }
        ready = false;
        ServiceLog.Record("AdMob", "interstitial shown");
    }
}
