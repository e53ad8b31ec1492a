/*
 * Reads product names from the game settings held by LooperGameSettingsManager and asks
 * ProductManager about subscriptions.
 */
using Core.Utils;
using Kanga.Market;

/// <summary>
/// The game's store products, named by the game settings.
/// </summary>
public static class LooperProducts
{
    public static bool HasSubscriptionProduct()
    {
        return MonoSingleton<ProductManager>.Instance.HasPurchasedSubscription();
    }

    public static string GetSubscriptionMonthlyProductID()
    {
        return LooperGameSettingsManager.Instance.GetGameSettings().looperSubscriptionSettings.productIDMonthly;
    }

    /// <summary>
    /// Returns a client ID, not a store product ID; LevelManager looks it up with
    /// GetProductWithClientID.
    /// </summary>
    public static string GetUnlockAllLevelsClientID()
    {
        return LooperGameSettingsManager.Instance.GetGameSettings().unlockAllLevelsClientID;
    }
}
