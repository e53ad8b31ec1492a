/*
 * Drives the level select screen: it is the data source for a TableView laid out in blocks of five
 * rows per world (a title row, three rows of normal levels, then one special level row), sizes and
 * fills each row, and scrolls the table to the player's progress. Scrolling starts from coroutines
 * that wait one frame before reading row positions from the table; the animated scrolls then try
 * to show a hand on a target row. The screen also hides purchase buttons from stored purchase
 * state and handles their taps, purchase callbacks and the back button.
 */
using Core;
using Core.Ads;
using Core.Audio;
using Core.Events;
using Core.Utils;
using Kanga;
using Kanga.Market;
using System.Collections;
using Tacticsoft;
using UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Screen that displays the TableView with the looper levels on it
/// </summary>
public class LevelSelectScreenLooper : XPBarScreen, ITableViewDataSource
{
    #region Variables

    /// <summary>
    /// Row heights returned by GetSizeForIndexInTableView; LevelMetaCell sets the row's own
    /// RectTransform height separately.
    /// </summary>
    private const float TITLE_HEIGHT = 65f;
    private const float LEVEL_CELL_HEIGHT = 450f;
    private const float SPECIAL_LEVEL_CELL_HEIGHT = 570f;
    /// <summary>
    /// Scroll targets at or below this value snap to the very top instead.
    /// </summary>
    private const float SCROLL_THRESHOLD = 300f;
    /// <summary>
    /// Used as the duration in seconds passed to AnimateToScrollY, not as a speed.
    /// </summary>
    private const float SPECIAL_LEVEL_SCROLL_SPEED = 1;
    private const float LEVEL_SCROLL_SPEED = 0.01f;
    /// <summary>
    /// Subtracted from every animated scroll target computed by GetScrollForIndex.
    /// </summary>
    private const float SPECIAL_LEVEL_SCROLL_OFFSET = 50f;
    /// <summary>
    /// Each world takes five table rows: row % 5 == 0 is the title, 1 to 3 are normal level rows
    /// and 4 is the special level row.
    /// </summary>
    private const int ROWS_PER_WORLD = 5;
    /// <summary>
    /// Values of row % ROWS_PER_WORLD that select the second and third normal level rows.
    /// </summary>
    private const int SECOND_ROW = 2;
    private const int MIDDLE_ROW = 3;

    [SerializeField]
    private LevelMetaCell m_cellPrefab;
    [SerializeField]
    private GameObject m_noAdsButton;
    [SerializeField]
    private GameObject m_allLevelsButton;

    [SerializeField]
    private TableView m_tableView;

    [SerializeField]
    private LevelBlockConfig m_cellConfig;
    [SerializeField]
    private CustomiseButton m_customiseButton;

    /// <summary>
    /// Total rows in the table, fixed in Start from the level count.
    /// </summary>
    private int m_nRows;

    float m_newScroll;

	[SerializeField]
	private AnimationCurve m_lerpToSpecialLevelAnimCurve;

    [SerializeField]
    private GameObject m_allLevelsButtonParent;

    #endregion Variables

    #region MonoBehaviour methods

    protected override void Awake()
    {
        base.Awake();

        m_tableView.dataSource = this;
        // Subscribed for the screen's whole lifetime and removed only in OnDestroy, unlike the
        // back-button handler, which follows OnEnable and OnDisable.
        GameEvents.SpecialLevelCellClosed += HandleUserClosedVideoRewardPopUp;
    }

    protected override void Start()
    {
        base.Start();
        m_XPBarGO.ShowToolTip();

        int numLevels = MonoSingleton<LevelManager>.Instance.GetNumLevels();
        // Rows come from whole blocks of ten levels: 47 levels gives 4 blocks and 20 rows, so a
        // trailing partial block gets no rows.
        int numBlocks = Mathf.FloorToInt(numLevels / 10f);
        m_nRows = numBlocks * ROWS_PER_WORLD;
        // ReloadData has to follow the m_nRows assignment, because GetNumberOfCellsForTableView
        // returns it.
        m_tableView.ReloadData();

        MonoSingleton<MenuObserver>.Instance.SetCurrentScreen(GetScreenID());

        SetButtons();

        MonoSingleton<SpecialOfferManager>.Instance.TryShowSpecialOfferAtLocation("location_level_select_screen", false);

        ScrollToHighestCompletedLevel();
    }

