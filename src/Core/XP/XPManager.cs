using System;
using System.Collections.Generic;
using Core.Notifications;
using Core.Utils;
using Kanga;
using Kanga.Market;
using KangaObjects;

namespace Core.XP
{
    /// <summary>
    /// The player's total XP and the items it unlocks: each item with an xpToUnlock is given once
    /// the total reaches it.
    /// </summary>
    public class XPManager : MonoSingleton<XPManager>
    {
        private InventoryItem m_pendingReward;

        public int GetXP()
        {
            return SaveDataManager.GetInt(BucketXP.XP_TOTAL, 0);
        }

        public void GiveXP(int xp)
        {
            int oldXP = GetXP();
            int newXP = oldXP + xp;
            SaveDataManager.SetInt(BucketXP.XP_TOTAL, newXP);

            foreach (InventoryItem item in GetXPItems())
            {
                if (item.xpToUnlock > oldXP && item.xpToUnlock <= newXP && !IsItemUnlocked(item))
                {
                    GiveItem(item);
                    m_pendingReward = item;
                }
            }

            XPSystemEvents.SendXPAdded(newXP);
        }

        public void GiveItem(InventoryItem item)
        {
            MonoSingleton<MutationHistoryManager>.Instance.DoInventoryTransaction(item.code, 1);
            MonoSingleton<NotificationRefresher>.Instance.SetNotificationUnread(item.category);
        }

        /// <summary>
        /// The item the last XP unlocked, until the XP bar takes it to show it.
        /// </summary>
        public InventoryItem TakePendingReward()
        {
            InventoryItem item = m_pendingReward;
            m_pendingReward = null;
            return item;
        }

        /// <summary>
        /// The unlock thresholds around xp: from is the last one reached (0 if none), to the next
        /// one (equal to from when every threshold is reached).
        /// </summary>
        public void GetUnlockRange(int xp, out int from, out int to)
        {
            from = 0;
            foreach (InventoryItem item in GetXPItems())
            {
                if (item.xpToUnlock > xp)
                {
                    to = item.xpToUnlock;
                    return;
                }
                from = item.xpToUnlock;
            }
            to = from;
        }

        public bool IsItemUnlocked(InventoryItem item)
        {
            InventoryItemAccessor info = MonoSingleton<InventoryItemThemeManager>.Instance.GetItemInformation(item.clientID);
            return MonoSingleton<MutationHistoryManager>.Instance.GetItemQuantity(item.code) > 0 || (info != null && info.isDefault);
        }

        public bool HasUnlockedAllItems()
        {
            return GetXPItems().TrueForAll(IsItemUnlocked);
        }

        public int GetNumOfItemsInRarityLeftToUnlock(string[] rarityCodes)
        {
            return GetLockedItems(rarityCodes).Count;
        }

        /// <summary>
        /// A random item still locked among these rarities (any rarity when null), or null.
        /// </summary>
        public InventoryItem GetItemBasedOnRarity(string[] rarityCodes)
        {
            List<InventoryItem> items = GetLockedItems(rarityCodes);
            return items.Count > 0 ? items[UnityEngine.Random.Range(0, items.Count)] : null;
        }

        /// <summary>
        /// The category's items the customise screen lists: the default ones, the ones XP unlocks
        /// (locked or not) and any the player owns.
        /// </summary>
        public List<InventoryItem> GetAvailableAndUnlockedItemsForCustomisation(string category)
        {
            return MonoSingleton<InventoryItemManager>.Instance.GetAllInventoryItems().FindAll(item => item.category == category && (item.xpToUnlock > 0 || IsItemUnlocked(item)));
        }

        private List<InventoryItem> GetLockedItems(string[] rarityCodes)
        {
            // Prizes of the given rarities may be items XP never unlocks.
            List<InventoryItem> items = rarityCodes == null ? GetXPItems() : MonoSingleton<InventoryItemManager>.Instance.GetAllInventoryItems();
            return items.FindAll(item => !IsItemUnlocked(item) && (rarityCodes == null || Array.IndexOf(rarityCodes, item.rarity) >= 0));
        }

        /// <summary>
        /// The items XP unlocks, in unlock order.
        /// </summary>
        private List<InventoryItem> GetXPItems()
        {
            List<InventoryItem> items = MonoSingleton<InventoryItemManager>.Instance.GetAllInventoryItems().FindAll(item => item.xpToUnlock > 0);
            items.Sort((a, b) => a.xpToUnlock.CompareTo(b.xpToUnlock));
            return items;
        }
    }
}
