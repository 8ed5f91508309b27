// Stand-in for the mobile plug-in's local notifications (SA_Singleton<UM_NotificationController>), which
// can't post here: it keeps and logs the scheduled notifications, and cancels them.
using System.Collections.Generic;
using UnityEngine;

public class SA_Singleton<T> where T : new()
{
    public static readonly T instance = new T();
}

public class UM_NotificationController
{
    readonly List<string> scheduled = new List<string>();

    public void ScheduleLocalNotification(string title, string message, int seconds)
    {
        scheduled.Add(title + ": " + message + " in " + seconds + "s");
        Debug.Log("[Notification] scheduled \"" + message + "\" in " + seconds + "s");
    }

    public void CancelAllLocalNotifications()
    {
        if (scheduled.Count > 0) Debug.Log("[Notification] cancelled " + scheduled.Count);
        scheduled.Clear();
    }
}