    /// <summary>
    /// Runs once per save: the flag is set after the first scroll, so later closings of the special
    /// level cell do nothing. It scrolls toward two past the last completed level and tries the
    /// normal-level hand there.
    /// </summary>
    private void HandleUserClosedVideoRewardPopUp()
    {
        bool seenPopUpForLastSpecialLevel = SaveDataManager.GetBool("HAS_SEEN_SPECIAL_LEVEL_NEXT_POP_UP", false);
        if (!seenPopUpForLastSpecialLevel)
        {
            int nextSpecialLevelNumber = MonoSingleton<LevelManager>.Instance.GetLastLevelCompletedForCustomiseScreen() + 1;
            ScrollToLevel(nextSpecialLevelNumber + 1);
            SaveDataManager.SetBool("HAS_SEEN_SPECIAL_LEVEL_NEXT_POP_UP", true);
        }
    }

    /// <summary>
    /// Hides the all-levels button and its parent when all levels are owned, or when the
    /// subscription is enabled but no subscription product is found; hides the no-ads button once
    /// no-ads is owned.
    /// </summary>
    private void SetButtons()
    {
        if (MonoSingleton<LevelManager>.Instance.HasPurchasedAllLevels())
        {
            if (m_allLevelsButton != null)
            {
                m_allLevelsButtonParent.SetActive(false);
                m_allLevelsButton.SetActive(false);
            }
        }
        else
        {
            bool seenSubscriptionScreen = MonoSingleton<SubscriptionManager>.Instance.GetSubscriptionEnabled();
            bool hasSubscriptionProduct = LooperProducts.HasSubscriptionProduct();

            if (seenSubscriptionScreen && !hasSubscriptionProduct)
            {
                m_allLevelsButton.SetActive(false);
                m_allLevelsButtonParent.SetActive(false);
            }
        }

        if (MonoSingleton<ProductManager>.Instance.HasPurchasedNoAds() && m_noAdsButton != null)
        {
            m_noAdsButton.SetActive(false);
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // Added here and removed in OnDisable, so the back button reaches this screen only while
        // it is enabled.
        GeneralEvents.SystemBackPressed += OnBackPressed;

        //Tooltips specific
        UpdateXPBarToolTip();
    }

    private void UpdateXPBarToolTip()
    {
        if (m_XPBarGO)
        {
            m_XPBarGO.ShowToolTip();
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        GeneralEvents.SystemBackPressed -= OnBackPressed;
    }

    protected override void OnReEnable()
    {
        base.OnReEnable();

        // Reloads the table so rows are configured again from the current LevelManager state after
        // the screen was hidden.
        m_tableView.ReloadData();

        //Tooltips specific
        UpdateXPBarToolTip();
    }

    public void SpecialLevelUnlock(int specialLevel)
    {
        StartCoroutine(OneFrameDelayedFancyAnimationActions(specialLevel));
    }

    public void ScrollToLevel(int level)
    {
        StartCoroutine(DelayScrollToLevel(level));
    }

    private void ScrollToHighestCompletedLevel()
    {
        StartCoroutine(ScrollToUnlockedLevel());
    }

    /// <summary>
    /// Moves the table's scroll from its current value to scrollY over time seconds, sampling the
    /// animation curve once per frame, then sets the exact target and tries to show a hand on row
    /// cellToShowHand.
    /// </summary>
    private IEnumerator AnimateToScrollY(float scrollY, float time, int cellToShowHand, bool isSpecialLevel)
    {
        float startTime = Time.time;
        float startScrollY = m_tableView.scroll;

        float endTime = startTime + time;
        while (Time.time < endTime)
        {
            float relativeProgress = Mathf.InverseLerp(startTime, endTime, Time.time);

            m_tableView.scroll = Mathf.Lerp(startScrollY, scrollY, m_lerpToSpecialLevelAnimCurve.Evaluate(relativeProgress));
            yield return new WaitForEndOfFrame();
        }

        m_tableView.scroll = scrollY;

        TryShowLevelHand(cellToShowHand, isSpecialLevel);
    }

    

    /// <summary>
    /// Every row comes from m_cellPrefab, so the cell casts to LevelMetaCell; when the table
    /// returns null for the index, no hand is shown.
    /// </summary>
    private void TryShowLevelHand(int cellIndex, bool isSpecialLevel = true)
    {
        LevelMetaCell lvlCell = (LevelMetaCell)m_tableView.GetCellAtIndex(cellIndex);
        if (lvlCell != null)
        {
            if (isSpecialLevel)
            {
                lvlCell.TryShowSpecialLevelHand(cellIndex);
            }
            else
            {
                lvlCell.TryShowNormalLevelHand();
            }
        }
    }

    private IEnumerator OneFrameDelayedFancyAnimationActions(int specialLevel)
    {
        yield return null;
        // Example: LevelsPerRow 3 and RowsPerBlock 4 give 9 levels per group, so special level 18
        // is in world 2 and the target row is 5 * 2 - 1 = 9, the special row ending the previous
        // world.
        int levelsPerGroup = m_cellConfig.LevelsPerRow * (m_cellConfig.RowsPerBlock - 1); // This -1 is to account for the title cell
        int worldID = specialLevel / levelsPerGroup;
		float offsetRowOfCell = ROWS_PER_WORLD * worldID - 1;
        float newScroll = m_tableView.GetScrollForIndex((int)offsetRowOfCell, true);

        // Scrolls to that special row over one second and tries its special-level hand, which
        // LevelHand shows only once per row index.
        StartCoroutine(AnimateToScrollY(newScroll - SPECIAL_LEVEL_SCROLL_OFFSET, SPECIAL_LEVEL_SCROLL_SPEED, (int)offsetRowOfCell, true));
    }

    private IEnumerator DelayScrollToLevel(int levelNumber)
    {
        yield return null;
        int levelsPerGroup = m_cellConfig.LevelsPerRow * (m_cellConfig.RowsPerBlock - 1); // This -1 is to account for the title cell
        int worldID = levelNumber / levelsPerGroup;
        // The scroll goes to the title row of the level's world, while the hand goes to the row
        // just below it, the first normal level row.
        float firstRowOfGroup = ROWS_PER_WORLD * worldID;
        float newScroll = m_tableView.GetScrollForIndex((int)firstRowOfGroup, true);

        // +1 to account for title cells.
        float offsetRowOfCell = ROWS_PER_WORLD * worldID + 1;

        StartCoroutine(AnimateToScrollY(newScroll - SPECIAL_LEVEL_SCROLL_OFFSET, SPECIAL_LEVEL_SCROLL_SPEED, (int)offsetRowOfCell, false));
    }

    private IEnumerator ScrollToUnlockedLevel()
    {
        yield return null;
        int lastLevel = MonoSingleton<LevelManager>.Instance.GetLastLevelCompletedForCustomiseScreen() + 1; // +1 because last completed is the playable level
        // Unlike the other scroll methods, the group size comes from
        // LevelManager.GetLevelsPerWorld rather than m_cellConfig, and the scroll is set at once
        // with no animation or hand.
        int levelsPerGroup = MonoSingleton<LevelManager>.Instance.GetLevelsPerWorld();
        int worldID = lastLevel / levelsPerGroup;
        float firstRowOfGroup = ROWS_PER_WORLD * worldID;
        float newScroll = m_tableView.GetScrollForIndex((int)firstRowOfGroup, true);
        // Example: a target of 250 is within SCROLL_THRESHOLD, so the table shows the top instead.
        if (newScroll <= SCROLL_THRESHOLD)
        {
            newScroll = 0f;
        }
        m_tableView.scroll = newScroll;
    }

    public override void SendScreenEvent()
    {
        ScrollToHighestCompletedLevel();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        GeneralEvents.SystemBackPressed -= OnBackPressed;
        GameEvents.SpecialLevelCellClosed -= HandleUserClosedVideoRewardPopUp;
    }

    #endregion MonoBehaviour methods

    #region White

    public void OnCostumizationPressed()
    {
        MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.MENU_SELECT, 2, 1f);
        LooperScreenManager.PushScreen(LooperScreenManager.Screen.CUSTOMIZATION_SCREEN, false);
    }

    public void OnRemoveAdsPressed()
    {
        MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.MENU_SELECT, 2, 1f);

        // Purchase is attempted only when a network is reachable; otherwise a no-connection popup
        // is shown and no analytics event is sent.
        bool hasReachability = Application.internetReachability != NetworkReachability.NotReachable;

        if (!hasReachability)
        {
            PopupBase.ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection", null);
        }
        else
        {
            Core.Analytics.Dispatcher.SendEvent("no_ads_pressed", "location", "LevelSelect");
            MonoSingleton<ProductManager>.Instance.BuyNoAds(NoAdsFinished);
        }
    }

