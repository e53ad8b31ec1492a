/*
 * Offers a per-level slow down as a video reward, reading its on switch, lose threshold and
 * reappear interval from the game settings. ActivateRewards grants the slow down for the current
 * level before the connectivity check and the ad. A finished ad then fires the event, sets the
 * saved offer counter to -1 and hides the widget.
 */
using Core.Utils;
using Core.Ads;
/// <summary>
/// Slow down widget.
/// </summary>
public class SlowDownWidget : VideoRewardWidgetBase 
{
	#region private methods
	protected override int GetLoseThreshold()
	{
		LooperServerObject.LooperGameSettings gameSettings = LooperGameSettingsManager.Instance.GetGameSettings();
		return gameSettings.gameVideoRewards.slowDown.loseThreshold;
	}

	protected override bool IsActive()
	{
		LooperServerObject.LooperGameSettings gameSettings = LooperGameSettingsManager.Instance.GetGameSettings();
		return gameSettings.gameVideoRewards.slowDown.active;
	}

	protected override bool IsActivated()
	{
		// True once the current level is in the static slow-down set kept by VideoRewards.
		return VideoRewards.IsSlowDownActive(LevelManager.Instance.GetCurrentLevel());
	}

	protected override bool CanShowAd()
	{
		return AdsManager.Instance.CanShowUserRequestedAd("slowd_down_video_reward");
	}

	protected override bool TutorialCheck()
	{
		// The counter cycles as in the other reward widgets: with reappearEveryX of 4 the calls
		// return true, false, false, false, true. The -1 written after a reward keeps the result
		// false.
		int count = SaveDataManager.GetInt("slowdown_tutorial_count", 0);
		if (count == 0)
		{
			LooperServerObject.LooperGameSettings gameSettings = LooperGameSettingsManager.Instance.GetGameSettings();
			SaveDataManager.SetInt("slowdown_tutorial_count", gameSettings.gameVideoRewards.slowDown.reappearEveryX - 1);
		}
		else if (count > 0)
		{
			SaveDataManager.SetInt("slowdown_tutorial_count", count - 1);
		}
		return count == 0;
	}

	protected override void ActivateRewards()
	{
		// Okay so we give the user the slow down at first
		VideoRewards.ActivateSlowDown(LevelManager.Instance.GetCurrentLevel());
		// need to show advert
		if (UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable)
		{
			PopupBase.ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection");
		}
		else
		{
			// The level is already in the set from the call above, so ActivateSlowDown here adds
			// nothing. Only a Finished result sends the event and changes the counter and the
			// visibility.
			AdsManager.Instance.ShowUserRequestedAd((result) => 
	        {
				if (result == AdsManager.VideoResult.Finished)
				{
					VideoRewards.ActivateSlowDown(LevelManager.Instance.GetCurrentLevel());
					GameEvents.SendSlowDownActivatedEvent();
					SaveDataManager.SetInt("slowdown_tutorial_count", -1);
					m_rewardActivated = true;
					gameObject.SetActive(false);
				}
			},"slowd_down_video_reward");
		}
	}

	protected override string GetOfferedAnalytic()
	{
		return "slow_down_offered";
	}

	protected override string GetAcceptedAnalytic()
	{
		return "slow_down_accepted";
	}
	#endregion
}
