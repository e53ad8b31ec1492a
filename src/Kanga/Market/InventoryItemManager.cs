/*
 * Holds the inventory items from one GET of the market endpoint made in Init. Until that answer
 * arrives the list is empty, so every lookup finds nothing.
 */
using System.Collections.Generic;
using Core.Utils;
using KangaObjects;

namespace Kanga.Market
{
    /// <summary>
    /// Every inventory item the server knows, by code or client id.
    /// </summary>
    public class InventoryItemManager : MonoSingleton<InventoryItemManager>
    {
        public const string INVENTORY_ITEMS_ENDPOINT = "market/inventory_items";

        private List<InventoryItem> m_items = new List<InventoryItem>();

        protected override void Init()
        {
            Request request = new Request { method = "GET", endpoint = INVENTORY_ITEMS_ENDPOINT };
            // A zero cache timeout means the cache never answers onSuccess here, so the server is
            // always asked.
            MonoSingleton<Server>.Instance.QueueRequest(request, 0, null, HandleItems, null, 0);
        }

        private void HandleItems(ResponseObjectHandler objHandler)
        {
            m_items = objHandler.GetObjects<InventoryItem>();
        }

        /// <summary>
        /// Returns the held list itself, not a copy.
        /// </summary>
        public List<InventoryItem> GetAllInventoryItems()
        {
            return m_items;
        }

        public InventoryItem GetInventoryItem(string code)
        {
            return m_items.Find(item => item.code == code);
        }

        public InventoryItem GetInventoryItemWithClientID(string clientID)
        {
            return m_items.Find(item => item.clientID == clientID);
        }
    }
}
