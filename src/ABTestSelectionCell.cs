/*
 * Holds serialized references to an option prefab, a name label and an option root, with no
 * behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class ABTestSelectionCell : MonoBehaviour {

	[SerializeField] 
	private GameObject m_prefabOption;

	[SerializeField] 
	private Text m_testName;

	[SerializeField] 
	private Transform m_optionItemRoot;
}
