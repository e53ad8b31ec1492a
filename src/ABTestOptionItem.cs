/*
 * A selectable row that shows one code string. Tapping it passes the code to the callback given in
 * Initialise and tints the background green, and Deselect turns it white again.
 */
using UnityEngine;
using UnityEngine.UI;

public class ABTestOptionItem : MonoBehaviour {

	[SerializeField] 
	private Image m_background;

	[SerializeField] 
	private Text m_text;

	private string m_code;
	private System.Action<string> m_selectedAction;
	
	public void Initialise(string code, System.Action<string> selectedAction)
	{
		m_code = code;
		m_selectedAction = selectedAction;
		m_text.text = m_code;
	}

	/// <summary>
	/// Initialise must run first, since it alone sets m_selectedAction. The callback fires before
	/// this row turns green.
	/// </summary>
	public void OnSelected()
	{
		m_selectedAction(m_code);
		Select();
	}

	public void Deselect()
	{
		m_background.color = Color.white;
	}

	public void Select()
	{
		m_background.color = Color.green;
	}
}
