using Core.Analytics;
using Core.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Popups
{
	public class PopupForceUpgrade : PopupBase
	{
		public const string PREFAB_NAME = "Prefabs/Popups/ForceUpgradePopup";

		/// <summary>
		/// Sends the analytics event each time the popup is created; the version string is fixed in
		/// code.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			Dispatcher.SendEvent("forced_upgrade_popup", "game_edition_version", "1.2.8.1691");
		}

		public void OnUpgradePressed()
		{
			// this behaves well both for iOS and Android. Google Play will show the game details (and the 
			// update button if one is available) and the app store will show the app's page with an Update
			// button.
			Application.OpenURL( "http://onelink.to/example" );
		}

		/// <summary>
		/// Empty override, so neither the back key nor any close path can dismiss the forced
		/// update.
		/// </summary>
		protected override void Close()
		{
			// cannot close this popup.
		}
	}
}
