using System;
using System.Collections.Generic;
using Kanga;

namespace KangaObjects
{
    /// <summary>
    /// A store product: clientID names it in the game, productID in the app store; buying it gives
    /// its inventory items.
    /// </summary>
    [Serializable]
    public class Product : ServerObjectDocument
    {
        public string clientID;
        public string productID;
        public string category;
        public string localizedPrice;
        public string[] inventoryItemCodes;

        protected override void AddMappings()
        {
            base.AddMappings();

            AddMapping<string>("client_id", () => clientID);
            AddMapping<string>("product_id", () => productID);
            AddMapping<string>("category", () => category);
            AddMapping<string>("localized_price", () => localizedPrice);
            AddMapping<string[]>("inventory_item_codes", () => inventoryItemCodes);
        }

        public List<string> GetInventoryItemCodes()
        {
            return new List<string>(inventoryItemCodes);
        }
    }
}
