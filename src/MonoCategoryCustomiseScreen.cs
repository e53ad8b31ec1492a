/*
 * Lists the customisation items of one category in a table with three items per row, and reacts to
 * equip, back and subscription-closed events. Start loads the items, sorts default items first and
 * inserts subscription beat items when subscriptions are on. It then sizes the rows to fit the
 * table height and configures the VIP header and the table placement. The table pulls the row
 * count, row height and cells through the data source methods, which read the list, row count and
 * cell height set in Start.
 */
using System.Collections;
using System.Collections.Generic;
using KangaObjects;
using Core.Notifications;
using Core.XP;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Core.Utils;
using Core.Analytics;
using Core.Events;
using ScreenManager = UI.ScreenManager;
using Tacticsoft;
using Core.Audio;
/// <summary>
/// Mono category customise screen.
/// </summary>
public class MonoCategoryCustomiseScreen : XPBarScreen, ITableViewDataSource
{
	#region static vars
	public const string CATEGORY_SUBSCRIPTIONS = "subscriptions";
	public const string CATEGORY_BEAT = "beat";
	#endregion
	/// <summary>
	/// Table height applied only when subscriptions and a subscription product are both enabled.
	/// </summary>
	private const float HEIGHT_OF_TABLE_VIEW = 1944;
	/// <summary>
	/// Anchored y the table moves to when the VIP header is not active.
	/// </summary>
	private const float TABLE_POSITION_NO_VIP = -350f;
	#region static vars
	private const int ITEMS_PER_ROW = 3;
	#endregion
	#region member vars
	[SerializeField]
	private TableView m_tableView = null; 
	[SerializeField]
	private CustomiseMonoCategoryCell m_cellPrefab = null;
	[SerializeField]
	private string m_category = string.Empty;
	[SerializeField]
	private Notification[] m_notifications = null;
	[SerializeField]
	private RectTransform m_tableRect = null;
	[SerializeField]
	private VerticalLayoutGroup m_layoutGroup = null;
	[Header("VIP")]
	[SerializeField]
	private GameObject m_vipHeader = null;
	// data
	private int m_nRows = 0;
	/// <summary>
	/// Flat list of items; row r shows the entries starting at index r * 3.
	/// </summary>
	private List<InventoryItem> m_inventoryItems = null;
	/// <summary>
	/// Set on any equip and read only on back, where it decides whether the cosmetics analytics
	/// event is sent.
	/// </summary>
	private bool m_hasUserChangedItems = false;
	private const string AUDIO_BACK = "back";
	private const string AUDIO_ITEM_EQUIPPED = "start";
	private System.Action m_closeCallBack = null;
	/// <summary>
	/// Row height computed once in Start; every row gets the same value.
	/// </summary>
	private float m_cellHeight = 0;
	#endregion
	// Use this for initialization
	#region override base methods
	protected override void Awake()
	{
		base.Awake();
		// Each handler added here is removed in OnDestroy; a handler left on these events would
		// keep calling into a destroyed screen.
		UIEvents.ItemEquipped += ItemEquipped;
		UIEvents.SubscriptionClosed += HandleSubClosed;
		GeneralEvents.SystemBackPressed += OnBackButtonPressed;
	}

    void HandleSubClosed()
    {
        // Replaces this screen by popping it and then pushing the customization screen again.
        Core.Utils.MonoSingleton<ScreenManager>.Instance.PopScreen();
        LooperScreenManager.PushScreen(LooperScreenManager.Screen.CUSTOMIZATION_SCREEN, false);
    }

