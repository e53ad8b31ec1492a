/*
 * Offers a per-level helping hand as a video reward, reading its on switch, lose threshold and
 * reappear interval from the game settings. VideoRewards keeps a count of uses per level. A
 * finished ad adds one use, fires the activation event, sets the saved offer counter to -1 and
 * hides the widget.
 */
using Core.Utils;
using Core.Ads;

public class HelpingHandWidget : VideoRewardWidgetBase 
{
	#region private methods
	protected override int GetLoseThreshold()
	{
		LooperServerObject.LooperGameSettings gameSettings = LooperGameSettingsManager.Instance.GetGameSettings();
		return gameSettings.gameVideoRewards.helpingHand.loseThreshold;
	}

	protected override bool IsActive()
	{
		LooperServerObject.LooperGameSettings gameSettings = LooperGameSettingsManager.Instance.GetGameSettings();
		return gameSettings.gameVideoRewards.helpingHand.active;
	}

	/// <summary>
	/// Always false, so no level ever counts as already having the helping hand, unlike the
	/// per-level checks in the slow down and solution widgets.
	/// </summary>
	protected override bool IsActivated()
	{
		return false;
	}

	protected override bool CanShowAd()
	{
		return AdsManager.Instance.CanShowUserRequestedAd("helping_hand_video_reward");
	}

	protected override bool CanBeShown()
	{
		int level = LevelManager.Instance.GetCurrentLevel();
		int beatLength = LevelManager.Instance.GetLevel(level).beats.Length;
		// The widget can be shown only while more than two beats are left over after the uses so
		// far. With 5 beats, 2 uses leave 3 and pass; 3 uses leave 2 and fail.
		return beatLength - VideoRewards.GetHelpingHandCount(level) > 2;
	}

	protected override bool TutorialCheck()
	{
		// A stored 0 returns true and resets the counter to reappearEveryX - 1, and a positive
		// value counts down and returns false. With reappearEveryX of 3 the calls return true,
		// false, false, true. The -1 written after a reward matches neither branch, so the result
		// stays false.
		int count = SaveDataManager.GetInt("helpinghand_tutorial_count", 0);
		if (count == 0)
		{
			LooperServerObject.LooperGameSettings gameSettings = LooperGameSettingsManager.Instance.GetGameSettings();
			SaveDataManager.SetInt("helpinghand_tutorial_count", gameSettings.gameVideoRewards.helpingHand.reappearEveryX - 1);
		}
		else if (count > 0)
		{
			SaveDataManager.SetInt("helpinghand_tutorial_count", count - 1);
		}
		return count == 0;
	}

	protected override void ActivateRewards()
	{
		if (UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable)
		{
			PopupBase.ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection");
		}
		else
		{
			AdsManager.Instance.ShowUserRequestedAd((result) => 
	        {
				if (result == AdsManager.VideoResult.Finished)
				{
					VideoRewards.ActivateHelpingHand(LevelManager.Instance.GetCurrentLevel());
					GameEvents.SendHelpingHandActivatedEvent();
					SaveDataManager.SetInt("helpinghand_tutorial_count", -1);
					m_rewardActivated = true;
					gameObject.SetActive(false);
				}
			},"helping_hand_video_reward");
		}
	}

	protected override string GetOfferedAnalytic()
	{
		return "helping_hand_offered";
	}

	protected override string GetAcceptedAnalytic()
	{
		return "helping_hand_accepted";
	}
	#endregion
}
