/// <summary>
/// Named string keys for each cross-promotion placement, from ambient and banner slots to the boot
/// interstitial.
/// </summary>
public static class CrossPromotionLocations
{
    public static string AMBIENT = "Ambient";
    public static string INTERSTITIAL = "Interstitial";
    public static string BOOT_INTERS = "Boot";
    public static string SETTINGS = "Settings Popup";
    public static string BANNER = "Banner";
    public static string FEATURE = "Feature";
}
