using Core.Utils;
using UnityEngine;

/// <summary>
/// The customise button: shown once ProjectCriteria holds, with a first-time hint until the
/// customise screen has been seen.
/// </summary>
public class CustomiseButton : BaseBehaviour
{
    [SerializeField] private GameObject m_button;
    [SerializeField] private GameObject m_ftue;

    public bool FTUEIsPlaying()
    {
        return m_ftue.activeInHierarchy;
    }

    protected virtual bool ProjectCriteria()
    {
        return true;
    }

    protected void TryShow()
    {
        bool show = ProjectCriteria();
        m_button.SetActive(show);
        m_ftue.SetActive(show && !SaveDataManager.GetBool(BucketCore.HAS_SEEN_FTUE));
    }
}
