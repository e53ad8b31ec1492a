/*
 * Schedules a local push notification through PushNotifications after a delay given in
 * milliseconds, or cancels every scheduled one.
 */
using Services;

namespace Core.Utils
{
    public static class LocalPushNotification
    {
        public static void SendLocalPushNotification(long delayMs, string title, string message, string data)
        {
            PushNotifications.Schedule(delayMs, title, message);
        }

        public static void CancelAllLocalNotifications()
        {
            PushNotifications.CancelAll();
        }
    }
}
