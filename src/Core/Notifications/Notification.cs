/*
 * A badge shown or hidden from the saved unread flag of its id. It refreshes itself whenever it is
 * enabled, and NotificationRefresher calls Refresh when flags change.
 */
using Core.Utils;
using UnityEngine;

namespace Core.Notifications
{
    /// <summary>
    /// A "new" badge: shown while its notification is unread.
    /// </summary>
    public class Notification : MonoBehaviour
    {
        [SerializeField] private string m_id;
        [SerializeField] private GameObject m_badge;

        public string GetID()
        {
            return m_id;
        }

        public void Refresh()
        {
            m_badge.SetActive(MonoSingleton<NotificationRefresher>.Instance.IsUnread(m_id));
        }

        private void OnEnable()
        {
            Refresh();
        }
    }
}
