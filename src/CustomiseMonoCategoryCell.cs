using System.Collections.Generic;
using KangaObjects;
using Tacticsoft;
using UnityEngine;

/// <summary>
/// One row of the customise table: its item cells show the items from startIndex on; the cells
/// past the end of the list are hidden.
/// </summary>
public class CustomiseMonoCategoryCell : TableViewCell
{
    [SerializeField]
    private InventoryItemCellBase[] m_cells;

    public void Init(int startIndex, int count, List<InventoryItem> items)
    {
        for (int i = 0; i < count; i++)
        {
            int index = startIndex + i;
            bool show = index < items.Count;
            m_cells[i].gameObject.SetActive(show);
            if (show)
            {
                m_cells[i].Config(items[index]);
            }
        }
    }
}
