/*
 * Tracks how many popups are open and gives popup components a shared open and close path.
 * ShowPopup instantiates the prefab under the screen manager, stores the callback, clears the
 * pending flag, increments the static count and subscribes to the system back event. Close
 * decrements the count, unsubscribes and destroys the object, after the outro animation when an
 * animator exists. LogPendingPopup makes IsTherePopupActive report true before ShowPopup runs.
 */
using System;
using Core.Audio;
using Core.Events;
using UnityEngine;

namespace Core.Utils
{
    public class PopupBase: RequestBaseBehaviour
    {
        /// <summary>
        /// Set by LogPendingPopup and cleared by the next ShowPopup, so it covers the gap before a
        /// popup is instantiated.
        /// </summary>
        private static bool s_popupPending;
		private static int	s_popupsActive = 0;
        private const string  ANIM_INTRO   = "Intro";
        private const string  ANIM_OUTRO   = "Outro";

		private const string AUDIO_CLOSE = "BUTTON_BACK";

        protected Action<int> m_callback;
        
        public static void LogPendingPopup() 
        {
            s_popupPending = true;
        }
    
        public static bool IsTherePopupActive()
        {
            return s_popupsActive > 0 || s_popupPending;
        }

		public static int NumPopupsActive()
		{
			return s_popupsActive;
		}

        /// <summary>
        /// Opens the popup prefab at prefabPath on top of the screens and counts it as active.
        /// </summary>
        public static T ShowPopup<T>(string prefabPath, Action<int> callback = null) where T : PopupBase
        {
            Debug.Log("[Popup] " + prefabPath);
            GameObject prefab = Resources.Load<GameObject>(prefabPath);
            T popup = Instantiate(prefab, MonoSingleton<UI.ScreenManager>.Instance.transform).GetComponent<T>();
            popup.m_callback = callback;
            s_popupPending = false;
            s_popupsActive++;
            GeneralEvents.SystemBackPressed += popup.OnBackPressed;
            UI.UIAnimator animator = popup.GetComponent<UI.UIAnimator>();
            if (animator != null)
            {
                animator.PlayAnimation(ANIM_INTRO);
            }
            return popup;
        }

        protected virtual void Close() 
        {
			s_popupsActive--;
			UI.UIAnimator animator = GetComponent< UI.UIAnimator >();
			MonoSingleton<AudioManager>.Instance.PlayOneShot( AUDIO_CLOSE );
			if ( animator != null )
			{
				animator.PlayAnimation( ANIM_OUTRO, () =>
                {
					Destroy ( this.gameObject ); 
				});
			}
			else
			{
				Destroy ( this.gameObject ); 
			}

            GeneralEvents.SystemBackPressed -= OnBackPressed;
        }

        protected virtual void OnBackPressed()
        {
            // Only the sole open popup reacts to back: with two open the count is 2, so the base
            // handler closes neither of them.
            if ( NumPopupsActive() == 1 )
            {
                Close();
            }
        }
    }
}
