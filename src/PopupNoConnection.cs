using Core.Localisation;
using Core.Utils;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tells the player there is no connection, or the message Init gives; OK closes it.
/// </summary>
public class PopupNoConnection : PopupBase
{
    private const string TEXT_NO_CONNECTION = "PopupNoConnection.NoConnection";

    [SerializeField]
    private Text m_text;

    protected override void Awake()
    {
        base.Awake();
        m_text.text = TextManager.Get(TEXT_NO_CONNECTION);
    }

    public void Init(string textKey)
    {
        m_text.text = TextManager.Get(textKey);
    }

    public void OnOKPressed()
    {
        Close();
    }
}
