namespace UI
{
    /// <summary>
    /// A screen that shows the XP bar.
    /// </summary>
    public class XPBarScreen : Screen
    {
        [UnityEngine.SerializeField]
        protected XPBar m_XPBarGO;

        protected void HideXPBar(bool hide)
        {
            m_XPBarGO.gameObject.SetActive(!hide);
        }
    }
}
