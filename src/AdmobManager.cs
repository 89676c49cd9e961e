/*
 * Keeps one AdmobManager alive across scene loads and starts the Mobile Ads SDK when that instance
 * wakes. Its interstitial methods pass straight through to
 * GoogleMobileAdsDemoScript_Insert.Instance.
 */
using UnityEngine;
using GoogleMobileAds.Api;
public class AdmobManager : MonoBehaviour {

    public static AdmobManager Instance;


    void Awake()
    {
        // A later copy destroys itself, so Instance keeps pointing at the first one.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);

        string android_appId = "YOUR_ADMOB_APP_ID";
        MobileAds.Initialize(android_appId);
    }

    public   bool IsReadyInterstitial()
    {
        return GoogleMobileAdsDemoScript_Insert.Instance.IsReady();
    }

    public void RequestInterstitial()
    {
        GoogleMobileAdsDemoScript_Insert.Instance.RequestInterstitial();
    }

    public void ShowInterstitial() {
        GoogleMobileAdsDemoScript_Insert.Instance.Show();
    }

}
