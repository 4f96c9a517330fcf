// Stand-in for the Umeng analytics SDK (Analytics, GA): every call is recorded in Analytics.reports and printed;
// there is no online config here. Also the placeholder namespace com.google.zxing.qrcode.encoder, which the
// scripts name in `using` but never use.
using System;
using System.Collections.Generic;

namespace Umeng
{
    public static class Analytics
    {
        public static List<string> reports = new List<string>();

        public static string AppKey { get; private set; }
        public static string ChannelId { get; private set; }

        internal static void Report(string call, params object[] args)
        {
            string line = args.Length == 0 ? call : call + " " + string.Join(" ", args);
            reports.Add(line);
            Console.WriteLine("[Umeng] " + line);
        }

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            AppKey = appKey;
            ChannelId = channelId;
            Report("Analytics.StartWithAppKeyAndChannelId", appKey, channelId);
        }

        public static void SetLogEnabled(bool value) { Report("Analytics.SetLogEnabled", value); }
        public static void UpdateOnlineConfig() { Report("Analytics.UpdateOnlineConfig"); }
        public static string GetConfigParamForKey(string key) { Report("Analytics.GetConfigParamForKey", key); return ""; }
        public static void Event(string eventId) { Report("Analytics.Event", eventId); }
        public static void Event(string eventId, string label) { Report("Analytics.Event", eventId, label); }
        public static void onResume(string appKey, string channelId) { Report("Analytics.onResume", appKey, channelId); }
        public static void onPause() { Report("Analytics.onPause"); }
        public static void onKillProcess() { Report("Analytics.onKillProcess"); }
    }

    public static class GA
    {
        public static void StartLevel(string level) { Analytics.Report("GA.StartLevel", level); }
        public static void FinishLevel(string level) { Analytics.Report("GA.FinishLevel", level); }
        public static void FailLevel(string level) { Analytics.Report("GA.FailLevel", level); }
        public static void Use(string item, int amount, double price) { Analytics.Report("GA.Use", item, amount, price); }
        public static void Buy(string item, int amount, double price) { Analytics.Report("GA.Buy", item, amount, price); }
    }
}

namespace com.google.zxing.qrcode.encoder
{
    internal static class Placeholder { }
}
