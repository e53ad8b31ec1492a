/*
 * Config looks up the item's accessor by clientID, shows its sprite and picks one of three states,
 * which SetState passes to virtual setters that subclasses can extend. Equipping is left to the
 * subclass's EquipItem, which the equip button reaches through OnEquipPressed.
 */
using Core.Localisation;
using Core.Utils;
using Core.XP;
using KangaObjects;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A customise cell showing one item: locked (with the XP that unlocks it), unlocked (with an
/// equip button) or equipped.
/// </summary>
public abstract class InventoryItemCellBase : MonoBehaviour
{
    public enum CellState
    {
        LOCKED,
        UNLOCKED,
        EQUIPPED
    }

    private const string TITLE_LOCKED = "Customise.UnlockAtXP";

    [SerializeField] protected Image m_image;
    [SerializeField] protected Text m_title;
    [SerializeField] protected GameObject m_equipButton;

    protected InventoryItem m_item;
    protected InventoryItemAccessor m_itemInfo;

    public virtual void Config(InventoryItem item, bool watchVideoToEquip = false)
    {
        m_item = item;
        m_itemInfo = MonoSingleton<InventoryItemThemeManager>.Instance.GetItemInformation(item.clientID);
        m_image.sprite = m_itemInfo.sprite;

        // Equipped is checked first, so an equipped item never shows as merely unlocked. The theme
        // manager reports the saved choice for the category, or the category's default accessor
        // when nothing is saved.
        if (MonoSingleton<InventoryItemThemeManager>.Instance.GetCurrentlyEquippeditemFromCatagory(m_itemInfo.category) == m_itemInfo)
        {
            SetState(CellState.EQUIPPED);
        }
        else if (MonoSingleton<XPManager>.Instance.IsItemUnlocked(item))
        {
            SetState(CellState.UNLOCKED);
        }
        else
        {
            SetState(CellState.LOCKED);
        }
    }

    public void OnEquipPressed()
    {
        EquipItem();
    }

    protected void SetState(CellState state)
    {
        switch (state)
        {
            case CellState.LOCKED:
                SetLocked();
                break;
            case CellState.UNLOCKED:
                SetUnlocked();
                break;
            case CellState.EQUIPPED:
                SetEquipped();
                break;
        }
    }

    protected virtual void SetLocked()
    {
        // The localised text takes the item's xpToUnlock as its first format argument, so an item
        // needing 500 XP shows 500.
        m_title.text = string.Format(TextManager.Get(TITLE_LOCKED), m_item.xpToUnlock);
    }

    protected virtual void SetUnlocked()
    {
        m_title.gameObject.SetActive(false);
    }

    protected virtual void SetEquipped()
    {
        m_title.gameObject.SetActive(false);
    }

    protected abstract void EquipItem();
}
