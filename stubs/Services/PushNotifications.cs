// Stand-in for the device's local push notifications: scheduled and cancelled notifications are
// recorded and logged; none is ever delivered.
using System.Collections.Generic;
using UnityEngine;

namespace Services
{
    public static class PushNotifications
    {
        public class Notification
        {
            public long delayMs;
            public string title;
            public string message;
        }

        public static readonly List<Notification> Scheduled = new List<Notification>();
        public static readonly List<Notification> Cancelled = new List<Notification>();

        public static void Schedule(long delayMs, string title, string message)
        {
            Notification notification = new Notification();
            notification.delayMs = delayMs;
            notification.title = title;
            notification.message = message;
            Scheduled.Add(notification);
            Debug.Log("[Push] scheduled in " + delayMs + " ms: " + title + " / " + message);
        }

        public static void CancelAll()
        {
            Debug.Log("[Push] cancelled " + Scheduled.Count);
            Cancelled.AddRange(Scheduled);
            Scheduled.Clear();
        }
    }
}
