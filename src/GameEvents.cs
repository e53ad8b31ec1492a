/*
 * Acts as a global static event hub: gameplay code calls a Send method, and every handler
 * subscribed to the matching event runs at once, synchronously and in subscription order. Each
 * Send method checks for subscribers first, so raising an event that nobody listens to does
 * nothing. Because the events are static, subscriptions outlive any single object until they are
 * removed with -=.
 */
using UnityEngine;

public class GameEvents
{
	public delegate void EventDelegate ();
	public delegate void EventBoolDelegate (bool param);

	public static event EventDelegate BallsCollided;
	public static void SendBallsCollidedEvent() {
		// If a handler throws, the remaining handlers of that event are not called and the
		// exception reaches the caller of the Send method.
		if( null != BallsCollided ) {
			BallsCollided();
		}
	}
	
	public static event EventDelegate LastBallAdded;
	public static void SendLastBallAddedEvent() {
		if( null != LastBallAdded ) {
			LastBallAdded();
		}
	}
	
	public static event EventDelegate SpecialLevelCellClosed;
	public static void SendSpecialLevelCellClosed() {
		if( null != SpecialLevelCellClosed ) {
			SpecialLevelCellClosed();
		}
	}
	
	public static event EventDelegate BallAdded;
	public static void SendBallAddedEvent() {
		if( null != BallAdded ) {
			BallAdded();
		}
	}

	public static event EventDelegate LevelCompleted;
	public static void SendLevelCompletedEvent() {
		if( null != LevelCompleted ) {
			LevelCompleted();
		}
	}
	
	public static event EventDelegate LevelStarted;
	public static void SendLevelStartedEvent() {
		if( null != LevelStarted ) {
			LevelStarted();
		}
	}

	public static event EventDelegate SlowDownActivated;
	public static void SendSlowDownActivatedEvent() {
		if( null != SlowDownActivated ) {
			SlowDownActivated();
		}
	}
	
	public static event EventDelegate HelpingHandActivated;
	public static void SendHelpingHandActivatedEvent() {
		if( null != HelpingHandActivated ) {
			HelpingHandActivated();
		}
	}

		
	public static event EventDelegate SolutionActivated;
	public static void SendSolutionActivatedEvent() {
		if( null != SolutionActivated ) {
			SolutionActivated();
		}
	}

		
	public static event EventDelegate LevelsUpdated;
	public static void SendLevelsUpdatedEvent() {
		if( null != LevelsUpdated ) {
			LevelsUpdated();
		}
	}
	
		
	/// <summary>
	/// LevelLoading is the only event that carries data: a bool that SendLevelLoadingEvent passes
	/// unchanged to each handler.
	/// </summary>
	public static event EventBoolDelegate LevelLoading;
	public static void SendLevelLoadingEvent(bool loading) {
		if( null != LevelLoading ) {
			LevelLoading(loading);
		}
	}
}
