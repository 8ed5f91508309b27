// Stand-in for the i-mobile ads plug-in (banners and interstitials), which can't run here: it logs each call.
using UnityEngine;

public static class IMobileSdkAdsUnityPlugin
{
    public enum AdType { RECTANGLE }
    public enum AdAlignPosition { CENTER }
    public enum AdValignPosition { TOP }

    public static void registerInline(string pid, string mid, string sid) { Debug.Log("[iMobile] registerInline " + sid); }
    public static void registerFullScreen(string pid, string mid, string sid) { Debug.Log("[iMobile] registerFullScreen " + sid); }
    public static void start(string sid) { Debug.Log("[iMobile] start " + sid); }
    public static void addObserver(string gameObjectName) { Debug.Log("[iMobile] addObserver " + gameObjectName); }
    public static void show(string sid) { Debug.Log("[iMobile] show interstitial " + sid); }
    public static void show(string sid, AdType type, AdAlignPosition align, AdValignPosition valign, bool sizeAdjust)
    {
        Debug.Log("[iMobile] show " + type + " " + sid + " " + align + "/" + valign);
    }
}
