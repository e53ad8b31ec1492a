using System;
using System.Collections;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// Plays a named animation in unscaled time, so it runs while the game is paused. There is no
    /// animation data: it ends on the next frame.
    /// </summary>
    public class TimeScaleIndependentAnimation : MonoBehaviour
    {
        public void Play(string anim, Action onComplete)
        {
            StopAllCoroutines();
            if (onComplete != null)
            {
                StartCoroutine(Complete(onComplete));
            }
        }

        private IEnumerator Complete(Action onComplete)
        {
            yield return null;
            onComplete();
        }
    }
}
