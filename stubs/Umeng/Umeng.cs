// Stand-in for the Umeng analytics plug-in (Umeng.Analytics, Umeng.GA): each call is printed to standard
// output; nothing is sent anywhere.
using System;

namespace Umeng
{
    public class Analytics
    {
        public static string AppKey { get; private set; }
        public static string ChannelId { get; private set; }

        protected static void Print(string call, params object[] args)
        {
            Console.WriteLine("Umeng." + call + "(" + string.Join(", ", Array.ConvertAll(args, a => "" + a)) + ")");
        }
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            AppKey = appKey;
            ChannelId = channelId;
            Print("Analytics.StartWithAppKeyAndChannelId", appKey, channelId);
        }
        public static void SetLogEnabled(bool value) { Print("Analytics.SetLogEnabled", value); }
        public static void UpdateOnlineConfig() { Print("Analytics.UpdateOnlineConfig"); }
        public static void Event(string eventId) { Print("Analytics.Event", eventId); }
        public static void onResume(string appKey, string channelId) { Print("Analytics.onResume", appKey, channelId); }
        public static void onPause() { Print("Analytics.onPause"); }
        public static void onKillProcess() { Print("Analytics.onKillProcess"); }
    }

    public class GA : Analytics
    {
        public enum PaySource { AppStore = 1, Alipay = 2, Paypal = 3, Source4 = 4, Source5 = 5, Source6, Source7, Source8 }
        public enum BonusSource { GivenBySystem = 1, GivenByPlayer = 2, Source3 = 3, Source4 = 4 }

        public static void StartLevel(string level) { Print("GA.StartLevel", level); }
        public static void FinishLevel(string level) { Print("GA.FinishLevel", level); }
        public static void FailLevel(string level) { Print("GA.FailLevel", level); }
        public static void Pay(double cash, PaySource source, string item, int amount, double price) { Print("GA.Pay", cash, source, item, amount, price); }
        public static void Buy(string item, int amount, double price) { Print("GA.Buy", item, amount, price); }
        public static void Use(string item, int amount, double price) { Print("GA.Use", item, amount, price); }
        public static void Bonus(double coin, BonusSource source) { Print("GA.Bonus", coin, source); }
        public static void Bonus(string item, int amount, double price, BonusSource source) { Print("GA.Bonus", item, amount, price, source); }
    }
}