    private void ConfigVIP()
    {
        bool subsEnabled = Core.Utils.MonoSingleton<Kanga.Market.SubscriptionManager>.Instance.GetSubscriptionEnabled();
        bool subsProdEnabled = LooperProducts.HasSubscriptionProduct();
        LooperServerObject.LooperGameSettings gameSettings = LooperGameSettingsManager.Instance.GetGameSettings();
        bool showIfXDaysOld = false;
        if (gameSettings != null && gameSettings.subscriptionSettings != null)
        {
            showIfXDaysOld = Core.Utils.MonoSingleton<Core.UseStatsManager>.Instance.NumberOfDaysSinceInstallIgnoringTime() >= gameSettings.subscriptionSettings.showSubscriptionButtonAfterXDays;
        }
        // The header needs subscriptions enabled, no subscription product and an install age of at
        // least showSubscriptionButtonAfterXDays. With no settings the age test stays false, so
        // the header stays hidden.
        m_vipHeader.SetActive(subsEnabled && !subsProdEnabled && showIfXDaysOld);
        if (subsEnabled && subsProdEnabled){
            ConfigTableViewHeight();
        }
        // Runs after the header state is set, because ConfigTablePos reads whether the header is
        // active.
        ConfigTablePos();
        // Reloads the table a second time at the end of the frame, after the height and position
        // set above.
        StartCoroutine(DelayReFresh());
    }

	protected override void OnDestroy()
	{
		base.OnDestroy();
		UIEvents.ItemEquipped -= ItemEquipped;
		UIEvents.SubscriptionClosed -= HandleSubClosed;
		GeneralEvents.SystemBackPressed -= OnBackButtonPressed;
	}

    protected override void Start()
	{
		base.Start();
        HideXPBar(false);
		// PopulateData must run before ReloadData so that the row count and item list are set when
		// the table asks for them.
		PopulateData();
		// calculate the cells -- ensure we have equal amount of equaly sized cells in the height of the tableview
		RectTransform tableTF =((Component)m_tableView).transform as RectTransform;
		float tableHeight = tableTF.rect.height;
		
		RectTransform cellTF =((Component)m_cellPrefab).transform as RectTransform;
		float cellHeight = cellTF.rect.height;

		// The cell count is rounded to a whole number plus one half. A table 1000 high with cells
		// 300 high gives 3.33, then 2.83, which rounds to 3 and becomes 3.5. Each row is then
		// about 285.7 high and the last visible row is cut in half.
		float expectedCellCount = tableHeight / cellHeight;
		expectedCellCount -= 0.5f;
		expectedCellCount = Mathf.Round(expectedCellCount);
		expectedCellCount += 0.5f;

		m_cellHeight = tableHeight / expectedCellCount;

		m_tableView.dataSource = this;
		m_tableView.ReloadData();
		SaveDataManager.SetBool("has_seen_ftue",true);
        ConfigVIP();
	}

	// populate the cells with the correct items
	private void PopulateData()
	{
		// Items are sorted with default items first before any subscription beats are inserted.
		m_inventoryItems = XPManager.Instance.GetAvailableAndUnlockedItemsForCustomisation(m_category);
		m_inventoryItems.Sort(SortItems);
        bool subsEnabled = Core.Utils.MonoSingleton<Kanga.Market.SubscriptionManager>.Instance.GetSubscriptionEnabled();
        bool subsProdEnabled = LooperProducts.HasSubscriptionProduct();
        // only do this if we have the subscriptions is turned on
        if (subsEnabled && subsProdEnabled)
        {
            // we want to check subs themed items too
            List<Product> allSubsProducts = Core.Utils.MonoSingleton<Kanga.Market.ProductManager>.Instance.GetAllShopProducts(CATEGORY_SUBSCRIPTIONS);
            foreach (Product subProduct in allSubsProducts)
            {
                List<string> codes = subProduct.GetInventoryItemCodes();
                foreach (string code in codes)
                {
                    InventoryItem item = Core.Utils.MonoSingleton<Kanga.Market.InventoryItemManager>.Instance.GetInventoryItem(code);
                    if (item != null)
                    {
                        InventoryItemAccessor itemInfo = InventoryItemThemeManager.Instance.GetItemInformation(item.clientID);
                        // A subscription item is added only if it is a beat and not already
                        // listed, so an item shared by several products goes in once.
                        if (itemInfo && itemInfo.category == CATEGORY_BEAT && !m_inventoryItems.Contains(item))
                        {
                            // Each subscription beat goes in at index 1, after the first sorted
                            // item, so later inserts come before earlier ones; in an empty list it
                            // goes first.
                            m_inventoryItems.Insert(Mathf.Min(1, m_inventoryItems.Count), item);
                        }
                    }
                }
            }
        }
        // The row count rounds up: 7 items give 3 rows with one item in the last row, and an empty
        // list gives 0 rows.
        m_nRows = Mathf.CeilToInt(m_inventoryItems.Count / (float)ITEMS_PER_ROW);
    }

