using System;

namespace UI
{
    /// <summary>
    /// Plays a named animation in unscaled time, so it runs while the game is paused.
    /// </summary>
    public class TimeScaleIndependentAnimation : UIAnimator
    {
        public void Play(string anim, Action onComplete)
        {
            PlayAnimation(anim, onComplete);
        }
    }
}
