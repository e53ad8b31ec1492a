// Stand-in for the special-offer service (store offers shown at game locations, fetched over the
// network in the real game): it has no offer for any location, so nothing is shown.
namespace Services
{
    public static class SpecialOfferService
    {
        public static bool TryShowOffer(string location)
        {
            return false;
        }
    }
}
