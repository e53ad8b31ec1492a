using System.Collections.Generic;
using Core.Utils;
using Core.XP;
using KangaObjects;
using UnityEngine;

/// <summary>
/// The item accessors (registered under Items/) and the item equipped in each category.
/// </summary>
public class InventoryItemThemeManager : MonoSingleton<InventoryItemThemeManager>
{
    private const string ACCESSORS_FOLDER = "Items";

    public List<InventoryItemAccessor> GetAllAccessors()
    {
        return new List<InventoryItemAccessor>(Resources.LoadAll<InventoryItemAccessor>(ACCESSORS_FOLDER));
    }

    public InventoryItemAccessor GetItemInformation(string clientID)
    {
        return GetAllAccessors().Find(accessor => accessor.clientID == clientID);
    }

    public void EquipItem(InventoryItem item, string category)
    {
        SaveDataManager.SetString(BucketXP.EQUIPPED_ITEM, category, item.clientID);
    }

    /// <summary>
    /// The equipped item of the category, else its default one.
    /// </summary>
    public InventoryItemAccessor GetCurrentlyEquippeditemFromCatagory(string category)
    {
        InventoryItemAccessor equipped = GetItemInformation(SaveDataManager.GetString(BucketXP.EQUIPPED_ITEM, category, null));
        return equipped != null ? equipped : GetAllAccessors().Find(accessor => accessor.category == category && accessor.isDefault);
    }
}
