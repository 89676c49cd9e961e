// Stand-in for the Facebook SDK's app events (Facebook.Unity.FB): Init succeeds at once and calls
// back; calls are recorded in ServiceLog.
namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            ServiceLog.Record("FB", "init");
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void ActivateApp()
        {
            ServiceLog.Record("FB", "activate app");
        }
    }
}
