/*
 * Chooses between the VIP subscription button and the customise button on the level-complete
 * screen. Start counts each showing in saved data; a non-subscriber sees the VIP button every Nth
 * showing once enough days have passed since install, and that showing resets the count.
 * Subscribing while the screen is open swaps the VIP button for the customise button.
 */
using UnityEngine;
using Core;
using Core.Utils;
using Core.Audio;
using Kanga.Market;

public class LevelCompleteScreen : MonoBehaviour 
{
	[SerializeField] private GameObject m_customiseButton;
	[SerializeField] private GameObject m_VIPButton;

	private const string ANIM_GAMEPLAYVIP = "GamePlayVIP";
	private const string ANIM_GAMEPLAYDEFAULT = "GamePlayDefault";
	
	private void Awake()
	{
		UIEvents.SubscriptionClosed += HandleSubscriptionClosed;
	}
	
	
	private void OnDestroy()
	{
		UIEvents.SubscriptionClosed -= HandleSubscriptionClosed;
	}
	
	private void HandleSubscriptionClosed()
	{
		bool subscribed = LooperProducts.HasSubscriptionProduct();
		if (subscribed)
		{
			m_VIPButton.SetActive(false);
			m_customiseButton.SetActive(true);
		}	
	}
	
	/// <summary>
	/// When the player is eligible but this is not a qualifying showing, neither button is changed
	/// here, so both keep their scene state.
	/// </summary>
	private void Start () {

		int showVIPButtonInstanceNumber = SaveDataManager.GetInt("VIP_LEVEL_COMPLETE_BUTTON_SHOW_COUNT", 0);
		showVIPButtonInstanceNumber++;
		SaveDataManager.SetInt("VIP_LEVEL_COMPLETE_BUTTON_SHOW_COUNT", showVIPButtonInstanceNumber);

		LooperServerObject.LooperGameSettings settings = LooperGameSettingsManager.Instance.GetGameSettings();
		bool subscriptionEnabled = MonoSingleton<SubscriptionManager>.Instance.GetSubscriptionEnabled();
		bool subscribed = LooperProducts.HasSubscriptionProduct();
		if (settings != null && settings.subscriptionSettings != null && settings.looperSubscriptionSettings != null && subscriptionEnabled && !subscribed)
		{	
			// With N = 3 the button can appear at counts 3, 6 and so on; once shown the count
			// resets, so the next chance is three showings later.
			if (showVIPButtonInstanceNumber % settings.looperSubscriptionSettings.showVIPButtonOnLevelCompleteEveryX == 0)
			{
				bool pastSubscribeButtonDays = MonoSingleton<UseStatsManager>.Instance.NumberOfDaysSinceInstallIgnoringTime() >= settings.subscriptionSettings.showSubscriptionButtonAfterXDays;
				
				if (pastSubscribeButtonDays) 
				{
					SaveDataManager.SetInt("VIP_LEVEL_COMPLETE_BUTTON_SHOW_COUNT", 0);
					m_VIPButton.SetActive(true);
	
					m_customiseButton.SetActive(false);
				}
			}
		}
		else
		{
			m_VIPButton.SetActive(false);
			m_customiseButton.SetActive(true);
		}	
	}
}
