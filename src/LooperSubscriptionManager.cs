/*
 * Subscription manager that overrides both client switch methods to return true unconditionally,
 * and exposes a typed Instance over the shared SubscriptionManager singleton.
 */
using Core.Analytics;
using Core.Events;
using Core.Utils;
using KangaObjects;
using Kanga;
using Kanga.Market;
using UI;
using UnityEngine;
using Core;
using Kanga.Save;

public class LooperSubscriptionManager : Kanga.Market.SubscriptionManager
{
    public static LooperSubscriptionManager Instance
    {
        get
        {
            return MonoSingleton<SubscriptionManager>.GetTypedInstance<LooperSubscriptionManager>();
        }
    }

    protected override bool SubscriptionEnabledClientSwitch()
    {
        return true;
    }

    protected override bool SubscriptionBootFullScreenPopUpEnabledClientSwitch()
    {
        return true;
    }
}
