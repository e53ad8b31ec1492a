/// <summary>
/// Static event hub for mission flow. Each Send method raises its event only when it has
/// subscribers, so sending with no listeners does nothing. MissionRewarded carries the reward
/// amount.
/// </summary>
public class MissionEvents
{
	public delegate void MissionEvent();
	public delegate void MissionIntEvent( int ammount );

	public static event MissionEvent MissionCompleteAnimationDone;

	public static void SendMissionCompleteAnimationDoneEvent()
	{
		if ( MissionCompleteAnimationDone != null )
		{
			MissionCompleteAnimationDone();
		}
	}

	public static event MissionEvent RequestedSwapMission;

	public static void SendSwapMissionRequestEvent()
	{
		if ( RequestedSwapMission != null )
		{
			RequestedSwapMission();
		}
	}

	public static event MissionIntEvent MissionRewarded;

	public static void SendMissionRewardedEventEvent( int reward )
	{
		if ( MissionRewarded != null )
		{
			MissionRewarded( reward );
		}
	}
}
