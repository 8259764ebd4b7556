// Stand-in for the Umeng analytics SDK (namespace Umeng): each call writes one log line with the
// event that the SDK would report. Nothing is sent anywhere.
using UnityEngine;

namespace Umeng
{
    public class Analytics
    {
        protected static void Report(string evt) => Debug.Log("Umeng: " + evt);
        public static void UMGameAgentInit() => Report("analytics init");
        public static void Start() => Report("analytics start");
        public static void SetLogEnabled(bool value) => Report("log enabled " + value.ToString().ToLowerInvariant());
        public static void onPause() => Report("pause");
        public static void onResume() => Report("resume");
        public static void onKillProcess() => Report("kill process");
    }

    public class GA : Analytics
    {
        public static void ProfileSignIn(string userId, string provider) => Report("profile sign-in " + userId + " " + provider);
        public static void StartLevel(string level) => Report("start level " + level);
        public static void FinishLevel(string level) => Report("finish level " + level);
    }
}
