/*
 * Serves as one reusable table row that can play three roles: a world title, a row of normal level
 * cells, or a single special level cell. Each Init method first destroys the level cells built for
 * the previous role, then instantiates fresh ones under m_container, configures them with world
 * and level indices, and sets this row's RectTransform height to match the role. The row also
 * passes on requests to show its two hand overlays.
 */
using Core;
using Core.Localisation;
using System.Collections.Generic;
using Tacticsoft;
using UnityEngine;
using UnityEngine.UI;

public class LevelMetaCell : TableViewCell
{
    /// <summary>
    /// Heights applied to this row's own RectTransform; only the height changes, the width is kept.
    /// </summary>
    private const float TITLE_HEIGHT = 80f;
    private const float LEVEL_CELL_HEIGHT = 450f;
    private const float SPECIAL_LEVEL_CELL_HEIGHT = 570f;

    [SerializeField]
    private LevelSelectCellBase m_cellModel;
    [SerializeField]
    private LevelSelectCellBase m_specialLevelCell;
    [SerializeField]
    private Text m_titleText;
    [SerializeField]
    private GameObject m_titleParent;
    [SerializeField]
    private Transform m_container;
    [SerializeField]
    private LevelHand m_specialLevelHand;
    [SerializeField]
    private LevelHand m_levelHand;
    public const string TEXT_KEY = "LevelSelect.World";

    /// <summary>
    /// Level cells currently built for this row; ClearCells replaces it with a new empty list
    /// before every role change.
    /// </summary>
    private List<LevelSelectCellBase> m_levelCells;

    public void Init(int worldIndex, int firstIndex, int nCells, bool hasUnlockedAllLevels)
    {
        m_titleParent.SetActive(false);
        m_titleText.text = worldIndex.ToString();

        ClearCells();

        // Create enough cells
        if (m_levelCells != null)
        {
            for (int i = 0; i < nCells; i++)
            {
                m_levelCells.Add(Instantiate(m_cellModel, m_container) as LevelSelectCellBase);
            }
        }

        // Configure and show all level cells
        for (int i = 0; i < nCells; i++)
        {
            if (m_levelCells[i] != null)
            {
                m_levelCells[i].gameObject.SetActive(true);
                // Consecutive level indices: firstIndex 13 with nCells 3 configures cells for
                // levels 13, 14 and 15.
                m_levelCells[i].Configure(worldIndex, firstIndex + i, hasUnlockedAllLevels);
            }
        }

        RectTransform rt = this.gameObject.GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, LEVEL_CELL_HEIGHT);
    }

    public void TryShowSpecialLevelHand(int cellIndex)
    {
        m_specialLevelHand.TryShow(cellIndex);
    }

    public void TryShowNormalLevelHand()
    {
        // Unlike the special hand, this shows the hand with no saved-flag check, so it appears on
        // every call.
        m_levelHand.Show();
    }

    private void ClearCells()
    {
        // Clear all old cells
        if (m_levelCells != null)
        {
            foreach (LevelSelectCellBase it in m_levelCells)
            {
                Destroy(it.gameObject);
            }
            m_levelCells.Clear();
            m_levelCells = null;
        }
        m_levelCells = new List<LevelSelectCellBase>();
    }

    public void InitAsTitle(int id)
    {
        m_titleParent.SetActive(true);
        // The localised world text is a format string whose placeholder receives id, the one-based
        // world number.
        m_titleText.text = string.Format(TextManager.Get(LevelMetaCell.TEXT_KEY), id);

        ClearCells();

        RectTransform rt = this.gameObject.GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, LevelMetaCell.TITLE_HEIGHT);
    }

    public void InitAsSpecialLevel(int worldIndex, int firstIndex, bool hasUnlockedAllLevels)
    {
        m_titleParent.SetActive(false);

        ClearCells();

        // Create enough cells
        if (m_levelCells != null)
        {
            // A special row holds a single cell, built from m_specialLevelCell rather than
            // m_cellModel.
            m_levelCells.Add(Instantiate(m_specialLevelCell, m_container) as LevelSelectCellBase);
        }

        // Configure and show all level cells
        m_levelCells[0].gameObject.SetActive(true);
        m_levelCells[0].Configure(worldIndex, firstIndex, hasUnlockedAllLevels);

        RectTransform rt = this.gameObject.GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, LevelMetaCell.SPECIAL_LEVEL_CELL_HEIGHT);
    }

}
