/*
 * Keeps per-id unread flags as sub-keys of BucketXP.NOTIFICATION_UNREAD, which read as false until
 * set. Marking one id unread refreshes every Notification in the scene; marking read refreshes
 * only the ones passed in.
 */
using Core.Utils;
using Core.XP;

namespace Core.Notifications
{
    /// <summary>
    /// Keeps which notifications are unread (saved) and refreshes their badges.
    /// </summary>
    public class NotificationRefresher : MonoSingleton<NotificationRefresher>
    {
        public bool IsUnread(string id)
        {
            return SaveDataManager.GetBool(BucketXP.NOTIFICATION_UNREAD, id);
        }

        public void SetNotificationUnread(string id)
        {
            SaveDataManager.SetBool(BucketXP.NOTIFICATION_UNREAD, id, true);
            // All active Notifications are refreshed, whatever their id, because FindObjectsOfType
            // returns every active one.
            foreach (Notification notification in FindObjectsOfType<Notification>())
            {
                notification.Refresh();
            }
        }

        public void SetNotificationsRead(Notification[] notifications)
        {
            foreach (Notification notification in notifications)
            {
                SaveDataManager.SetBool(BucketXP.NOTIFICATION_UNREAD, notification.GetID(), false);
                notification.Refresh();
            }
        }
    }
}
