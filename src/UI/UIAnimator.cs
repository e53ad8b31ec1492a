using System;
using System.Collections;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// Plays the named UI animations. There is no animation data: an animation ends on the next
    /// frame, and a new one replaces the one playing (whose callback is then not called).
    /// </summary>
    public class UIAnimator : MonoBehaviour
    {
        private string m_currentAnim;

        public void PlayAnimation(string name)
        {
            PlayAnimation(name, null);
        }

        public void PlayAnimation(string name, Action onComplete)
        {
            StopAllCoroutines();
            m_currentAnim = name;
            if (onComplete != null)
            {
                StartCoroutine(Complete(onComplete));
            }
        }

        public string GetCurrentAnim()
        {
            return m_currentAnim;
        }

        private IEnumerator Complete(Action onComplete)
        {
            yield return null;
            onComplete();
        }
    }
}
