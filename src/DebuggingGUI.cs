/*
 * A developer debug panel. When toggled on, it fills its labels with version, player ID, AB group,
 * speed and toggle states. Its handlers jump to a chosen level, grant XP, grant every inventory
 * item, flip the ImGui debug view and flip an invincibility flag. That flag is static, so it
 * outlives any one panel, and other code reads it through IsInvincible. Start destroys the panel's
 * own game object as soon as it starts.
 */
using System.Collections.Generic;
using Kanga;
using Kanga.Market;
using KangaObjects;
using UnityEngine;
using UnityEngine.UI;
using Core.Debugging;
using Core.Analytics;
using Core.Utils;
using UI.Popups;

public class DebuggingGUI : MonoBehaviour
{
	[SerializeField]    private Image   m_mainToggle;
	[SerializeField]    private Text    m_mainToggleText;

	[SerializeField]    private Text    m_speedText;
	[SerializeField]    private Text    m_versionText;
	[SerializeField]    private Text    m_playerIdText;
	[SerializeField]    private Text    m_abGroupText;
	[SerializeField]    private Text    m_debugVersionText;
	[SerializeField]	private Text	m_invincibleText;
	[SerializeField]	private Text	m_imDebugText;

	[HideInInspector]	static private DebuggingGUI s_lastInstance;
	/// <summary>
	/// Static, so the flag persists across panel instances until OnInvinciblePressed flips it
	/// again.
	/// </summary>
	[HideInInspector]	static private bool			m_isInvincible = false;

    public static bool IsInvincible {
        get {
            return m_isInvincible;
        }
    }

	#region Mono Methods
	private void Start()
	{
		// Removes the whole panel object on its first frame, so it never stays in the scene.
		Destroy(gameObject);
	}

	private void OnDestroy ()
	{
		
	}
	#endregion

	#region Static Methods

	/// <summary>
	/// Gets the last instance of Debugging.
	/// </summary>
	/// <returns>The instance.</returns>
	public static DebuggingGUI GetInstance()
	{
		return s_lastInstance;
	}

	public void ToggleState(bool isOn)
	{
		// Only turning on refreshes the labels; turning off leaves them as they were.
		if (isOn)
		{
			SetABTestColors();
			SetInitialInfo();
		}
	}

	private void SetInitialInfo ()
	{
		GameSettings l_gameSettings = LooperGameSettingsManager.Instance.GetGameSettings();
		m_versionText.text = "Version: 1.2.8.1691" + "| SavedVersion: ";
        m_playerIdText.text = "PlayerID: " + MonoSingleton<PlayerHandler>.Instance.GetPlayerID();
		m_abGroupText.text = "ABGroup: " + l_gameSettings.abGroup;
		m_debugVersionText.text = " Editor Version: " + Core.Utils.Application.GetApplicationVersion();
		m_invincibleText.text = m_isInvincible ? "Player: Can't Die" : "Player: Can Die";
		m_imDebugText.text = Core.Debugging.Debugger.IsImGuiDebugTurnedOn() ? "Turn Off ImGUI" : "Turn On ImGUI";
		m_speedText.text = "Speed: " + SaveDataManager.GetFloat("dynamic_difficulty", 0).ToString();
	}

	private void SetABTestColors()
	{
		// This reads settings from Kanga.GameSettingsManager, while SetInitialInfo uses
		// LooperGameSettingsManager.
		GameSettings settings = MonoSingleton<Kanga.GameSettingsManager>.Instance.GetGameSettings();
		m_mainToggleText.text = settings.abGroup;
		m_mainToggle.color = Color.green;
	}

	/// <summary>
	/// Called when [level input field changed].
	/// </summary>
	/// <param name="level">Level.</param>
	public void OnLevelInputFieldChanged(string level)
    {
        if (!string.IsNullOrEmpty(level))
        {
            // The input field is 1-based, so typing 3 gives index 2. Non-numeric text makes
            // int.Parse throw a FormatException.
            int currentLevel = int.Parse(level) - 1;
            bool isSpecialLevel = MonoSingleton<LevelManager>.Instance.IsLevelSpecial(currentLevel);

		    // The game screen is pushed before progress is changed; Configure runs last, once
		    // earlier levels are marked complete.
		    GameplayScreen gameplay = (GameplayScreen)LooperScreenManager.PushScreen(LooperScreenManager.Screen.GAME_SCREEN, false);
            LooperServerObject.Level levelInfo = MonoSingleton<LevelManager>.Instance.GetLevel(currentLevel);

            // Marks every level before the target as completed. For input 3, levels 0 and 1 are
            // completed before the screen is configured for level 2.
            for (int i = 0; i < currentLevel; i++)
            {
                MonoSingleton<LevelManager>.Instance.CompletedLevel(i);
            }

            gameplay.Configure(currentLevel, levelInfo, isSpecialLevel);
        }
    }

	public void GiveXP()
	{
		MonoSingleton<Core.XP.XPManager>.Instance.GiveXP(100);
	}

	public void UnlockAllItems()
	{
		// Grants one unit of each accessor's item through an inventory transaction. Accessors
		// whose client ID has no matching item are skipped.
		List<InventoryItemAccessor> allAccessors = MonoSingleton<InventoryItemThemeManager>.Instance.GetAllAccessors();
		for ( int i = 0; i < allAccessors.Count; i++ )
		{
			KangaObjects.InventoryItem item = MonoSingleton<InventoryItemManager >.Instance.GetInventoryItemWithClientID(allAccessors[i].clientID);
			if ( item != null )
			{
				MonoSingleton<MutationHistoryManager>.Instance.DoInventoryTransaction(item.code, 1);
			}
		}
	}

	public void UnlockAllLevels()
	{
	}

	public void ToggleImageGUI()
	{
		// Reads the current state, stores its inverse, then reads it again so the label reflects
		// the state actually set.
		Debugger.TurnOnImGuiDebug( !Debugger.IsImGuiDebugTurnedOn() );
		m_imDebugText.text = Debugger.IsImGuiDebugTurnedOn() ? "Turn Off ImGUI" : "Turn On ImGUI";
	}

	private void HandleGameSettingsUpdated()
	{
		// Refreshes the AB group label and toggle colour from the settings manager.
		SetABTestColors();
	}

	public void OnInvinciblePressed()
	{
		m_isInvincible = !m_isInvincible;
		// Uses the same label text as SetInitialInfo, so both paths show a consistent state.
		m_invincibleText.text = m_isInvincible ? "Player: Can't Die" : "Player: Can Die";
	}

	#endregion
}
