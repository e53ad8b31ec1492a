using System.Collections.Generic;
using Core.Analytics;
using Services;
using UnityEngine;

namespace Kanga
{
    /// <summary>
    /// A promotion shown inside a screen. With nothing to promote at its location it hides itself;
    /// otherwise the screen's dependent objects take their promotion state.
    /// </summary>
    public class CrossPromotionAmbient : MonoBehaviour
    {
        public void Init(string location, string analyticsLocation, List<CrossPromotion.VisualDependency> deps = null)
        {
            if (!CrossPromotionService.HasPromotion(location))
            {
                gameObject.SetActive(false);
                return;
            }

            if (deps != null)
            {
                foreach (CrossPromotion.VisualDependency dep in deps)
                {
                    dep.target.SetActive(dep.activeWhenShown);
                }
            }
            Dispatcher.SendEvent("cross_promotion_shown", "location", analyticsLocation);
        }
    }
}
