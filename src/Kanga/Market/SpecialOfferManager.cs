using Core.Utils;
using Services;

namespace Kanga.Market
{
    /// <summary>
    /// Shows the special-offer service's offer for a location, if it has one; with
    /// overPopups false, not while another popup is open.
    /// </summary>
    public class SpecialOfferManager : MonoSingleton<SpecialOfferManager>
    {
        public bool TryShowSpecialOfferAtLocation(string location, bool overPopups = true)
        {
            if (!overPopups && PopupBase.IsTherePopupActive())
            {
                return false;
            }
            return SpecialOfferService.TryShowOffer(location);
        }
    }
}
