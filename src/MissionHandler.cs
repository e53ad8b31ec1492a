/*
 * Keeps one quest card on screen and replaces it when the quest is swapped or its completion
 * animation finishes. Init runs when this is enabled with the quest system active, or when the
 * system activates; it picks the current quest and builds a MissionWidget under the override
 * parent or this transform. Disabling destroys the card. SwapMission resets the current quest and
 * starts the next one, either at random or by a saved index that wraps around the queued list,
 * then swaps the card. Swaps requested by the player send an analytics event first.
 */
using System.Collections.Generic;
using Core.Analytics;
using Core.Events;
using Core.Utils;
using KangaObjects;
using Quests;
using UnityEngine;

public class MissionHandler : BaseBehaviour
{
	private Quest							m_currentQuest;
	private MissionWidget					m_widget;
	[SerializeField] private bool			m_waitForOutro;
	[SerializeField] private Transform		m_overrideParentTransform;

	protected override void Awake()
	{
		base.Awake ();

		MissionEvents.MissionCompleteAnimationDone += HandleCurrentMissionCompletedAnimationFinished;
		MissionEvents.RequestedSwapMission += HandleSwapMissions;
		QuestEvents.QuestSystemActivated += QuestSystemInitialized;
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy ();

		MissionEvents.MissionCompleteAnimationDone -= HandleCurrentMissionCompletedAnimationFinished;
		MissionEvents.RequestedSwapMission -= HandleSwapMissions;
		QuestEvents.QuestSystemActivated -= QuestSystemInitialized;
	}

	protected override void OnEnable()
	{
		base.OnEnable ();

		if( Quests.QuestSystem.Instance.Active )
		{
			Init();
		}
	}

	protected override void OnDisable()
	{
		if( m_widget != null )
		{
			Destroy( m_widget.gameObject );
			m_widget = null;
		}
	}

	private void QuestSystemInitialized()
	{
		Init();
	}
	
	private void Init()
	{
		GetCurrentQuest();

		if( m_currentQuest != null )
		{
			Transform parent = m_overrideParentTransform != null ? m_overrideParentTransform : transform;
			m_widget = MissionWidget.CreateMissionWidget ( m_currentQuest, parent );
		}
	}

	// This fucntion is made to keep the first mission working as before
	private void GetCurrentQuest()
	{
		Quests.QuestSystem questSystem = Quests.QuestSystem.Instance;
		Quest quest = null;

		// With no active and no completed quests, a first quest is started and marked new so its
		// card plays the intro; otherwise the first active quest is shown, falling back to the
		// first completed one.
		if( questSystem.GetActiveQuestCount() <= 0 && questSystem.GetCompletedQuestCount() <= 0 )
		{
			if(ShouldQuestsBeRandom() )
			{
				quest = questSystem.StartRandomQuest();
			}
			else
			{
				quest = questSystem.StartQuestByIndex( GetCurrentMissionIndex() );
			}

			if( quest != null ){	
				quest.IsNew = true;
			}
		}
		else if( questSystem.GetActiveQuestCount() > 0 )
		{
			quest = questSystem.GetActiveQuest( 0 );
		}
		else
		{
			quest = questSystem.GetCompletedQuest( 0 );
		}

		m_currentQuest = quest;
	}

	public void HandleSwapMissions()
	{
		SendSwapMissionAnalytic();

		SwapMission();
	}

	public void HandleCurrentMissionCompletedAnimationFinished()
	{
		SwapMission();
	}

	private bool ShouldQuestsBeRandom()
	{
		GameSettings gameSettings = MonoSingleton<Kanga.GameSettingsManager>.Instance.GetGameSettings();

		if ( gameSettings != null && gameSettings.questSettings != null && gameSettings.questSettings.shouldQuestsBeRandom )
		{
			return true;
		}

		return false;
	}

	private int GetCurrentMissionIndex()
	{
		return SaveDataManager.GetInt( "current_quest_index", 0 );
	}

	private int IncreaseCurrentMissionIndex()
	{
		int value = GetCurrentMissionIndex();

		value++;

		// Wraps to zero at the end of the queue: with 5 queued quests, index 4 becomes 5, which
		// resets to 0.
		if( value >= Quests.QuestSystem.Instance.GetQueuedQuestListCount() )
		{
			value = 0;
		}	

		SaveDataManager.SetInt( "current_quest_index", value );

		return value;
	}
	
	private void SwapMission()
	{
		QuestSystem questSystem = Quests.QuestSystem.Instance;
		Quest newQuest = null;

		if( ShouldQuestsBeRandom() )
		{
			newQuest = questSystem.StartRandomQuest();
			questSystem.ResetQuest(m_currentQuest);
		}
		else
		{
			// The reset receives the index read before it is increased, and the new quest is
			// started from the increased index.
			questSystem.ResetQuest(m_currentQuest, GetCurrentMissionIndex());

			IncreaseCurrentMissionIndex();
			
			newQuest = questSystem.StartQuestByIndex( GetCurrentMissionIndex() );
		}

		newQuest.IsNew = true;
		m_currentQuest = newQuest;

		// With no card (disabled, or none was built) there is nothing to replace: Init builds the
		// new quest's card when this is enabled again.
		if( m_widget == null )
		{
			return;
		}

		// With m_waitForOutro the new card is built in the outro callback, just before the old
		// card destroys itself; otherwise it is built at once while the old card animates out.
		if( m_waitForOutro )
		{
			m_widget.DoOutroAnimation( () => {
				Transform parent = m_overrideParentTransform != null ? m_overrideParentTransform : transform;
				m_widget = MissionWidget.CreateMissionWidget ( newQuest, parent );
			});
		}
		else
		{
			m_widget.DoOutroAnimation( null );
			Transform parent = m_overrideParentTransform != null ? m_overrideParentTransform : transform;
			m_widget = MissionWidget.CreateMissionWidget ( newQuest, parent );
		}
	}

	private void SendSwapMissionAnalytic()
	{
		string id = m_currentQuest != null ? m_currentQuest.Id : "no quest"; 
		// Reports the first reward's amount, or 0 when there is no current quest or it has no
		// rewards.
		int amount = m_currentQuest != null && m_currentQuest.Rewards != null && m_currentQuest.Rewards.Length > 0 ? m_currentQuest.Rewards[0].Ammount : 0;

		List< Dispatcher.Param > parameters = new List< Dispatcher.Param >();

		parameters.Add( new Dispatcher.Param( "mission_id", id ) );
		parameters.Add( new Dispatcher.Param( "amount", amount ) );

		Dispatcher.SendEvent( "mission_swap", parameters.ToArray() );
	}
}