    /// <summary>
    /// Callback from BuyNoAds; any result other than SUCCESS leaves the button and ads unchanged.
    /// </summary>
    private void NoAdsFinished(KangaObjects.Product product, ProductManager.PurchaseResult result)
    {
        if (result == ProductManager.PurchaseResult.SUCCESS)
        {
            MonoSingleton<AdsManager>.Instance.OnPurchasedNoAds();

            // The button hides only when ProductManager also reports the no-ads purchase.
            if (MonoSingleton<ProductManager>.Instance.HasPurchasedNoAds())
            {
                m_noAdsButton.SetActive(false);
            }
        }
    }

    public void OnAllLevelsPressed()
    {
        MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.MENU_SELECT, 2, 1f);
        // Unlike the no-ads button, this analytics event is sent before the connection check, so
        // it is sent even when offline.
        Core.Analytics.Dispatcher.SendEvent("all_levels_pressed");

        bool hasReachability = Application.internetReachability != NetworkReachability.NotReachable;

        if (!hasReachability)
        {
            PopupBase.ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection", null);
        }
        else
        {
            MonoSingleton<LevelManager>.Instance.BuyAllLevels(AllLevelsFinished);
        }
    }

    /// <summary>
    /// Callback from BuyAllLevels; on a confirmed purchase the table reloads so every level cell is
    /// configured again with hasUnlockedAllLevels true.
    /// </summary>
    public void AllLevelsFinished(KangaObjects.Product product, ProductManager.PurchaseResult result)
    {
        if (result == ProductManager.PurchaseResult.SUCCESS)
        {
            if (MonoSingleton<LevelManager>.Instance.HasPurchasedAllLevels())
            {
                m_allLevelsButton.SetActive(false);
                m_tableView.ReloadData();
            }
        }
    }

    public override void OnBackPressed()
    {
        if (!m_customiseButton.FTUEIsPlaying()) // Don't allow to press back with the FTUE showing as it'll end up dodgy
        {
            MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.MENU_BACK, 2, 1f);
            LooperScreenManager.ReplaceScreen(LooperScreenManager.Screen.START_SCREEN, false);
        }
    }

    #endregion White

    #region ITableViewDataSource

    public int GetNumberOfCellsForTableView(TableView tableView)
    {
        return m_nRows;
    }

    /// <summary>
    /// Example: row 9 gives 9 % 5 == 4, the special row, at 570; row 10 is the next world's title
    /// at 65.
    /// </summary>
    public float GetSizeForIndexInTableView(TableView tableView, int row)
    {
        if (row % ROWS_PER_WORLD == 0)
        {
            return TITLE_HEIGHT;
        }

        if (row % ROWS_PER_WORLD == ROWS_PER_WORLD - 1)
        {
            return SPECIAL_LEVEL_CELL_HEIGHT;
        }

        return LEVEL_CELL_HEIGHT;
    }

    public TableViewCell GetCellForIndexInTableView(TableView tableView, int row)
    {
        bool hasUnlockedAllLevels = MonoSingleton<LevelManager>.Instance.HasPurchasedAllLevels();
        // Reuses a pooled cell when the table has one, otherwise builds a new one from
        // m_cellPrefab; the Init methods then clear whatever a reused cell held.
        LevelMetaCell cell = tableView.GetReusableCell(m_cellPrefab.reuseIdentifier) as LevelMetaCell;
        if (cell == null)
        {
            cell = Instantiate(m_cellPrefab);
        }

        // Integer division already floors, so row 12 gives world 2 and levelIndex 2 *
        // GetLevelsPerWorld.
        int worldNumber = Mathf.FloorToInt(row / ROWS_PER_WORLD);
        int levelIndex = worldNumber * MonoSingleton<LevelManager>.Instance.GetLevelsPerWorld();

        if (row % ROWS_PER_WORLD == 0)
        {
            // Add 1 because we don't want to count from 0
            cell.InitAsTitle(worldNumber + 1);
        }
        else if (row % ROWS_PER_WORLD == ROWS_PER_WORLD - 1)
        {
            // The special cell holds the world's last level: with 10 levels per world, row 9 gives
            // index 10 + 9 = 19.
            cell.InitAsSpecialLevel(worldNumber + 1, levelIndex + (MonoSingleton<LevelManager>.Instance.GetLevelsPerWorld() - 1), hasUnlockedAllLevels);
        }
        else
        {
            // Normal rows start at levelIndex plus 0, LevelsPerRow or twice LevelsPerRow: with 10
            // per world and 3 per row, row 7 covers levels 13, 14 and 15.
            int offset = 0;
            if (row % ROWS_PER_WORLD == SECOND_ROW)
            {
                offset = m_cellConfig.LevelsPerRow;
            }
            else if (row % ROWS_PER_WORLD == MIDDLE_ROW)
            {
                offset += m_cellConfig.LevelsPerRow * 2;
            }

            // Account for offset
            levelIndex += offset;

            cell.Init(worldNumber + 1, levelIndex, m_cellConfig.LevelsPerRow, hasUnlockedAllLevels);
        }
        return cell;
    }

    #endregion ITableViewDataSource
}
