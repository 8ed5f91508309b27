// Stand-in for Unity Ads (UnityEngine.Advertisements), which can't run here: supported, an ad is always
// ready, and Show logs the request and reports ShowResult.Finished to the callback.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public bool pause;
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool allowPrecache;
        public static bool isSupported { get { return true; } }
        public static bool isReady() { return true; }

        public static void Initialize(string appId, bool testMode)
        {
            Debug.Log("[UnityAds] Initialize " + appId);
        }

        public static void Show(string zoneId, ShowOptions options)
        {
            Debug.Log("[UnityAds] Show video ad");
            if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
        }
    }
}
