/*
 * A shop cell for beat items. After the base cell is configured, it shows a VIP header for VIP
 * beats. As the cell moves between locked, unlocked and equipped, it swaps between a normal image
 * and a locked image. Equipping goes through the theme manager under the beat category, then marks
 * the cell equipped and raises an item-equipped UI event.
 */
using KangaObjects;
using UnityEngine;
using UnityEngine.UI;
using Core.Utils;

public class InventoryItemCellLooper : InventoryItemCellBase
{
	private const string BEAT_CATEGORY = "beat";
	private const string SUBS_CATEGORY = "subscription";

	// Refs
	[SerializeField] protected Image m_lockedImage;
	[SerializeField] protected GameObject m_vipHeader;

	public override void Config(InventoryItem item, bool watchVideoToEquip = false)
	{
		base.Config(item,watchVideoToEquip);

		// The cast requires the configured item info to be a BeatAccessor; any other type throws
		// InvalidCastException.
		BeatAccessor l_beatInfo = (BeatAccessor)m_itemInfo;
		// Hidden first so a reused cell does not keep the header from a previous VIP item.
		m_vipHeader.SetActive(false);
		if (l_beatInfo.isVIPBeat)
		{
			m_vipHeader.SetActive(true);
		}
	}

	protected override void SetLocked()
	{
		base.SetLocked();
		// Copies the current sprite so the locked view shows the same art.
		m_lockedImage.sprite = m_image.sprite;
		m_image.gameObject.SetActive(false);
		m_lockedImage.gameObject.SetActive(true);
		m_title.gameObject.SetActive(true);
		m_equipButton.SetActive(false);
	}

	protected override void SetUnlocked()
	{
		base.SetUnlocked();
		m_image.gameObject.SetActive(true);
		m_lockedImage.gameObject.SetActive(false);
		m_equipButton.SetActive(true);
	}

	protected override void SetEquipped()
	{
		base.SetEquipped();
		m_image.gameObject.SetActive(true);
		m_lockedImage.gameObject.SetActive(false);
		m_equipButton.SetActive(false);
	}

	protected override void EquipItem()
	{
		MonoSingleton<InventoryItemThemeManager>.Instance.EquipItem(m_item, BEAT_CATEGORY);
		SetState(CellState.EQUIPPED);
		UIEvents.SendItemEquipped(m_itemInfo);
	}
}
