// Stand-in for the Umeng analytics SDK (Umeng.Analytics): sessions and events are recorded in
// ServiceLog instead of being sent.
namespace Umeng
{
    public static class Analytics
    {
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            ServiceLog.Record("Umeng", "start " + appKey + " " + channelId);
        }

        public static void SetLogEnabled(bool value)
        {
            ServiceLog.Record("Umeng", "log enabled " + value);
        }

        public static void SetLogEncryptEnabled(bool value)
        {
            ServiceLog.Record("Umeng", "log encrypt " + value);
        }

        public static void Event(string eventId)
        {
            ServiceLog.Record("Umeng", "event " + eventId);
        }

        public static void Event(string eventId, string label)
        {
            ServiceLog.Record("Umeng", "event " + eventId + " = " + label);
        }

        public static void onPause()
        {
            ServiceLog.Record("Umeng", "pause");
        }

        public static void onResume()
        {
            ServiceLog.Record("Umeng", "resume");
        }

        public static void onKillProcess()
        {
            ServiceLog.Record("Umeng", "kill process");
        }
    }
}
