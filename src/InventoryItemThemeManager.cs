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

    private List<InventoryItemAccessor> m_accessors;

    public List<InventoryItemAccessor> GetAllAccessors()
    {
        if (m_accessors == null)
        {
            m_accessors = new List<InventoryItemAccessor>(Resources.LoadAll<InventoryItemAccessor>(ACCESSORS_FOLDER));
        }
        return m_accessors;
    }

    public InventoryItemAccessor GetItemInformation(string clientID)
    {
        return GetAllAccessors().Find(accessor => accessor.clientID == clientID);
    }

    public void EquipItem(InventoryItem item, string category)
    {
        // One flag per item of the category, so only the chosen one stays set.
        foreach (InventoryItemAccessor accessor in GetAllAccessors())
        {
            if (accessor.category == category)
            {
                SaveDataManager.SetBool(BucketXP.EQUIPPED_ITEM, accessor.clientID, accessor.clientID == item.clientID);
            }
        }
    }

    /// <summary>
    /// The equipped item of the category, else its default one.
    /// </summary>
    public InventoryItemAccessor GetCurrentlyEquippeditemFromCatagory(string category)
    {
        List<InventoryItemAccessor> accessors = GetAllAccessors().FindAll(accessor => accessor.category == category);
        InventoryItemAccessor equipped = accessors.Find(accessor => SaveDataManager.GetBool(BucketXP.EQUIPPED_ITEM, accessor.clientID));
        return equipped != null ? equipped : accessors.Find(accessor => accessor.isDefault);
    }
}
