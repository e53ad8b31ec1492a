using Core.Utils;
using Services;

namespace Kanga
{
    /// <summary>
    /// Asks the cross-promotion service whether it has a promotion for a location.
    /// </summary>
    public class CrossPromotionManager : MonoSingleton<CrossPromotionManager>
    {
        public bool CanShowCrossPromotionAtLocation(string location)
        {
            return CrossPromotionService.HasPromotion(location);
        }
    }
}
