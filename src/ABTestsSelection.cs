/*
 * Holds only references assigned in the Inspector for a selection screen and has no methods: a
 * cell prefab and container, analytics text and background, done button, action text, button
 * group, input field and a names label.
 */
using UnityEngine;
using UnityEngine.UI;

public class ABTestsSelection : MonoBehaviour {

	[SerializeField]
	private GameObject m_prefabSelectionCell;

	[SerializeField]
	private Transform m_cellContainers;

	[SerializeField]
	private Text m_recordAnalyticsText;

	[SerializeField]
	private Image m_recordAnalyticsBackground;

	[SerializeField]
	private Button m_doneButton;

	[SerializeField]
	private Text m_actionText;

	[SerializeField]
	private GameObject m_buttonsGroup;

	[SerializeField]
	private InputField m_clientAbInputField;

	[SerializeField]
	private Text m_allClientABTestNames;
}
