/*
 * Shows a pointing-hand overlay for a level row until the next mouse or touch press, and records
 * in saved data which row index it was shown for, so TryShow stays silent for an index already
 * seen; Show skips that check.
 */
using Core.Utils;
using UnityEngine;


public class LevelHand : MonoBehaviour
{
    [SerializeField]
    private GameObject m_visualHand;

    private int m_cellIndex;

    public void TryShow(int cellIndex)
    {
        m_cellIndex = cellIndex;
        bool hasSeenHandOfSpecialLevel = false;
        // The cell index is the suffix of the saved key, so every row index has its own seen flag.
        hasSeenHandOfSpecialLevel = SaveDataManager.GetBool("special_level_hand_level_seen_", cellIndex.ToString());

        if (m_visualHand != null && !hasSeenHandOfSpecialLevel)
        {
            Show();
        }
    }

    public void Show()
    {
        m_visualHand.SetActive(true);
    }

    void Update()
    {
        if (m_visualHand != null && m_visualHand.activeInHierarchy)
        {
            if (Input.GetMouseButtonDown(0))
            {
                m_visualHand.SetActive(false);
                SaveDataManager.SetBool("special_level_hand_level_seen_", m_cellIndex.ToString(), true);
            }
        }
    }
}
