using Core.Utils;
using Kanga.Save;

namespace Kanga
{
    /// <summary>
    /// The player's inventory: each transaction changes the saved quantity of an item.
    /// </summary>
    public class MutationHistoryManager : MonoSingleton<MutationHistoryManager>
    {
        public void DoInventoryTransaction(string itemCode, int qty)
        {
            SaveDataManager.SetInt(BucketKanga.INVENTORY_QUANTITY, itemCode, GetItemQuantity(itemCode) + qty);
        }

        public int GetItemQuantity(string itemCode)
        {
            return SaveDataManager.GetInt(BucketKanga.INVENTORY_QUANTITY, itemCode, 0);
        }
    }
}
