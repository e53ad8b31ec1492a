/*
 * Consent popup that builds its text from GDPR data, records the player's choice and switches to a
 * revoke-consent view once agreed. Configure fills the title and one body and link per data group,
 * cloning the template texts for groups after the first. It shows the no-thanks option only when
 * settings allow no consent. Ticking the box enables the OK button. Agreeing saves the choice and
 * time under the data version, sends them to the server and swaps the layout, while declining
 * closes the popup. Back presses are ignored.
 */
using System.Collections.Generic;
using Core.Analytics;
using Core.GDPR;
using Core.Localisation;
using Core.Utils;
using Kanga;
using KangaObjects;
using KangaServer;
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Popups
{
public class PopUpGDPR : PopupBase
{
	public const string PREFAB_NAME = "Prefabs/Popups/PopUpGDPR";

	#region Variables

	[SerializeField] private Text m_title;
	[SerializeField] private Text m_body;
	[SerializeField] private Text m_link;
	[SerializeField] private Text m_footer;
	[SerializeField] private RectTransform m_textGroup;
	[SerializeField] private GameObject m_tick;
	[SerializeField] private Button m_ok;
	[SerializeField] private Text m_textOk;

	[SerializeField] private GameObject m_acceptGroup;
	[SerializeField] private GameObject m_revokeGroup;
	[SerializeField] private GameObject m_noThanks;

	private GDPRData m_data;
	/// <summary>
	/// Texts filled or created by Configure, destroyed when consent is given; the group-0 body is
	/// left out so it can show the revoke text.
	/// </summary>
	private List< Text > m_text = new List<Text>();
	private GDPRServer m_server;

	private Color m_textOkStartColor;

	#endregion

	#region Unity

	protected override void Awake()
	{
		base.Awake();
		m_server = new GDPRServer(this);
		m_textOkStartColor = m_textOk.color;
	}

	#endregion

	#region Public Functions

	public void Configure(GDPRData data)
	{
		m_data = data;
		m_title.text = TextManager.Get(data.titleKey);
		for ( int group = 0; group < data.bodyLinks.Length; group++ )
		{
			if (!string.IsNullOrEmpty( data.bodyLinks[group].bodyKey ) )
			{
				// Group 0 reuses the prefab's own body and link texts; later groups clone them
				// into m_textGroup.
				Text body = group == 0 ? m_body : GameObject.Instantiate( m_body, m_textGroup, false );
				body.text = TextManager.Get( data.bodyLinks[group].bodyKey );
				if ( group != 0 )
				{
					m_text.Add( body );
				}
			}
			if ( !string.IsNullOrEmpty( data.bodyLinks[group].linkKey ) )
			{
				Text link = group == 0 ? m_link : GameObject.Instantiate( m_link, m_textGroup, false );
				link.text = TextManager.Get( data.bodyLinks[group].linkKey );
				Button btn = link.GetComponent< Button >();
				// Copies the loop index so each listener opens its own group's link rather than
				// the final value of group.
				int indexGroup = group;
				btn.onClick.AddListener( () => 
				{	
					OnLinkPressed( data.bodyLinks[indexGroup].link );
				});
				m_text.Add( link );
			}
		}

		GameSettings settings = MonoSingleton< GameSettingsManager >.Instance.GetGameSettings();
		m_noThanks.gameObject.SetActive( settings.gdpr.allowNoConsent );
		m_footer.gameObject.SetActive( settings.gdpr.allowNoConsent );
		Dispatcher.SendEvent( "gdpr_popup_shown", "no_consent_allowed", settings.gdpr.allowNoConsent );
		UIEvents.SendGDPRPopupDisplayed();
	}

	public void OnLinkPressed(string link)
	{
		GameSettings settings = MonoSingleton< GameSettingsManager >.Instance.GetGameSettings();
		List< Dispatcher.Param > list = new List< Dispatcher.Param >();
		list.Add( new Dispatcher.Param( "version", m_data.version ));
		list.Add( new Dispatcher.Param( "no_consent_allowed", settings.gdpr.allowNoConsent ) );
		Dispatcher.SendEvent( "gdpr_link_pressed", list.ToArray() );
		Application.OpenURL( link );
	}
	
	public void OnTickPressed()
	{
		m_tick.SetActive( !m_tick.activeInHierarchy );
		m_ok.interactable = m_tick.activeInHierarchy;
		// White marks the enabled OK button; the start colour taken in Awake is restored when it
		// is disabled.
		m_textOk.color = m_ok.interactable ? Color.white : m_textOkStartColor;
	}

	public void OnAgreePressed(bool agreed)
	{
		long time = Date.GetEpochTimeMills();

		// Both values are saved with the data version and written out before the server update.
		SaveDataManager.SetBool( "agreed_", m_data.version, agreed );
		SaveDataManager.SetLong( "time_agreed_", m_data.version, time );
		MonoSingleton< SaveDataManager >.Instance.Save();
		m_server.UpdateGDPRAgreed (m_data.version, agreed, time);

		if ( agreed )
		{
			for ( int i = 0; i < m_text.Count; i++ )
			{
				GameObject.Destroy( m_text[i].gameObject );
			}

			if ( Application.platform == RuntimePlatform.IPhonePlayer )
			{
				m_body.text = TextManager.Get( m_data.revokeConsentIosKey );
			}
			else
			{
				m_body.text = TextManager.Get( m_data.revokeConsentAndroidKey );
			}

			m_footer.gameObject.SetActive( false );
			m_acceptGroup.SetActive(false);
			m_revokeGroup.SetActive(true);
			m_noThanks.SetActive( false );
			GameSettings settings = MonoSingleton< GameSettingsManager >.Instance.GetGameSettings();
			Dispatcher.SendEvent( "gdpr_I_agree_ok_pressed", "no_consent_allowed", settings.gdpr.allowNoConsent );
		}
		else
		{
			Dispatcher.SendEvent( "gdpr_no_thanks_pressed" );
			UIEvents.SendGDPRPopupClosed();
			Close();
		}
	}

	public void ClosePopup()
	{
		UIEvents.SendGDPRPopupClosed();
		if ( m_callback != null )
		{
			// Reports 0 to the opener's callback, if one was given, before closing.
			m_callback( 0 );
		}
		Close();
	}

	//-- Protected ------------------------------------------------

	protected override void OnBackPressed()
	{
		// no back action
	}

	#endregion
}
}
