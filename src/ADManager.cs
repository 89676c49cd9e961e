/*
 * Forwards interstitial calls to the AdmobManager scene instance and rewarded-video calls to
 * IronSourceEvents. When either instance is missing, the queries return false and the actions do
 * nothing. VideoCallBack turns a completed rewarded video into an "OnViewVideoSuccess" event on
 * EventMgr.
 */
using GoogleMobileAds.Api;
using UnityEngine;

public class ADManager : SingletonClass<ADManager>
{
    public bool IsReadyInterstitial()
    {
        if (AdmobManager.Instance == null)
            return false;
        return AdmobManager.Instance.IsReadyInterstitial();
    }

    public  void RequestInterstitial()
    {
        if (AdmobManager.Instance!=null)
        {
            // The request is skipped while an interstitial is already loaded.
            if (!AdmobManager.Instance.IsReadyInterstitial())
            {
                AdmobManager.Instance.RequestInterstitial();
            }
        }
    }

    public void ShowInterstitial() {

        if (AdmobManager.Instance != null) {
            AdmobManager.Instance.ShowInterstitial();
        }

    }

    //======================================================
    //激励视频
    //======================================================
    public bool isReadyVideoAd()
    {
        return IronSourceEvents.Instance == null ? false : IronSourceEvents.Instance.isReadyVideoAd();
    }

    public void showVideoAD()
    {
        if (IronSourceEvents.Instance != null)
            IronSourceEvents.Instance.showVideoAD();
    }

    /// <summary>
    /// 激励视频回调
    /// </summary>
    public void VideoCallBack()
    {
        // Listeners registered for "OnViewVideoSuccess" on EventMgr get this event. Nothing here
        // checks which placement played.
        SingletonClass<EventMgr>.Instance.SendEvent(new GameEvent() {eventName = "OnViewVideoSuccess"});
    }
}
