/*
 * A base for reward widgets offered through a video. The widget starts hidden. Each time a level
 * finishes loading, it checks the current level, that level's saved fail count and the subclass
 * hooks. It then either shows itself, with optional tutorial hints, and sends an offered analytics
 * event, or it hides. Pressing activate runs the subclass reward and sends an accepted event, and
 * adding a ball hides the widget. With the defaults here, IsActive and CanShowAd return false, so
 * a subclass must override them for the widget ever to appear.
 */
using System.Collections.Generic;
using UnityEngine;
using Core.Utils;
using Core.Audio;
using Core.Analytics;
using Param = Core.Analytics.Dispatcher.Param;

public class VideoRewardWidgetBase : BaseBehaviour
{
    [SerializeField] private GameObject m_tutorial;
    [SerializeField] private GameObject m_arrow;

    protected bool m_rewardActivated = false;

    protected override void Awake()
	{
        base.Awake();
        // Handlers are added here and removed in OnDestroy, so they keep running while the widget
        // is inactive and can show it again.
        gameObject.SetActive(false);
        GameEvents.BallAdded += HandleBallAdded;
        GameEvents.LevelLoading += HandleLevelLoading;
	}

    private void HandleLevelLoading(bool loading)
	{
        // Checks only when loading ends, not when it starts.
        if (!loading)
		{
            DoChecks();
		}
	}

    // Use this for initialization
    protected override void Start()
	{
        base.Start();
	}

    protected override void OnDestroy()
	{
        base.OnDestroy();
        GameEvents.BallAdded -= HandleBallAdded;
        GameEvents.LevelLoading -= HandleLevelLoading;
    }

    protected virtual bool TutorialCheck()
	{
        return false;
	}

    protected virtual int GetLoseThreshold()
	{
        return 0;
	}

    protected virtual bool IsActive()
	{
        return false;
	}

    protected virtual bool IsActivated()
	{
        return false;
	}

    protected virtual bool CanShowAd()
	{
        return false;
	}

    protected virtual bool CanBeShown()
	{
        return true;
	}

    protected virtual void ActivateRewards()
	{
	}

    protected virtual string GetOfferedAnalytic()
    {
        return string.Empty;
    }

    protected virtual string GetAcceptedAnalytic()
    {
        return string.Empty;
    }

    /// <summary>
    /// The event name comes from the subclass; the default here is an empty string.
    /// </summary>
    protected void SendOfferedAnalyticEvent(int levelNumber, string levelId)
    {
        List<Param> l_params = new List<Param>();
        l_params.Add(new Param("level_number", levelNumber));
        l_params.Add(new Param("level_id", levelId));
        Dispatcher.SendEvent(GetOfferedAnalytic(), l_params.ToArray());
    }

    protected virtual void SendAcceptedAnalyticEvent(int levelNumber, string levelId)
    {
        List<Param> l_params = new List<Param>();
        l_params.Add(new Param("level_number", levelNumber));
        l_params.Add(new Param("level_id", levelId));
        Dispatcher.SendEvent(GetAcceptedAnalytic(), l_params.ToArray());
    }

    private void Show()
	{
        gameObject.SetActive(true);
        bool tutorialStatus = TutorialCheck();
        m_tutorial.SetActive(tutorialStatus);
        m_arrow.SetActive(tutorialStatus);
	}

    protected virtual void Hide()
	{
        gameObject.SetActive(false);
	}

    private void DoChecks()
	{
        int levelNumber = LevelManager.Instance.GetCurrentLevel();

        // The level number is passed as a string together with the fail-count key.
        int timesFailed = SaveDataManager.GetInt("times_level_failed", levelNumber.ToString());

        // ab testing
        int loseThreshold = GetLoseThreshold();
        bool isGroupActive = IsActive();
        bool isActivated = IsActivated();
        bool canShowAd = CanShowAd();

        // Every condition must hold: not level 0, not yet activated, group active, failures at or
        // above the threshold, m_rewardActivated false, and the subclass allows showing and an ad.
        // With a threshold of 3, two failures hide the widget.
        if (levelNumber != 0 && !isActivated && isGroupActive &&
            timesFailed >= loseThreshold && !m_rewardActivated &&
            CanBeShown() && canShowAd)
        {
            Show();
            // The level is looked up only when showing, to send its object ID with the event.
            string levelId = LevelManager.Instance.GetLevel(levelNumber).objectID;
            SendOfferedAnalyticEvent(levelNumber, levelId);
        }
        else
        {
            Hide();
        }
    }

    public void PressedActivate()
    {
        AudioManager.Instance.PlayOneShot(AudioClips.AUDIO_SFX_PRESSED_START, 2, 1.0f);
        // Hides the tutorial hints before the subclass reward runs.
        m_tutorial.SetActive(false);
        m_arrow.SetActive(false);
        ActivateRewards();
        int levelNumber = LevelManager.Instance.GetCurrentLevel();
        string levelId = LevelManager.Instance.GetLevel(levelNumber).objectID;
        SendAcceptedAnalyticEvent(levelNumber, levelId);
    }

    public void PressedGotit()
	{
        AudioManager.Instance.PlayOneShot(AudioClips.AUDIO_SFX_CONFIRM, 2, 1.0f);
        m_tutorial.SetActive(false);
        m_arrow.SetActive(false);
	}

    private void HandleLevelRestarted()
    {
        DoChecks();
    }

    private void HandleBallAdded()
    {
        // Hides only this widget; it returns only when the next check after a level load passes.
        gameObject.SetActive(false);
    }
}
