/*
 * Plays the splash animation on Awake. Once it finishes, the screen waits a short delay, then
 * replaces itself with the start screen if the tutorial has been completed, or with the gameplay
 * screen on level 0 if it has not.
 */
using System.Collections;
using UI;
using UnityEngine;

public class SplashScreen : UI.Screen
{
	private const string ANIM_SOUNDONSPLASHSCREEN = "SoundOnSplashScreen";
    private const string ANIM_IDLE = "idle";
    private const string ANIM_SPLASHKWALEE = "SplashEllavio";
    private const float DELAY = 0.05f;

    protected override void Awake()
    {
        base.Awake();
		UIAnimator animator = GetComponent<UIAnimator>();
		animator.PlayAnimation(ANIM_SOUNDONSPLASHSCREEN, 
		delegate()
		{
			// The coroutine is started from the animation's completion callback, so the delay
			// counts from the end of the animation.
			StartCoroutine(WaitAndContinue());
		});
    }

    private IEnumerator WaitAndContinue()
    {
        yield return new WaitForSeconds(DELAY);
        if (Core.Utils.SaveDataManager.GetBool("tutorial_completed"))
        {
            LooperScreenManager.ReplaceScreen(LooperScreenManager.Screen.START_SCREEN);
        }
        else
        {
            // The screen is replaced rather than pushed, so the splash does not stay underneath
            // the game.
            GameplayScreen screen = (GameplayScreen) LooperScreenManager.ReplaceScreen(LooperScreenManager.Screen.GAME_SCREEN);
            LooperServerObject.Level level = Core.Utils.MonoSingleton<LevelManager>.Instance.GetLevel(0);
            screen.Configure(0, level, false);
        }
    }
 }
