// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api.MobileAds): start-up is recorded only.
namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
            ServiceLog.Record("AdMob", "initialize " + appId);
        }
    }
}
