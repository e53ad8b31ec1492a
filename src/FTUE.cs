/*
 * Runs a first-play tutorial as a sequence of panels. Start shows the first panel only on level 0
 * while the tutorial_completed save flag is false; otherwise it hides this object. Each OnClick
 * hides the current panel and shows the next one, and hides the whole object after the last.
 */
using UnityEngine;
using Core.Localisation;
using Core.Utils;

public class FTUE : BaseBehaviour
{
	[SerializeField] private GameplayScreen m_gameplayScreen;
	[SerializeField] private GameObject[] m_tutorials;

	[SerializeField] private UnityEngine.UI.Text m_tutorialTextNumBeats;
	[SerializeField] private UnityEngine.UI.Text m_tutorialTextAddRemainingBalls;

	private int m_tutorialNum = 0;
	
	override protected void Start() {
		base.Start();
		
		int level = LevelManager.Instance.GetCurrentLevel();
		if( ( level == 0 && !SaveDataManager.GetBool( "tutorial_completed" ) )) {
			m_tutorials[0].SetActive(true );
			MenuObserver.Instance.SetCurrentScreen(ScreenID.START_SCREEN );
		} else {
			this.gameObject.SetActive( false );
			
		}

		LooperServerObject.Level currentLevel = LevelManager.Instance.GetLevel( level );
		if( currentLevel.beats != null )
		{
			// With 4 beats, Tut2 is filled with 4 and Tut3 with 3; this runs even when the object
			// was just hidden.
			m_tutorialTextNumBeats.text = string.Format( TextManager.Get("FTUE.Tut2"),  currentLevel.beats.Length );
			m_tutorialTextAddRemainingBalls.text = string.Format( TextManager.Get("FTUE.Tut3"),  currentLevel.beats.Length -1 );
		}
	}


	public void OnClick() {

		// The press is passed on to the gameplay screen on every step except index 1.
		if(m_tutorialNum != 1 ) {
			m_gameplayScreen.OnScreenPressed();
		} 


		m_tutorials[m_tutorialNum].SetActive(false );
		m_tutorialNum++;
		if( m_tutorialNum < m_tutorials.Length ) {
			m_tutorials[m_tutorialNum].SetActive(true );
		} else {
            this.gameObject.SetActive(false);
		}
			
	}
}
