/*
 * Init fills the title and body text of a popup opened through the shared popup path.
 */
using Core.Localisation;
using Core.Utils;
using KangaObjects;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Popups
{
	public class GodMessagePopup : PopupBase
	{
		public const string PREFAB_NAME = "Prefabs/Popups/GodMessagePopup";

		[SerializeField]
		private Text m_title;

		[SerializeField]
		private Text m_body;
		
		public void Init( string title, string body)
		{
			m_title.text = title;
			m_body.text = body;
		}

	}
}
