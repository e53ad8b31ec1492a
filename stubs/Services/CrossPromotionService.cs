// Stand-in for the cross-promotion service (promotions of other games, fetched over the network in
// the real game): it has nothing to show at any location.
namespace Services
{
    public static class CrossPromotionService
    {
        public static bool HasPromotion(string location)
        {
            return false;
        }
    }
}
