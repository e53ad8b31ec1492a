/// <summary>
/// The subscription offer laid out as a full screen; it works as the popup does.
/// </summary>
public class PopUpSubscriptionFullScreen : PopUpSubscription
{
}
