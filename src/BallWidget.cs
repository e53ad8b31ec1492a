/*
 * Shows one ball as hidden, empty, filled or invalid by toggling its own object and two child
 * objects, so at most one child is visible.
 */
using UnityEngine;

public class BallWidget : MonoBehaviour 
{
	[SerializeField]
	private GameObject m_fill = null;

	[SerializeField]
	private GameObject m_invalid = null;

	public void SetEnabled(bool enabled)
	{
		gameObject.SetActive(enabled);
	}

	public void SetEmpty()
	{
		m_fill.SetActive(false);
		m_invalid.SetActive(false);
	}

	public void SetFilled()
	{
		m_fill.SetActive(true);
		m_invalid.SetActive(false);
	}

	public void SetInvalid()
	{
		m_fill.SetActive(false);
		m_invalid.SetActive(true);
	}
}
