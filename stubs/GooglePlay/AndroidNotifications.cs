// Stand-in for the Android / Google Play plug-in (not the real library): toasts and push notifications.
// Toasts are printed and kept; a push can be delivered as the push server would.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AndroidNotificationManager : SA_Singleton<AndroidNotificationManager>
{
    private readonly List<string> shown = new List<string>();

    // Toasts shown since this instance was made (AndroidToast's too), oldest first.
    public static IReadOnlyList<string> Shown
    {
        get { return Instance.shown; }
    }

    public void ShowToastNotification(string msg, int duration = 0)
    {
        shown.Add(msg);
        Debug.Log("[toast] " + msg);
    }
}

public static class AndroidToast
{
    public static void ShowToastNotification(string msg, int duration)
    {
        SA_Singleton<AndroidNotificationManager>.Instance.ShowToastNotification(msg, duration);
    }
}

public class GoogleCloudMessageService : SA_Singleton<GoogleCloudMessageService>
{
    public static event Action<string, Dictionary<string, object>, bool> ActionGameThriveNotificationReceived;

    private class Push
    {
        public string Message;
        public Dictionary<string, object> Data;
        public bool WasAppOpen;
    }

    private readonly Queue<Push> pending = new Queue<Push>();
    private bool inited;

    public void Init()
    {
        inited = true;
        Debug.Log("[GooglePlay] cloud messaging ready");
    }

    // What the push server does: delivered now when the service is ready and listened to, else on the
    // first frame after that.
    public static void DeliverPush(string message, Dictionary<string, object> data, bool wasAppOpen)
    {
        GoogleCloudMessageService service = Instance;
        service.pending.Enqueue(new Push { Message = message, Data = data, WasAppOpen = wasAppOpen });
        if (service.inited && ActionGameThriveNotificationReceived != null)
        {
            service.DeliverPending();
        }
    }

    private void Update()
    {
        if (inited && ActionGameThriveNotificationReceived != null)
        {
            DeliverPending();
        }
    }

    private void DeliverPending()
    {
        while (pending.Count > 0 && ActionGameThriveNotificationReceived != null)
        {
            Push push = pending.Dequeue();
            Debug.Log("[GooglePlay] push received: " + push.Message);
            ActionGameThriveNotificationReceived(push.Message, push.Data, push.WasAppOpen);
        }
    }
}
