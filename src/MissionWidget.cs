/*
 * Quest card that shows a quest's name, progress and first reward, and plays intro, outro and
 * completion animations. CreateMissionWidget loads the prefab, instantiates it under the given
 * parent, fills it through Init and announces it. A completed quest plays the completion animation
 * and sends analytics and the rewarded amount. When that animation ends, or the card is disabled
 * during it, the mission-complete event lets the handler swap quests. The swap button shows a
 * rewarded ad when online and one is available, and requests a swap only when the video finishes;
 * otherwise it shows the no-connection popup.
 */
using System;
using System.Collections.Generic;
using Core.Ads;
using Core.Analytics;
using Core.Audio;
using Core.Events;
using Core.Utils;
using Quests;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class MissionWidget : BaseBehaviour
{
	private const string REWARD_FOR_SWAP_MISSION = "swap_mission";
	private const string MISSION_WIDGET_PREFAB = "Prefabs/Widgets/MissionWidget";
	private const string ANIM_INTRO = "Intro";
	private const string ANIM_OUTRO = "Outro";
	private const string ANIM_COMPLETE = "Complete";

	private Quest						m_quest;
	private UIAnimator					m_uiAnimator;
	[SerializeField] private Text		m_descText;
	[SerializeField] private Text		m_progressText;
	[SerializeField] private Text		m_rewardText;

	public static MissionWidget CreateMissionWidget( Quest quest, Transform parent )
	{
		GameObject prefab = Resources.Load( MISSION_WIDGET_PREFAB ) as GameObject;
		GameObject go  = Instantiate( prefab, parent );
		MissionWidget missionWidget = go.GetComponent< MissionWidget >();
		missionWidget.Init ( quest );

		UIEvents.SendMissionWidgetCreatedEvent();

		return missionWidget;
	}

	protected override void Awake()
	{
		base.Awake();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	protected override void OnDisable()
	{
		base.OnDisable();

		// Disabled while the completion animation is current, the card sends the completion event
		// itself so the handler still swaps.
		if( m_uiAnimator.GetCurrentAnim() == ANIM_COMPLETE )
		{
			CompleteFinished();
		}
	}

	private void SendMissionCompleteAnalytic()
	{
		string id = m_quest != null ? m_quest.Id : "no quest"; 
		string questName = m_quest != null ? m_quest.Name : "no quest"; 
		int amount = m_quest != null && m_quest.Rewards != null && m_quest.Rewards.Length > 0 ? m_quest.Rewards[0].Ammount : 0;

		List< Dispatcher.Param > parameters = new List< Dispatcher.Param >();

		parameters.Add( new Dispatcher.Param( "mission_id", id ) );
		parameters.Add( new Dispatcher.Param( "name", questName ) );
		parameters.Add( new Dispatcher.Param( "amount", amount ) );
		parameters.Add( new Dispatcher.Param( "reward_type", "coin" ) );

		Dispatcher.SendEvent( "mission_complete", parameters.ToArray() );
	}

	public void Init( Quest quest )
	{
		m_quest = quest;
		m_descText.text = m_quest.Name;
		m_uiAnimator = GetComponent< UIAnimator >();

		if ( m_quest.IsComplete )
		{
			DoCompleteAnimation();
			int amount = m_quest.Rewards != null && m_quest.Rewards.Length > 0 ? m_quest.Rewards[0].Ammount : 0;
			SendMissionCompleteAnalytic();
			MissionEvents.SendMissionRewardedEventEvent( amount );
		}

		// IsNew is cleared after the intro so a card rebuilt for the same quest does not replay
		// it.
		if ( m_quest.IsNew )
		{
			DoIntroAnimation();
			m_quest.IsNew = false;
		}

		SubQuest subQuest = m_quest.GetSubQuest(0);
		ObjectiveTargetValue value = subQuest.GetFirstObjectiveOfType<ObjectiveTargetValue>(); 

		// Accumulative objectives show e.g. "3/10" in the progress text, or append " (3/10)" to
		// the name when the prefab has no progress text; other objectives hide the progress text.
		if( value != null && value.IsAccumulative )
		{
			if ( m_progressText != null )
			{
				m_progressText.text = value.AccumulateValue.ToString() + "/" + value.TargetValue;
			}
			else
			{
				m_descText.text += " (" + value.AccumulateValue + "/" + value.TargetValue + ")";
			}
		}
		else if ( m_progressText != null )
		{
			m_progressText.text = string.Empty;
			m_progressText.gameObject.SetActive ( false );
		}

		Quests.Reward[] rewards = quest.Rewards;
		if( rewards.Length > 0 )
		{
			m_rewardText.text = rewards[0].Ammount.ToString();
		}
		else
		{
			m_rewardText.text = string.Empty;
		}
	}

	public void PressedSwapButton()
	{
		MonoSingleton<AudioManager>.Instance.PlayOneShot ( "AUDIO_SFX_CONFIRM" );

		bool isConnected = Application.internetReachability != NetworkReachability.NotReachable;

		// Online with an ad available, the swap waits for the video; online without one, the popup
		// shows the no-ad message; offline, it opens without Init.
		if ( isConnected )
		{
			if ( MonoSingleton<AdsManager>.Instance.CanShowUserRequestedAd( REWARD_FOR_SWAP_MISSION ) )
			{
				MonoSingleton<AdsManager>.Instance.ShowUserRequestedAd( SwapMissionVideoCallback, REWARD_FOR_SWAP_MISSION );
			}
			else
			{
				PopupNoConnection popup = PopupBase.ShowPopup< PopupNoConnection >( "Prefabs/PopUps/PopUpNoConnection" );
				popup.Init( "PopupNoConnection.NoAdToShow" );
			}
		}
		else
		{
			PopupNoConnection popup = PopupBase.ShowPopup< PopupNoConnection >( "Prefabs/PopUps/PopUpNoConnection" );
		}
	}

	private void SwapMissionVideoCallback ( AdsManager.VideoResult result )
	{
		switch(result) 
		{
		// Only a finished video requests a swap; any other result leaves the mission unchanged.
		case AdsManager.VideoResult.Finished:
			MissionEvents.SendSwapMissionRequestEvent();
			break;
		}
	}



	private  void DoIntroAnimation()
	{
		m_uiAnimator.PlayAnimation( ANIM_INTRO );
	}
	
	public void DoOutroAnimation( Action callback = null )
	{
		m_uiAnimator.PlayAnimation( ANIM_OUTRO, () => {
			// Early callback added to allow replacement mission to be created during the delay
			if (callback != null)
			{
				callback();
			}
			OutroFinished();
		});
	}

	private void DoCompleteAnimation()
	{
		m_uiAnimator.PlayAnimation( ANIM_COMPLETE, CompleteFinished );
	}

	private void CompleteFinished()
	{
		MissionEvents.SendMissionCompleteAnimationDoneEvent();
	}

	private void OutroFinished()
	{
		Destroy( gameObject );
	}
}
