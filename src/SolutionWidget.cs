/*
 * Offers the level solution as a video reward. When subscriptions and a subscription product are
 * both enabled, it gives the solution without an ad and keeps the widget visible until the
 * solution is used. The reward sends the event, marks the level in VideoRewards, sets the saved
 * offer counter to -1 and hides the widget. The accepted analytics event also carries the player's
 * subscription status.
 */
using UnityEngine;
using System.Collections.Generic;
using Core.Utils;
using Core.Ads;
/// <summary>
/// Solution widget.
/// </summary>
public class SolutionWidget : VideoRewardWidgetBase 
{
	/// <summary>
	/// Save key for the offer counter; Reward writes -1 to it, after which TutorialCheck returns
	/// false.
	/// </summary>
	private const string KEY_TUTORIAL_COUNT = "solution_tutorial_count";
	[SerializeField]
	private GameObject m_videoIcon = null;

	#region override base metyhods
	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();
        bool subsEnabled = Core.Utils.MonoSingleton<Kanga.Market.SubscriptionManager>.Instance.GetSubscriptionEnabled();
        bool subsProdEnabled = LooperProducts.HasSubscriptionProduct();
		// Runs after base.Start and overrides the base visibility. With subscriptions on and no
		// solution yet for this level, the widget is shown with its video icon hidden.
		if( subsEnabled && subsProdEnabled && !IsActivated())
		{
			gameObject.SetActive(true);
            m_videoIcon.SetActive(false);
        }
	}

	protected override void Hide()
	{
		// After the base hide, the same subscription condition turns the object back on, so for
		// subscribers the widget stays visible until its reward is used.
		base.Hide();
        bool subsEnabled = Core.Utils.MonoSingleton<Kanga.Market.SubscriptionManager>.Instance.GetSubscriptionEnabled();
        bool subsProdEnabled = LooperProducts.HasSubscriptionProduct();
		if( subsEnabled && subsProdEnabled && !IsActivated())
		{
			gameObject.SetActive(true);
		}
	}

	/* Private methods */

	protected override int GetLoseThreshold()
	{
		LooperServerObject.LooperGameSettings gameSettings = LooperGameSettingsManager.Instance.GetGameSettings();
		return gameSettings.gameVideoRewards.solution.loseThreshold;
	}

	protected override bool IsActive()
	{
		LooperServerObject.LooperGameSettings gameSettings = LooperGameSettingsManager.Instance.GetGameSettings();
		return gameSettings.gameVideoRewards.solution.active;
	}

	protected override bool IsActivated()
	{
		return VideoRewards.IsSolutionActive(LevelManager.Instance.GetCurrentLevel());
	}

	protected override bool CanShowAd()
	{
		return AdsManager.Instance.CanShowUserRequestedAd("solution_reward");
	}

	protected override bool TutorialCheck()
	{
		// Counts down from reappearEveryX - 1 and returns true only when it reads 0.
		int count = SaveDataManager.GetInt(KEY_TUTORIAL_COUNT, 0);
		if (count == 0)
		{
			LooperServerObject.LooperGameSettings gameSettings = LooperGameSettingsManager.Instance.GetGameSettings();
			SaveDataManager.SetInt(KEY_TUTORIAL_COUNT, gameSettings.gameVideoRewards.solution.reappearEveryX - 1);
		}
		else if (count > 0)
		{
			SaveDataManager.SetInt(KEY_TUTORIAL_COUNT, count - 1);
		}
		return count == 0;
	}

	protected override void ActivateRewards()
	{
        bool subsEnabled = Core.Utils.MonoSingleton<Kanga.Market.SubscriptionManager>.Instance.GetSubscriptionEnabled();
        bool subsProdEnabled = LooperProducts.HasSubscriptionProduct();
		// The subscription check comes first, so subscribers get the reward offline and without an
		// ad.
		if( subsEnabled && subsProdEnabled)
		{
			Reward();
		}
		else if (UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable)
		{
			PopupBase.ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection");
		}
		else
		{
			AdsManager.Instance.ShowUserRequestedAd((result) => 
			{
				if (result == AdsManager.VideoResult.Finished)
				{
					Reward();
				}
			},"solution_reward");
		}
	}

	private void Reward()
	{
		GameEvents.SendSolutionActivatedEvent();
		VideoRewards.ActivateSolution(LevelManager.Instance.GetCurrentLevel());
		// Setting -1 ends the offer cycle, because TutorialCheck neither resets nor counts down a
		// negative value.
		SaveDataManager.SetInt(KEY_TUTORIAL_COUNT, -1);
		m_rewardActivated = true;
		// Once the level is in the set, IsActivated is true, so Start and Hide no longer bring the
		// widget back for that level.
		gameObject.SetActive(false);
	}

	protected override string GetOfferedAnalytic()
	{
		return "see_solution_offered";
	}

	protected override string GetAcceptedAnalytic()
	{
		return "see_solution_accepted";
	}

	/// <summary>
	/// Replaces the base accepted event with one holding the level number, the level id and a vip
	/// flag of 1 or 0 from the purchase state.
	/// </summary>
	protected override void SendAcceptedAnalyticEvent(int levelNumber, string levelId)
	{
		List<Core.Analytics.Dispatcher.Param> myList = new List<Core.Analytics.Dispatcher.Param>();
		myList.Add(new Core.Analytics.Dispatcher.Param("level_number", levelNumber));
		myList.Add(new Core.Analytics.Dispatcher.Param("level_id", levelId));
		// we want to send the vip status too
		bool vip = Core.Utils.MonoSingleton<Kanga.Market.ProductManager>.Instance.HasPurchasedSubscription();
		myList.Add(new Core.Analytics.Dispatcher.Param("vip", vip ? 1 : 0));
		Core.Analytics.Dispatcher.SendEvent(GetAcceptedAnalytic(), myList.ToArray());


	}
	#endregion
}
