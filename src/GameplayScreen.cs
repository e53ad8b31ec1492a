/*
 * Runs one attempt at a level on a UI screen. It instantiates a level object and listens to game
 * events: each added ball fills a spawn widget, the last ball starts a three-second countdown that
 * ends in a win, and a ball collision ends the game first. After a win it grants XP, saves
 * progress and any special-level reward, then moves on by button or by an auto-press bar filled in
 * Update. m_gameOver and m_complete gate these outcome paths, m_readyToFillNextLevel releases the
 * auto-press bar, and m_specialLevelCoroutine blocks the win buttons while a reward is pending.
 * Configure must run before play; restarting or advancing configures a freshly replaced game
 * screen rather than this one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Core.Utils;
using UI;
using UI.Popups;
using KangaObjects;
using Core.XP;
using Core.Events;
using Core.Localisation;
using Kanga;
using Kanga.Market;

public class GameplayScreen : XPBarScreen
{
    /// <summary>
    /// Prefab instantiated once in Awake; the resulting Level is destroyed in OnDestroy, Home or
    /// NextLevel.
    /// </summary>
    [SerializeField] GameObject m_prefabLevel;
    /// <summary>
    /// Spawn indicator widgets in spawn order. HandleBallAdded fills the widget at m_ballsSpawned,
    /// so the array needs at least as many entries as the level has spawn points.
    /// </summary>
    [SerializeField] BallWidget[] m_ballSpawns;
    [SerializeField] Text m_levelNumberUI;
    [SerializeField] Text m_countDownUI;
    [SerializeField] GameObject m_pauseUI;
    [SerializeField] GameObject m_pauseButton;
    [SerializeField] GameObject m_gameOverUI;
    [SerializeField] GameObject m_levelCompleteUI;
    [SerializeField] GameObject m_ballPillUI;
    [SerializeField] GameObject m_nextLevelUI;
    [SerializeField] DoubleXPButton m_doubleXPButton;
    [SerializeField] TimeScaleIndependentAnimation m_audioToggleAnimator;
    [SerializeField] TimeScaleIndependentAnimation m_hapticToggleAnimator;

    [SerializeField] Text xpGainedText;

    [SerializeField] UI.Screen m_rewardScreen;

    [SerializeField] LoadingSpinnerWidget m_loadingSpinnerModel;
    [SerializeField] Transform m_loadingSpinnerContainer;
    /// <summary>
    /// Created from m_loadingSpinnerModel in Awake and shown there, then hidden when a
    /// LevelLoading(false) event arrives.
    /// </summary>
    LoadingSpinnerWidget m_loadingSpinner;

    /// <summary>
    /// Auto-press progress mask for the next-level button; Update fills it when the next level is
    /// not special.
    /// </summary>
    [SerializeField] Image m_fillMaskNextLevelImage;
    /// <summary>
    /// Auto-press progress mask for the home button; Update fills it when the next level is
    /// special.
    /// </summary>
    [SerializeField] Image m_fillMaskHomeImage;

    [SerializeField] Transform m_helperButtonsContainerA;
    [SerializeField] Transform m_helperButtonsContainerB;
    /// <summary>
    /// Reparented from its scene position to container B in Awake when the settings ask for
    /// video-reward buttons on top.
    /// </summary>
    [SerializeField] Transform m_helperButtonsPack;

    [SerializeField] Transform m_crossPromoAmbientContainerGameOverWin;
    [SerializeField] GameObject m_crossPromoAmbientModel;

    /// <summary>
    /// Sound keys passed to PlayOneShot by the navigation handlers.
    /// </summary>
    const string SFX_NEXT = "MENU_START";
    const string SFX_RETRY = "MENU_SELECT";
    const string SFX_HOME = "MENU_BACK";
    const string SFX_CONTINUE = "MENU_SELECT";
    const string SFX_SELECT = "MENU_SELECT";

    /// <summary>
    /// Location detail passed to the ambient cross-promotion created on a win.
    /// </summary>
    public const string CROSS_PROMOLOCATION_GAMEOVER_WIN = "game_over_win";

    Level m_level;
    /// <summary>
    /// Server data for the level; Configure sets it, and SendGameOverEvent reads its id and beats.
    /// </summary>
    LooperServerObject.Level m_levelServer;
    /// <summary>
    /// Zero-based level index; the level label shows it plus one, and it keys the per-level fail
    /// counter.
    /// </summary>
    int m_levelNumber;
    /// <summary>
    /// Balls added in this attempt; it indexes m_ballSpawns and is reported as last_beat.
    /// </summary>
    int m_ballsSpawned;
    /// <summary>
    /// Set by the first collision in a live level; it stops the countdown from reaching the win
    /// branch.
    /// </summary>
    bool m_gameOver;
    /// <summary>
    /// Set when the countdown reaches zero; it enables the auto-press bar and keeps the spawn
    /// container hidden on re-enable.
    /// </summary>
    bool m_complete;

    /// <summary>
    /// Special levels give no XP and go through GiveSpecialLevelReward in SaveProgress.
    /// </summary>
    bool m_isCurrentLevelSpecial;

    /// <summary>
    /// Epoch milliseconds, stamped once in Awake; SendGameOverEvent reports finish minus start as
    /// time.
    /// </summary>
    long m_gamePlayStartTime;
    /// <summary>
    /// Stamped at collision, win, and when the pause menu leads to home or restart.
    /// </summary>
    long m_gamePlayFinishTime;

    /// <summary>
    /// Auto-press progress, growing from 0 until it passes 1; OnDisable resets it to 0.
    /// </summary>
    float m_fillTimer;

    /// <summary>
    /// Seconds left in the win countdown; Configure resets it to 3.
    /// </summary>
    int m_countDown = 3;

    /// <summary>
    /// Becomes true when the XP fill is skipped, the reward screen closes, or no XP is given;
    /// cleared again when the auto-press fires.
    /// </summary>
    bool m_readyToFillNextLevel;

    /// <summary>
    /// Non-null while the special reward waits to appear; the win buttons return early during that
    /// time.
    /// </summary>
    Coroutine m_specialLevelCoroutine;

    /// <summary>
    /// Reported as reboot_helper in the game-over analytics event.
    /// </summary>
    bool m_bootSpeedHelperUsed;

    /// <summary>
    /// Start of the current playing segment in epoch milliseconds, reopened on every continue,
    /// resume and segment close.
    /// </summary>
    long m_startLevelPlayingTime;
    /// <summary>
    /// Sum of closed playing segments in milliseconds; pause, collision, win and backgrounding each
    /// add the time since m_startLevelPlayingTime. Reported as time_spent.
    /// </summary>
    long m_pausedPlayingDuration;

    protected override void Awake()
    {
        base.Awake();

        m_gamePlayStartTime = Core.Utils.Date.GetEpochTimeMills();
        // Each subscription here has a matching removal in OnDestroy; without it the static events
        // would keep calling a destroyed screen.
        GameEvents.BallsCollided += HandleBallsCollided;
        GameEvents.LastBallAdded += HandleLastBallAdded;
        GameEvents.BallAdded += HandleBallAdded;
        GameEvents.HelpingHandActivated += HandleHelpingHandActivated;
        GameEvents.LevelsUpdated += HandleLevelsUpdated;
        GameEvents.LevelLoading += HandleLevelLoading;

        UIEvents.XPRewardClosed += HandleXPRewardClosed;

        XPSystemEvents.XPBarFinishedFilling += HandleXPBarFinishedFilling;

        // The level is instantiated at the scene root, not under this screen, so it has to be
        // destroyed explicitly.
        GameObject levelGO = GameObject.Instantiate(m_prefabLevel);
        m_level = levelGO.GetComponent<Level>();

        if (m_loadingSpinner == null)
        {
            m_loadingSpinner = GameObject.Instantiate(m_loadingSpinnerModel, m_loadingSpinnerContainer);
        }

        // The spinner stays visible until HandleLevelLoading receives false.
        m_loadingSpinner.RequestSent();

        LooperServerObject.LooperGameSettings settings = LooperGameSettingsManager.Instance.GetGameSettings();
        if (settings.gameVideoRewards.appearOnTop)
        {
            m_helperButtonsPack.SetParent(m_helperButtonsContainerB, false);
        } 

        // The index comes from LevelManager rather than m_levelNumber, which only Configure sets.
        int currentLevelIndex = MonoSingleton<LevelManager>.Instance.GetCurrentLevel();
        // The helper counts as used only when this level allows slowing down on resume and the
        // settings give a positive speed modifier.
        if (MonoSingleton<LevelManager>.Instance.IsLevelIndexAllowedSlowDownOnResume(currentLevelIndex) && settings.resumeLevelLostSpeedModifier > 0f)
        {
            m_bootSpeedHelperUsed = true;
        }
    }

    private void HandleLevelLoading(bool loading)
    {
        // A true value is ignored because Awake has already shown the spinner.
        if (!loading)
        {
            m_loadingSpinner.RequestReceived(false); //hide
        }
    }

    private void HandleXPBarFinishedFilling(bool goToReward)
    {
        // When goToReward is true, the bar stays held until XPRewardClosed arrives instead.
        if (!goToReward)
        {
            // user pressed the screen to skip animation
            m_readyToFillNextLevel = true;
        }
    }

    private void HandleXPRewardClosed()
    {
        // Closing the XP reward screen releases the auto-press bar.
        m_readyToFillNextLevel = true;
    }

    protected override void Start()
    {
        base.Start();
        // The XP bar stays hidden until the countdown wins the level.
        HideXPBar(true);
        // Music volume mirrors the global audio flag as full (1) or silent (0).
        m_level.SetMusicVolume(MonoSingleton<Core.Audio.AudioManager>.Instance.AudioEnabled ? 1 : 0);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GameEvents.BallsCollided -= HandleBallsCollided;
        GameEvents.LastBallAdded -= HandleLastBallAdded;
        GameEvents.BallAdded -= HandleBallAdded;
        GameEvents.HelpingHandActivated -= HandleHelpingHandActivated;
        GameEvents.LevelsUpdated -= HandleLevelsUpdated;
        GameEvents.LevelLoading -= HandleLevelLoading;

        UIEvents.XPRewardClosed -= HandleXPRewardClosed;

        XPSystemEvents.XPBarFinishedFilling -= HandleXPBarFinishedFilling;

        // Unity treats a destroyed object as null, so a level already destroyed by Home or
        // NextLevel is skipped here.
        if (m_level != null)
        {
            GameObject.Destroy(m_level.gameObject);
            m_level = null;
        }
    }

    /// <summary>
    /// Hides the level while another screen covers this one. Zeroing the fill timer makes the
    /// auto-press bar start over on return.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();
        m_level.EnableTrackAndBalls(false);
        m_level.EnableSpawnContainter(false);
        m_fillTimer = 0;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        m_level.EnableTrackAndBalls(true);
        // The spawn container returns only for a level that is not complete.
        m_level.EnableSpawnContainter(!m_complete);
    }

    /// <summary>
    /// Marks the last helping-hand-count spawn widgets invalid, matching the spawn points the
    /// helper removes.
    /// </summary>
    private void HandleHelpingHandActivated()
    {
        MonoSingleton<Core.Audio.AudioManager>.Instance.PlayOneShot(AudioClips.HELPING_HAND_REMOVES, 2);
        int spawnedPoints = m_level.GetNumSpawnPoints();

        for (int i = 1; i <= VideoRewards.GetHelpingHandCount(m_levelNumber); i++)
        {
            // spawnPoints are reversed of spawnedPoints
            int widgetIndex = spawnedPoints - i;
            m_ballSpawns[widgetIndex].SetInvalid();
        }
    }

    void HandleLevelsUpdated()
    {

    }

    /// <summary>
    /// Flips the global audio flag, plays a transition animation whose callback settles on the
    /// steady On or Off state, then updates music volume to match.
    /// </summary>
    public void ToggleAudio()
    {
        if (MonoSingleton<Core.Audio.AudioManager>.Instance.AudioEnabled)
        {
            MonoSingleton<Core.Audio.AudioManager>.Instance.PlayOneShot(AudioClips.MENU_TOGGLE_OFF, 2);
            MonoSingleton<Core.Audio.AudioManager>.Instance.SetAudioEnable(false);
            m_audioToggleAnimator.Play("AudioOnToOff", ToggleAudioOffAnimFinished);
        }
        else
        {
            MonoSingleton<Core.Audio.AudioManager>.Instance.PlayOneShot(AudioClips.MENU_TOGGLE_ON, 2);
            MonoSingleton<Core.Audio.AudioManager>.Instance.SetAudioEnable(true);
            m_audioToggleAnimator.Play("AudioOffToOn", ToggleAudioOnAnimFinished);
        }
        m_level.SetMusicVolume(MonoSingleton<Core.Audio.AudioManager>.Instance.AudioEnabled ? 1 : 0);
    }
    
    void ToggleAudioOffAnimFinished()
    {
        m_audioToggleAnimator.Play("AudioOff", null);
    }
    
    void ToggleAudioOnAnimFinished()
    {
        m_audioToggleAnimator.Play("AudioOn", null);
    }

    /// <summary>
    /// Wrapped around interstitial ads: true before showing one, false in its completion callback.
    /// </summary>
    public void SilenceGameAudio( bool silence )
    {
        if (silence)
        {
            MonoSingleton<Core.Audio.AudioManager>.Instance.MuteForAds();
            m_level.EnableAudioSources(false);
        }
        else
        {
            MonoSingleton<Core.Audio.AudioManager>.Instance.UpdateChannels();
            m_level.EnableAudioSources(true);
        }
    }

    public void OnHapticPressed()
    {
        // Toggles first, then reads the new state to pick the feedback and animation.
        MonoSingleton<HapticFeedbackManager>.Instance.SetHapticEnable(!MonoSingleton<HapticFeedbackManager>.Instance.HapticEnabled);

        if (MonoSingleton<HapticFeedbackManager>.Instance.HapticEnabled)
        {
            HapticFeedbackManager.SELECTION_HAPTIC.Trigger();
            MonoSingleton<Core.Audio.AudioManager>.Instance.PlayOneShot(AudioClips.MENU_TOGGLE_ON, 2);
            m_hapticToggleAnimator.Play("HapticOffToOn", ToggleHapticOnAnimFinished);
        }
        else
        {
            MonoSingleton<Core.Audio.AudioManager>.Instance.PlayOneShot(AudioClips.MENU_TOGGLE_OFF, 2);
            m_hapticToggleAnimator.Play("HapticOnToOff", ToggleHapticOffAnimFinished);
        }
    }

    void ToggleHapticOffAnimFinished()
    {
        m_hapticToggleAnimator.Play("HapticOff", null);
    }

    void ToggleHapticOnAnimFinished()
    {
        m_hapticToggleAnimator.Play("HapticOn", null);
    }

    /// <summary>
    /// Shows the steady haptic state without a transition, used when the pause menu opens.
    /// </summary>
    void SetHapticButtonState()
    {
        bool hapticOn = MonoSingleton<HapticFeedbackManager>.Instance.HapticEnabled;

        if (hapticOn)
        {
            m_hapticToggleAnimator.Play("HapticOn", null);
        }
        else
        {
            m_hapticToggleAnimator.Play("HapticOff", null);
        }
    }

    void ShowPauseMenu()
    {
        m_pauseUI.SetActive(true);

        // Freezing time scale stops WaitForSeconds-based coroutines such as the countdown until a
        // handler sets it back to 1.
        SetTimeScale(0);

        MonoSingleton<Core.Audio.AudioManager>.Instance.PlayOneShot(AudioClips.AUDIO_SFX_POPUP_APPEARS, 2);

        if (MonoSingleton<Core.Audio.AudioManager>.Instance.AudioEnabled) m_audioToggleAnimator.Play("AudioOn", null);
        else                                m_audioToggleAnimator.Play("AudioOff", null);

        // The haptic toggle is hidden outright on devices without haptic support.
        if( MonoSingleton<HapticFeedbackManager>.Instance.DeviceSupportsHaptic() )
            SetHapticButtonState();
        else
            m_hapticToggleAnimator.gameObject.SetActive(false);
    }

    public void HandleBallsCollided()
    {
        // Only the first collision in a level that is neither won nor lost counts; later
        // collisions are ignored.
        if (!m_complete && !m_gameOver && !m_gameOver)
        {

            m_gamePlayFinishTime = Core.Utils.Date.GetEpochTimeMills();

            // Closes the current playing segment so time_spent excludes the time after the loss.
            m_pausedPlayingDuration += Core.Utils.Date.GetEpochTimeMills() - m_startLevelPlayingTime;
            m_startLevelPlayingTime = Core.Utils.Date.GetEpochTimeMills();

            // Fail count stored per level index under the times_level_failed key; a missing entry
            // starts at 0.
            int timesFailed = SaveDataManager.GetInt("times_level_failed", m_levelNumber.ToString(), 0);
            SaveDataManager.SetInt("times_level_failed", m_levelNumber.ToString(), timesFailed + 1);

            MonoSingleton<LevelManager>.Instance.RecordLevelLostIfNotCompleted(m_levelNumber);

            m_gameOver = true;
            m_countDownUI.gameObject.SetActive(false);
            // Stops the countdown so a win cannot follow the loss; any other coroutine on this
            // screen is stopped too.
            StopAllCoroutines();

            StartCoroutine(DelayedGameOverScreen());
        }
    }

    public IEnumerator DelayedGameOverScreen()
    {
        LooperServerObject.LooperGameSettings settings = LooperGameSettingsManager.Instance.GetGameSettings();
        // The delay comes from settings and uses scaled time.
        yield return new WaitForSeconds(settings.gameOverDelay);

        CreateLevelFailedPopup();
    }

    void CreateLevelFailedPopup()
    {
        // ShowPopup may return null, so Init runs only when a popup was created.
        LevelFailedPopUp popUp = PopupBase.ShowPopup<LevelFailedPopUp>("Prefabs/Popups/LevelFailed");

        if (popUp != null)
        {
            popUp.Init(this);
        }

        MonoSingleton<SpecialOfferManager>.Instance.TryShowSpecialOfferAtLocation("location_level_lose_screen");
    }

    /// <summary>
    /// The final ball starts the countdown that decides the win.
    /// </summary>
    public void HandleLastBallAdded()
    {
        m_countDownUI.gameObject.SetActive(true);
        StartCoroutine(CountDown());

        if (Core.Utils.SlowDeviceCheck.IsCheckNeeded())
        {
            SlowDeviceCheck.StartCheck(false);
        }
    }

    public void HandleBallAdded()
    {
        // The widget is indexed before the increment, so the first ball fills widget 0.
        m_ballSpawns[m_ballsSpawned].SetFilled();

        m_ballsSpawned++;

        MonoSingleton<Core.Audio.AudioManager>.Instance.PlayOneShot(AudioClips.INGAME_SPAWN_BEAT, 2);
    }

    /// <summary>
    /// Counts 3, 2, 1 with one beep and a one-second scaled wait each; after the third wait
    /// m_countDown is 0 and the win branch runs, about three seconds after the last ball.
    /// </summary>
    IEnumerator CountDown()
    {
        while (m_countDown > 0 && !m_gameOver)
        {
            
            m_countDownUI.text = m_countDown.ToString();

            MonoSingleton<Core.Audio.AudioManager>.Instance.PlayOneShot(AudioClips.INGAME_COUNTDOWN_BEEP, 2);

            yield return new WaitForSeconds(1.0f);

            m_countDown--;

            // Re-checking m_gameOver after the wait keeps a collision during that second from
            // producing a win.
            if (m_countDown == 0 && !m_gameOver)
            {
                // Closes the playing segment at the moment of winning.
                m_pausedPlayingDuration += Core.Utils.Date.GetEpochTimeMills() - m_startLevelPlayingTime;
                m_startLevelPlayingTime = Core.Utils.Date.GetEpochTimeMills();

                m_gamePlayFinishTime = Core.Utils.Date.GetEpochTimeMills();

                m_levelCompleteUI.SetActive(true);
                m_ballPillUI.SetActive(false);
                m_countDownUI.gameObject.SetActive(false);

                // m_complete is set before events fire and before the XP coroutine starts, so
                // Update and the handlers see a finished level.
                m_complete = true;

                MonoSingleton<LevelManager>.Instance.PlayWinSFX();

                GameEvents.SendLevelCompletedEvent();

                IncreaseChallengesComplete();

                // The XP bar is shown now, and XP is given a frame later by OneFrameDelayedXP.
                HideXPBar(false); 

                StartCoroutine(OneFrameDelayedXP());

                GenerateCrossPromotion(m_crossPromoAmbientContainerGameOverWin, CROSS_PROMOLOCATION_GAMEOVER_WIN);

                m_levelNumberUI.gameObject.SetActive(false);
                if (m_pauseButton != null) m_pauseButton.SetActive(false);

                // Bumps the challenges_beaten counter and fires the completed-challenge trigger
                // with the new total.
                TryShowRateUs();

                // Special offers and the subscription popup are tried only when no popup is
                // already showing.
                if (!PopupBase.IsTherePopupActive())
                {
                    bool specialOfferCanBeShown = MonoSingleton<SpecialOfferManager>.Instance.TryShowSpecialOfferAtLocation("location_level_win_screen", false);
                    bool isLooperShowing = false;

                    // Special Offers take priority over Pop ups, so we don't want to show a Looper Pop Up as well
                    if (!specialOfferCanBeShown)
                    {
                        isLooperShowing = LooperPopUpSubscription.CheckLooperShowPopUp();
                    }
                }
            }
        }
    }

    void IncreaseChallengesComplete()
    {
        // A counter separate from the challenges_beaten counter used by TryShowRateUs; a missing
        // value starts at 0.
        int challenges = SaveDataManager.GetInt("CHALLENGES_COMPLETED", 0);
        challenges++;

        SaveDataManager.SetInt("CHALLENGES_COMPLETED", challenges);
    }

    private void GenerateCrossPromotion(Transform parent, string locationString)
    {
        // Availability is checked for the ambient location; locationString is only passed through
        // to the created widget.
        bool canShowCrossPromo = MonoSingleton<CrossPromotionManager>.Instance.CanShowCrossPromotionAtLocation(CrossPromotionLocations.AMBIENT);

        if (m_crossPromoAmbientModel != null && canShowCrossPromo)
        {
            GameObject crossPromoGO = GameObject.Instantiate(m_crossPromoAmbientModel, parent);

            CrossPromotionAmbient ambient = crossPromoGO.GetComponent<CrossPromotionAmbient>();
            ambient.Init(CrossPromotionLocations.AMBIENT, locationString);
        }
    }

    /// <summary>
    /// Drives the auto-press bar after a win. nextLevelAutoPressTime is in milliseconds: 4000 gives
    /// 4 s and 0.25 fill per second, so at 60 fps each frame adds about 0.0042 and the press fires
    /// on the first frame after the timer passes 1. Zero turns auto-press off and shows a full
    /// mask. Filling pauses while any popup is active, and deltaTime is scaled, so a zero time
    /// scale also holds it.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        long forceNextLevelTime = LooperGameSettingsManager.Instance.GetGameSettings().nextLevelAutoPressTime;
        bool nextLevelSpecial = IsNextLevelSpecial();

        // Before a special level the bar presses Home, which leads to level select with that level
        // unlocking.
        if (nextLevelSpecial)
        {
            if (forceNextLevelTime == 0)
            {
                m_fillMaskHomeImage.fillAmount = 1;
                return;
            }

            if (m_complete && m_readyToFillNextLevel)
            {
                float timeInSeconds = forceNextLevelTime / 1000.0f;
                float fillAmountPerSecond = 1.0f / timeInSeconds;

                if (!PopupBase.IsTherePopupActive())
                {
                    // Once the timer passes 1, the auto press fires once; the bar waits again for
                    // the XP bar or the reward screen to release it.
                    if (m_fillTimer > 1.0f)
                    {
                        // The flag is cleared before pressing so later frames do not fire the
                        // press again.
                        m_readyToFillNextLevel = false;
                        Win_OnHomePressed(true);
                    }
                    else
                    {
                        m_fillTimer += Time.deltaTime * fillAmountPerSecond;
                        m_fillMaskHomeImage.fillAmount = Mathf.Min(m_fillTimer, 1.0f);
                    }
                }
            }
        }
        else
        {
            if (forceNextLevelTime == 0)
            {
                m_fillMaskNextLevelImage.fillAmount = 1;
                return;
            }

            if (m_complete && m_readyToFillNextLevel)
            {
                float timeInSeconds = forceNextLevelTime / 1000.0f;
                float fillAmountPerSecond = 1.0f / timeInSeconds;

                if (!PopupBase.IsTherePopupActive())
                {
                    if (m_fillTimer > 1.0f)
                    {
                        m_readyToFillNextLevel = false;
                        Win_OnNextLevelPressed(true);
                    }
                    else
                    {
                        m_fillTimer += Time.deltaTime * fillAmountPerSecond;
                        m_fillMaskNextLevelImage.fillAmount = Mathf.Min(m_fillTimer, 1.0f);
                    }
                }
            }
        }
    }

    IEnumerator OneFrameDelayedXP()
    {
        // Yielding to the next frame also delays SaveProgress.
        yield return null;//wait one frame to make the widget open first if needed

        // If no XP is given there is no fill animation to wait for, so the bar is released at
        // once.
        if (!TryGiveXP())
        {
            // this level does not give XP - the fill animation is not needed
            m_readyToFillNextLevel = true;
        }

        // This runs after TryGiveXP, so its completed-before check happens before this level is
        // saved as completed.
        SaveProgress();
    }

    /// <summary>
    /// Returns true only when XP is actually granted. All items unlocked, a special level, an
    /// earlier completion of this level, or zero XP each give false.
    /// </summary>
    private bool TryGiveXP()
    {
        if (MonoSingleton<Core.XP.XPManager>.Instance.HasUnlockedAllItems() || m_isCurrentLevelSpecial)
        {
            xpGainedText.gameObject.SetActive(false);
            return false;
        }
        else if (!MonoSingleton<LevelManager>.Instance.HasCompletedLevelPreviously(m_levelNumber))
        {
            // The XP amount comes from LevelManager's current level, not from m_levelNumber.
            int newXP = MonoSingleton<LevelManager>.Instance.GetXPForCurrentLevel();

            if (newXP > 0)
            {
                m_doubleXPButton.Config(newXP, OnDoubleXPPressed);
                xpGainedText.gameObject.SetActive(true);
                // The localised format string takes the XP amount as its argument.
                xpGainedText.text = string.Format(TextManager.Get("Generic.AddXP"), newXP);

                MonoSingleton<Core.XP.XPManager>.Instance.GiveXP(newXP);
                return true;
            }
        }

        return false;
    }

    void OnDoubleXPPressed()
    {
    }

    /// <summary>
    /// Special levels grant their reward before being marked complete; standard levels go through
    /// LevelManager.
    /// </summary>
    void SaveProgress()
    {
        if (m_isCurrentLevelSpecial)
        {
            GiveSpecialLevelReward();

            LooperSaveManager.SetSpecialLevelComplete(m_levelNumber);
        }
        else
        {
            MonoSingleton<LevelManager>.Instance.CompletedLevel(m_levelNumber);
        }

        // A special next level is stored as available-but-locked and also marked unlocked in
        // LevelManager.
        if (IsNextLevelSpecial())
        {
            LooperSaveManager.SetSpecialLevelAvailableLocked(m_levelNumber + 1);
            MonoSingleton<LevelManager>.Instance.SetNextLevelUnlocked(m_levelNumber + 1);
        }
    }

    bool IsNextLevelSpecial()
    {
        // Special status is looked up for the index after the current one.
        return MonoSingleton<LevelManager>.Instance.IsLevelSpecial(m_levelNumber + 1);
    }

    void TryShowRateUs()
    {
        // A missing value starts at 0, so the first win fires the trigger with 1.
        int challenges = SaveDataManager.GetInt("challenges_beaten", 0);
        challenges++;
        SaveDataManager.SetInt("challenges_beaten", challenges);

        MonoSingleton<MenuObserver>.Instance.FireTrigger(MenuObserver.Triggers.COMPLETED_CHALLENGE, challenges);
    }

    /// <summary>
    /// Resets all per-attempt state and starts a new playing segment. SetUpLevel calls it on the
    /// screen returned by ReplaceScreen.
    /// </summary>
    public void Configure(int levelNumber, LooperServerObject.Level level, bool specialLevel)
    {
        m_pausedPlayingDuration = 0;
        m_startLevelPlayingTime = Core.Utils.Date.GetEpochTimeMills();

        m_levelNumberUI.gameObject.SetActive(true);
        // The index is zero-based, so level 0 is displayed as 1.
        m_levelNumberUI.text = string.Format(TextManager.Get("GameplayScreen.Level"), (levelNumber + 1).ToString());

        if (m_pauseButton != null) m_pauseButton.SetActive(true);

        m_levelNumber = levelNumber;
        m_levelServer = level;
        m_isCurrentLevelSpecial = specialLevel;

        m_level.Init(m_levelServer);

        int spawnPoints = m_level.GetNumSpawnPoints();
        // Widgets beyond the level's spawn count are disabled. Every widget from index spawnPoints
        // minus the helping-hand count upward is invalid. Example: 5 spawn points and a count of 1
        // make index 4 invalid, as well as any disabled widgets after it.
        for (int i = 0; i < m_ballSpawns.Length; i++)
        {
            m_ballSpawns[i].SetEnabled(i < spawnPoints);
            m_ballSpawns[i].SetEmpty();

            // helping hand, set spawn radar off
            if (i >= spawnPoints - VideoRewards.GetHelpingHandCount(m_levelNumber))
            {
                m_ballSpawns[i].SetInvalid();
            }
        }

        m_pauseUI.SetActive(false);
        m_gameOverUI.SetActive(false);
        m_countDownUI.gameObject.SetActive(false);
        m_levelCompleteUI.SetActive(false);
        m_ballPillUI.SetActive(true);

        m_ballsSpawned = 0;
        m_countDown = 3;

        m_gameOver = false;
        m_complete = false;
        // With no valid next level, or at the last standard level of the world, the next-level
        // button is hidden and the parent's first child moves to the end of the sibling order.
        if (!MonoSingleton<LevelManager>.Instance.IsLevelValid(levelNumber + 1) || MonoSingleton<LevelManager>.Instance.IsLevelIndexLastStandardLevelInWorld(levelNumber))
        {
            m_nextLevelUI.SetActive(false);
            m_nextLevelUI.transform.parent.GetChild(0).SetAsLastSibling();
        }

        GameEvents.SendLevelStartedEvent();

        HideXPBar(true);
    }

    public void OnPausePressed()
    {
        ShowPauseMenu();

        // Closes the playing segment; OnContinuePressed opens the next one.
        m_pausedPlayingDuration += Core.Utils.Date.GetEpochTimeMills() - m_startLevelPlayingTime;
        m_startLevelPlayingTime = Core.Utils.Date.GetEpochTimeMills();
    }

    public void OnScreenPressed()
    {
        // Each screen tap asks the level to spawn a ball.
        m_level.Spawn();
    }

    public int GetLevelNumber()
    {
        return m_levelNumber;
    }

    void SetUpLevel (int levelNum)
    {
        // Configures the new game screen returned by ReplaceScreen, not this instance; only
        // levelNum carries over.
        GameplayScreen gameplayscreen = (GameplayScreen)LooperScreenManager.ReplaceScreen(LooperScreenManager.Screen.GAME_SCREEN);
        LooperServerObject.Level sLevel = MonoSingleton<LevelManager>.Instance.GetLevel(levelNum);
        bool isSpecial = MonoSingleton<LevelManager>.Instance.IsLevelSpecial(levelNum);
        gameplayscreen.Configure(levelNum, sLevel, isSpecial);
    }

    public void Restart()
    {
        // Time scale is restored because restarting from the pause menu leaves it at 0.
        SetTimeScale(1f);

        MonoSingleton<Core.Audio.AudioManager>.Instance.PlayOneShot(SFX_SELECT, 2);
        
        SetUpLevel(m_levelNumber);
    }

    public void Home()
    {
        // The navigation runs in the callback that InterruptBar receives, so the XP bar animation
        // is interrupted first.
        m_XPBarGO.InterruptBar(()=>
        {
            SetTimeScale(1f);

            MonoSingleton<Core.Audio.AudioManager>.Instance.PlayOneShot(SFX_HOME, 2);
            
            // After a win before a special level, the level select screen plays that level's
            // unlock. It is the screen below when the stack holds more than one, and replaces this
            // screen otherwise.
            if (IsNextLevelSpecial() && m_complete)
            {
                LevelSelectScreenLooper levelSelectScreen;

                if (MonoSingleton<ScreenManager>.Instance.GetScreenStackCount() > 1)
                {
                    LooperScreenManager.PopScreen();

                    UI.Screen screen = MonoSingleton<ScreenManager>.Instance.GetCurrentScreen();
                    levelSelectScreen = screen.GetComponent<LevelSelectScreenLooper>();
                }
                else
                {
                    UI.Screen newScreen = LooperScreenManager.ReplaceScreen(LooperScreenManager.Screen.LEVEL_SELECT_SCREEN);
                    levelSelectScreen = newScreen.GetComponent<LevelSelectScreenLooper>();
                }

                if (levelSelectScreen != null)
                {
                    levelSelectScreen.SpecialLevelUnlock(m_levelNumber + 1);
                }

            }
            else if (MonoSingleton<ScreenManager>.Instance.GetScreenStackCount() > 1)
            {
                LooperScreenManager.PopScreen();
            }
            else
            {
                LooperScreenManager.ReplaceScreen(LooperScreenManager.Screen.START_SCREEN);
            }
            // The level object is destroyed here because this screen leaves without being
            // reconfigured.
            GameObject.Destroy(m_level.gameObject);
        }, true);
    }

    /// <summary>
    /// Leaving from the pause menu counts as a failure: analytics status failed and a lower dynamic
    /// difficulty, before the interstitial.
    /// </summary>
    public void Pause_OnHomePressed()
    {
        m_gamePlayFinishTime = Core.Utils.Date.GetEpochTimeMills();
        SendGameOverEvent("failed", "pause", "home");
        LooperSaveManager.DecreaseDynamicDifficulty();

        MonoSingleton<Core.Audio.AudioManager>.Instance.PlayOneShot(SFX_SELECT, 2);
        
        SilenceGameAudio(true);

        GameSettingsUtils.ShowGameInterstitial("pause_home", () =>
        {
            SilenceGameAudio(false);
            Home(); 
        } );

    }
    /// <summary>
    /// auto is true when Update's auto-press bar fires, and only changes the reported next_option.
    /// </summary>
    public void Win_OnHomePressed( bool auto )
    {
        if (m_specialLevelCoroutine != null)
            return;

        SendGameOverEvent("complete", "complete", auto ? "auto_home" : "home");
        // Difficulty rises as soon as the button is pressed, before the ad and navigation.
        LooperSaveManager.IncreaseDynamicDifficulty();

        MonoSingleton<Core.Audio.AudioManager>.Instance.PlayOneShot(SFX_SELECT, 2);
        
        SilenceGameAudio( true );

        GameSettingsUtils.ShowGameInterstitial("you_win_home", () =>
        {
            SilenceGameAudio(false);
            Home();        
        });
    }

    public void Pause_OnRestartPressed()
    {
        m_gamePlayFinishTime = Core.Utils.Date.GetEpochTimeMills();
        SendGameOverEvent("failed", "pause", "retry");
        LooperSaveManager.DecreaseDynamicDifficulty();

        MonoSingleton<Core.Audio.AudioManager>.Instance.PlayOneShot(SFX_SELECT, 2);
        SilenceGameAudio(true);

        GameSettingsUtils.ShowGameInterstitial("pause_restart", () =>
        {
            SilenceGameAudio(false);
            Restart();
        });

        // The fail count rises right away, before the interstitial callback restarts the level.
        int retryFailCount = SaveDataManager.GetInt("times_level_failed", m_levelNumber.ToString(), 0);
        SaveDataManager.SetInt("times_level_failed", m_levelNumber.ToString(), retryFailCount + 1);
    }

    /// <summary>
    /// Replaying a won level sends analytics but leaves dynamic difficulty unchanged.
    /// </summary>
    public void Win_OnRestartPressed()
    {
        if (m_specialLevelCoroutine != null)
            return;

        SendGameOverEvent("complete", "complete", "retry");
        MonoSingleton<Core.Audio.AudioManager>.Instance.PlayOneShot(SFX_SELECT, 2);
        
        m_XPBarGO.InterruptBar(() => {
            SilenceGameAudio(true);
            GameSettingsUtils.ShowGameInterstitial("you_win_restart", () => {
                SilenceGameAudio(false);
                Restart();
            });
        }, true);
    }


    public void OnCustomisePressed()
    {
        if (m_specialLevelCoroutine != null)
            return;

        m_XPBarGO.InterruptBar(() => {
            Core.Analytics.Dispatcher.SendEvent("cosmetics_pressed");
            MonoSingleton<Core.Audio.AudioManager>.Instance.PlayOneShot(SFX_SELECT, 2);

            // The level is hidden before the customization screen is pushed, since the level
            // object is not a child of this screen.
            m_level.EnableTrackAndBalls(false);
            m_level.EnableSpawnContainter(false);
            LooperScreenManager.PushScreen(LooperScreenManager.Screen.CUSTOMIZATION_SCREEN);
        }, true);
    }

    /// <summary>
    /// Restores the level as OnEnable does, keeping the spawn container hidden after a win.
    /// </summary>
    void OnCustomiseClose()
    {
        m_level.EnableTrackAndBalls(true);
        m_level.EnableSpawnContainter(!m_complete);
    } 

    public void OnContinuePressed()
    {
        SetTimeScale(1f);

        MonoSingleton<Core.Audio.AudioManager>.Instance.PlayOneShot(SFX_CONTINUE, 2);
        
        m_pauseUI.SetActive(false);

        // Opens a new playing segment after the pause menu closed the previous one.
        m_startLevelPlayingTime = Core.Utils.Date.GetEpochTimeMills();
    }

    /// <summary>
    /// On resume the segment is reopened even when the pause did not close one, so background time
    /// is never counted.
    /// </summary>
    public void OnApplicationPause(bool paused)
    {
        bool isTutorialCompleted = SaveDataManager.GetBool("tutorial_completed", false);
        if (paused)
        {
            // Backgrounding only auto-pauses a live game after the tutorial that the pause menu has
            // not already paused, and only then is the elapsed segment counted.
            if (!m_gameOver && !m_complete && isTutorialCompleted && !m_pauseUI.activeSelf)
            {
                m_pauseUI.SetActive(true);
                SetTimeScale(0f);

                m_pausedPlayingDuration += Core.Utils.Date.GetEpochTimeMills() - m_startLevelPlayingTime;
                m_startLevelPlayingTime = Core.Utils.Date.GetEpochTimeMills();
            }
        }
        else
        {
            m_startLevelPlayingTime = Core.Utils.Date.GetEpochTimeMills();
        }
    }

    #region TESTING PURPOSE ONLY
    public void OnSkipLevelPressed()
    {
        m_levelNumber++;
        SetUpLevel(m_levelNumber);
    }
    #endregion

    /// <summary>
    /// Every pause path and every exit that follows a pause goes through here to set the global
    /// time scale.
    /// </summary>
    void SetTimeScale(float time)
    {
        Time.timeScale = time;
    }

    /// <summary>
    /// The default auto = false is what a button press uses; Update passes true.
    /// </summary>
    public void Win_OnNextLevelPressed( bool auto = false )
    {
        if (m_specialLevelCoroutine != null)
            return;

        MonoSingleton<Core.Audio.AudioManager>.Instance.PlayOneShot(SFX_SELECT, 2);
        
        m_XPBarGO.InterruptBar(() =>
        {
            SendGameOverEvent("complete", "complete", auto ? "auto_next_level" : "next_level");

            SilenceGameAudio(true);

            GameSettingsUtils.ShowGameInterstitial("you_win_next_level", () =>
            {
                SilenceGameAudio(false);
                NextLevel();
            });
        }, true);
    }

    void NextLevel()
    {
        // Dynamic difficulty rises after the ad has finished.
        MonoSingleton<Core.Audio.AudioManager>.Instance.PlayOneShot(SFX_NEXT, 2);

        LooperSaveManager.IncreaseDynamicDifficulty();

        // if the next level is special go back to the menu
        if (IsNextLevelSpecial())
        {
            // The screen below is level select when the stack holds one; otherwise this screen is
            // replaced by it. The level object is destroyed here because this screen is not
            // reconfigured.
            if (MonoSingleton<ScreenManager>.Instance.GetScreenStackCount() > 1)
            {
                MonoSingleton<ScreenManager>.Instance.PopScreen();
            }
            else
            {
                LooperScreenManager.ReplaceScreen(LooperScreenManager.Screen.LEVEL_SELECT_SCREEN);
            }

            LevelSelectScreenLooper levelSelectScreen = MonoSingleton<ScreenManager>.Instance.GetCurrentScreen().GetComponent<LevelSelectScreenLooper>();
            if (levelSelectScreen != null)
            {
                levelSelectScreen.SpecialLevelUnlock(m_levelNumber + 1);
            }
            GameObject.Destroy(m_level.gameObject);
        }
        else
        {
            // Advances the index and restarts, which configures a new game screen for the next
            // level.
            m_levelNumber++;
            Restart();
        }
    }

    /// <summary>
    /// Sends one looper_game_over_stats analytics event describing the attempt.
    /// </summary>
    public void SendGameOverEvent( string status, string cause, string nextOption ) 
    {
        List<Core.Analytics.Dispatcher.Param> eventParameters = new List<Core.Analytics.Dispatcher.Param>();



        // used to send to the eventparameter list of the current level
        LooperServerObject.LooperGameSettings gameSettings = LooperGameSettingsManager.Instance.GetGameSettings();
        // A level without beats reports 0 total beats.
        int totalBeats = m_levelServer.beats != null ? m_levelServer.beats.Length : 0;

        // With dynamic difficulty active, the stored speed replaces the configured start speed,
        // which is kept when nothing is stored.
        var startSpeed = gameSettings.dynamicDifficulty.startSpeed;
        if (gameSettings.dynamicDifficulty.active)
        {
            startSpeed = SaveDataManager.GetFloat("dynamic_difficulty", startSpeed);
        }

        BeatAccessor beatItemEquipped = (BeatAccessor)(MonoSingleton<InventoryItemThemeManager>.Instance.GetCurrentlyEquippeditemFromCatagory("beat"));

        // Milliseconds from screen creation to the last finish stamp.
        long time = m_gamePlayFinishTime - m_gamePlayStartTime;
        // level_number and the video-reward flags use LevelManager's current level rather than
        // m_levelNumber.
        int currentLevelIndex = MonoSingleton<LevelManager>.Instance.GetCurrentLevel();

        eventParameters.Add(new Core.Analytics.Dispatcher.Param("level_number", currentLevelIndex));
        eventParameters.Add(new Core.Analytics.Dispatcher.Param("level_id", m_levelServer.objectID));
        eventParameters.Add(new Core.Analytics.Dispatcher.Param("total_beats", totalBeats));
        eventParameters.Add(new Core.Analytics.Dispatcher.Param("last_beat", m_ballsSpawned));
        eventParameters.Add(new Core.Analytics.Dispatcher.Param("status", status));
        eventParameters.Add(new Core.Analytics.Dispatcher.Param("speed", startSpeed));
        eventParameters.Add(new Core.Analytics.Dispatcher.Param("beat_id", beatItemEquipped.clientID));
        eventParameters.Add(new Core.Analytics.Dispatcher.Param("cause", cause));
        eventParameters.Add(new Core.Analytics.Dispatcher.Param("next_option", nextOption));
        // xp_awarded reads the level's XP value for status complete and 0 for any other status.
        eventParameters.Add(new Core.Analytics.Dispatcher.Param("xp_awarded", (status == "complete" ? MonoSingleton<LevelManager>.Instance.GetXPForCurrentLevel() : 0)));
        eventParameters.Add(new Core.Analytics.Dispatcher.Param("see_solution", VideoRewards.IsSolutionActive(currentLevelIndex)));
        eventParameters.Add(new Core.Analytics.Dispatcher.Param("slow_down", VideoRewards.IsSlowDownActive(currentLevelIndex)));
        eventParameters.Add(new Core.Analytics.Dispatcher.Param("helping_hand", VideoRewards.GetHelpingHandCount(currentLevelIndex)));
        eventParameters.Add(new Core.Analytics.Dispatcher.Param("time", time));
        eventParameters.Add(new Core.Analytics.Dispatcher.Param("reboot_helper", m_bootSpeedHelperUsed));
        eventParameters.Add(new Core.Analytics.Dispatcher.Param("time_spent", m_pausedPlayingDuration));

        Core.Analytics.Dispatcher.SendEvent("looper_game_over_stats", eventParameters.ToArray());
    }

    /// <summary>
    /// A special level gives its reward only on the first completion. It gives an item of the
    /// configured rarities while any are left, otherwise an unspecified reward while any item is
    /// still locked, and nothing once all items are unlocked.
    /// </summary>
    void GiveSpecialLevelReward()
    {
        if (MonoSingleton<LevelManager>.Instance.HasCompletedLevelPreviously(m_levelNumber))
        {
            return;
        }

        LooperServerObject.LooperGameSettings gameSettings = LooperGameSettingsManager.Instance.GetGameSettings();

        bool getItemWithRarity = false;
        bool doSpecialCoroutine = false;

        int rarityCodeCount = MonoSingleton<Core.XP.XPManager>.Instance.GetNumOfItemsInRarityLeftToUnlock(gameSettings.specialLevelGiveAwayRarityCodes);
        if (rarityCodeCount > 0)
        {
            getItemWithRarity = true;
            doSpecialCoroutine = true;
        }
        else if (!MonoSingleton<Core.XP.XPManager>.Instance.HasUnlockedAllItems())
        {
            getItemWithRarity = false;
            doSpecialCoroutine = true;
        }

        if (doSpecialCoroutine)
        {
            // Storing the coroutine blocks the win buttons until the reward screen is shown.
            m_specialLevelCoroutine = StartCoroutine( GiveSpecialLevelRewardAfterDelay(getItemWithRarity, gameSettings.specialLevelPrizeGiveAwayDelay) );
        }
    }

    /// <summary>
    /// Waits the configured delay in scaled time, then pushes the reward screen with the item,
    /// which is null when no rarity draw was made.
    /// </summary>
    IEnumerator GiveSpecialLevelRewardAfterDelay( bool getItemWithRarity, float delay )
    {
        yield return new WaitForSeconds(delay);

        InventoryItem item = null; 
        if (getItemWithRarity)
        {
            LooperServerObject.LooperGameSettings gameSettings = LooperGameSettingsManager.Instance.GetGameSettings();
            item = MonoSingleton<Core.XP.XPManager>.Instance.GetItemBasedOnRarity( gameSettings.specialLevelGiveAwayRarityCodes );
        }

        UI.Screen rewardScreenUI = MonoSingleton<ScreenManager>.Instance.PushScreen(m_rewardScreen, false);
        
        XPRewardScreen rewardScreen = rewardScreenUI.gameObject.GetComponent<XPRewardScreen>();
        rewardScreen.Config(RewardScreenClose, item, false, true);
        // Cleared only after the reward screen is configured, which unblocks the win buttons.
        m_specialLevelCoroutine = null;
    }

    private void RewardScreenClose()
    {
        // Close callback given to the reward screen; it pops that screen off the stack.
        LooperScreenManager.PopScreen();
    }
}