    private void ItemEquipped(InventoryItemAccessor itemInfo)
	{
        m_hasUserChangedItems = true;
		AudioManager.Instance.PlayOneShot(AudioClips.MENU_SELECT,(int)AudioClips.EPriority.HIGH,1.0f);
		// Reloads every row after an equip, in addition to playing the select sound.
		m_tableView.ReloadData();

	}
    IEnumerator DelayReFresh(){
        yield return new WaitForEndOfFrame();
        m_tableView.ReloadData();
    }
	#endregion
	public void OnBackButtonPressed()
	{
		AudioManager.Instance.PlayOneShot(AudioClips.MENU_BACK,(int)AudioClips.EPriority.HIGH,1.0f);
		// The cosmetics event is sent only if something was equipped while the screen was open.
		// Notifications are then marked read, and the close callback runs before the screen is
		// popped.
		if( m_hasUserChangedItems)
		{
			Dispatcher.SendEvent("costmetics_changed");
		}
		NotificationRefresher.Instance.SetNotificationsRead(m_notifications);
		if(m_closeCallBack != null)
		{
			m_closeCallBack();
		}
		ScreenManager.Instance.PopScreen();
	}

	/// <summary>
	/// Stores the callback that OnBackButtonPressed runs; a later call replaces an earlier one, and
	/// null means no callback.
	/// </summary>
	public void Config(System.Action callback)
	{
		m_closeCallBack = callback;
	}
    void ConfigTableViewHeight(){
        m_tableRect.sizeDelta = new Vector2(m_tableRect.sizeDelta.x, HEIGHT_OF_TABLE_VIEW);
    }
    void ConfigTablePos(){
        // activeInHierarchy is also false when a parent is inactive, and the table moves in that
        // case too.
        if (!m_vipHeader.activeInHierarchy){
            m_tableRect.anchoredPosition = new Vector3(m_tableRect.anchoredPosition.x, TABLE_POSITION_NO_VIP);
        }
    }
	#region implement ITableViewDataSource methods
	public int GetNumberOfCellsForTableView (TableView tableView)
	{
		return m_nRows;
	}

	public float GetSizeForIndexInTableView(TableView tableView, int row)
	{
		return m_cellHeight;
	}

	public TableViewCell GetCellForIndexInTableView(TableView tableView, int row)
	{
		// Reuses a pooled cell when the table has one and instantiates the prefab only otherwise.
		CustomiseMonoCategoryCell cell = tableView.GetReusableCell(m_cellPrefab.reuseIdentifier) as CustomiseMonoCategoryCell;
		if (cell == null)
		{
			cell = Instantiate(m_cellPrefab);
			cell.name = "CustomiseMonoCategoryCell";
		}
		// Each row gets the full list plus its first index, so row 2 starts at item 6.
		int index = row * ITEMS_PER_ROW;
        cell.Init(index, ITEMS_PER_ROW, m_inventoryItems);
		return cell;
	}
    #endregion
    #region private methods
    /// <summary>
    /// The names are swapped twice, so item1 belongs to p1 and item2 to p2. Comparing
    /// item2.isDefault with item1.isDefault puts items whose isDefault is true first, because true
    /// compares above false. Missing info on either side returns 0, and List.Sort does not keep the
    /// order of equal items.
    /// </summary>
    private static int SortItems(InventoryItem p1, InventoryItem p2){
        string id1 = p2.clientID;
        string id2 = p1.clientID;
        InventoryItemAccessor item1 = InventoryItemThemeManager.Instance.GetItemInformation(id2) as InventoryItemAccessor;
        InventoryItemAccessor item2 = InventoryItemThemeManager.Instance.GetItemInformation(id1) as InventoryItemAccessor;
        if (item1 != null && item2 != null)
        {           
            return item2.isDefault.CompareTo(item1.isDefault);
        }
        return 0;
    }
    #endregion
}
