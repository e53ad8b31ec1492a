using UnityEngine;

namespace Kanga
{
    public class CrossPromotion
    {
        /// <summary>
        /// An object of the screen whose active state follows a shown promotion: activeWhenShown
        /// is its state while the promotion shows.
        /// </summary>
        public class VisualDependency
        {
            public bool activeWhenShown;
            public GameObject target;

            public VisualDependency(bool activeWhenShown, GameObject target)
            {
                this.activeWhenShown = activeWhenShown;
                this.target = target;
            }
        }
    }
}
