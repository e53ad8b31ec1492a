/*
 * Init queues one GET of the catalogue and keeps the answer's products, which the lookups by
 * client id or category search. A category counts as owned when any of its products has an app
 * store receipt. BuyProduct asks the app store directly. On success it adds one of each of the
 * product's item codes to the inventory through MutationHistoryManager, then calls the callback
 * whatever the result.
 */
using System;
using System.Collections.Generic;
using Core.Utils;
using KangaObjects;
using Services;

namespace Kanga.Market
{
    /// <summary>
    /// The store catalogue from the server, purchases through the app store, and what the player
    /// owns by the store's receipts. A successful purchase also gives the product's items.
    /// </summary>
    public class ProductManager : MonoSingleton<ProductManager>
    {
        public enum PurchaseResult
        {
            SUCCESS,
            FAILED,
        }

        public const string PRODUCTS_ENDPOINT = "market/products";
        public const string CATEGORY_NO_ADS = "no_ads";
        public const string CATEGORY_SUBSCRIPTIONS = "subscriptions";

        private List<Product> m_products = new List<Product>();

        protected override void Init()
        {
            Request request = new Request { method = "GET", endpoint = PRODUCTS_ENDPOINT };
            MonoSingleton<Server>.Instance.QueueRequest(request, 0, null, HandleProducts, null, 0);
        }

        private void HandleProducts(ResponseObjectHandler objHandler)
        {
            m_products = objHandler.GetObjects<Product>();
        }

        public Product GetProductWithClientID(string clientID)
        {
            return m_products.Find(p => p.clientID == clientID);
        }

        public List<Product> GetAllShopProducts(string category)
        {
            return m_products.FindAll(p => p.category == category);
        }

        /// <summary>
        /// The framework's subscription product, named by the game settings.
        /// </summary>
        public string GetSubscriptionProductID()
        {
            // Comes from the game settings, not from the loaded catalogue.
            return MonoSingleton<GameSettingsManager>.Instance.GetGameSettings().subscriptionSettings.productID;
        }

        public bool HasPurchasedNoAds()
        {
            return HasPurchasedCategory(CATEGORY_NO_ADS);
        }

        public bool HasPurchasedSubscription()
        {
            return HasPurchasedCategory(CATEGORY_SUBSCRIPTIONS);
        }

        public void BuyNoAds(Action<Product, PurchaseResult> callback)
        {
            // Only the first product found in the no_ads category is bought.
            BuyProduct(m_products.Find(p => p.category == CATEGORY_NO_ADS), callback);
        }

        public void BuyProduct(string clientID, Action<Product, PurchaseResult> callback)
        {
            BuyProduct(GetProductWithClientID(clientID), callback);
        }

        public void BuyProduct(Product product, Action<Product, PurchaseResult> callback)
        {
            // The store's boolean answer alone decides the result.
            PurchaseResult result = AppStore.Purchase(product.productID) ? PurchaseResult.SUCCESS : PurchaseResult.FAILED;
            if (result == PurchaseResult.SUCCESS)
            {
                // Each listed code adds a quantity of 1, so a code listed twice adds 2.
                foreach (string code in product.GetInventoryItemCodes())
                {
                    MonoSingleton<MutationHistoryManager>.Instance.DoInventoryTransaction(code, 1);
                }
            }
            // The callback also runs on failure, with the FAILED result.
            callback(product, result);
        }

        private bool HasPurchasedCategory(string category)
        {
            // Exists is false for an empty list, so before the catalogue loads no category counts
            // as purchased.
            return GetAllShopProducts(category).Exists(product => AppStore.HasReceipt(product.productID));
        }
    }
}
