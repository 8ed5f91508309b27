// Stand-in for the GoogleAnalytics plug-in, which can't reach its service here: it logs each hit sent.
using UnityEngine;

public enum GoogleAnalyticsHitType { EVENT }

public class GoogleAnalytics
{
    public static readonly GoogleAnalytics Client = new GoogleAnalytics();

    GoogleAnalyticsHitType hitType;
    string category;
    string action;

    public static void StartTracking() { Debug.Log("[GoogleAnalytics] StartTracking"); }

    public void CreateHit(GoogleAnalyticsHitType type) { hitType = type; category = action = null; }
    public void SetEventCategory(string value) { category = value; }
    public void SetEventAction(string value) { action = value; }
    public void Send() { Debug.Log("[GoogleAnalytics] " + hitType + " " + category + "/" + action); }
}
