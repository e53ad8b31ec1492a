using UnityEngine;

namespace UI
{
    /// <summary>
    /// Shows its spinner while a request is out.
    /// </summary>
    public class LoadingSpinnerWidget : MonoBehaviour
    {
        [SerializeField]
        private GameObject m_spinner;

        public void RequestSent()
        {
            m_spinner.SetActive(true);
        }

        public void RequestReceived(bool keepShowing)
        {
            m_spinner.SetActive(keepShowing);
        }
    }
}
