/*
 * Static events that UI code raises so that other systems can react without holding a reference to
 * it. Each Send method checks its event for subscribers first, because raising an event with none
 * would throw a NullReferenceException. Only ItemEquipped carries data.
 */
using System;

namespace Core.Utils
{
    public static class UIEvents
    {
        public static event Action SubscriptionClosed;
        /// <summary>
        /// Listeners receive the equipped item as its base InventoryItemAccessor and must cast it
        /// to reach fields such as BeatAccessor.beat.
        /// </summary>
        public static event Action<InventoryItemAccessor> ItemEquipped;
        public static event Action XPRewardClosed;
        public static event Action MissionWidgetCreated;
        public static event Action GDPRPopupDisplayed;
        public static event Action GDPRPopupClosed;

        public static void SendSubscriptionClosed()
        {
            if (SubscriptionClosed != null)
                SubscriptionClosed();
        }

        public static void SendItemEquipped(InventoryItemAccessor item)
        {
            if (ItemEquipped != null)
                ItemEquipped(item);
        }

        public static void SendXPRewardClosed()
        {
            if (XPRewardClosed != null)
                XPRewardClosed();
        }

        public static void SendMissionWidgetCreatedEvent()
        {
            if (MissionWidgetCreated != null)
                MissionWidgetCreated();
        }

        public static void SendGDPRPopupDisplayed()
        {
            if (GDPRPopupDisplayed != null)
                GDPRPopupDisplayed();
        }

        public static void SendGDPRPopupClosed()
        {
            if (GDPRPopupClosed != null)
                GDPRPopupClosed();
        }
    }
}
