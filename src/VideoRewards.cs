using System.Collections.Generic;
using Core.Utils;

/// <summary>
/// Video rewards.
/// </summary>
public class VideoRewards 
{
	/// <summary>
	/// Reward state is kept per level number in static memory only, so it lasts for the process and
	/// is not saved.
	/// </summary>
	private static Dictionary<int, int> s_helpingHandCount = new Dictionary<int, int>();
	private static HashSet<int> s_slowDownActive = new HashSet<int>();
	private static HashSet<int> s_solutionWidget = new HashSet<int>();

	/// <summary>
	/// Determines whether this instance is slow down active the specified level.
	/// </summary>
	/// <returns><c>true</c> if this instance is slow down active the specified level; otherwise, <c>false</c>.</returns>
	/// <param name="level">Level.</param>
	public static bool IsSlowDownActive(int level)
	{
		return s_slowDownActive.Contains(level);
	}

	/// <summary>
	/// Determines whether this instance is solution active the specified level.
	/// </summary>
	/// <returns><c>true</c> if this instance is solution active the specified level; otherwise, <c>false</c>.</returns>
	/// <param name="level">Level.</param>
	public static bool IsSolutionActive(int level)
	{
		return s_solutionWidget.Contains(level);
	}

	/// <summary>
	/// Activates the slow down.
	/// </summary>
	/// <param name="level">Level.</param>
	public static void ActivateSlowDown(int level)
	{
		// HashSet.Add already ignores duplicates; activating twice has no further effect.
		if (!s_slowDownActive.Contains(level))
		{
			s_slowDownActive.Add(level);
		}
	}

	/// <summary>
	/// Activates the solution.
	/// </summary>
	/// <param name="level">Level.</param>
	public static void ActivateSolution(int level)
	{
		if (!s_solutionWidget.Contains(level))
		{
			s_solutionWidget.Add(level);
		}
	}

	/// <summary>
	/// Gets the helping hand count.
	/// </summary>
	/// <returns>The helping hand count.</returns>
	/// <param name="level">Level.</param>
	public static int GetHelpingHandCount(int level)
	{
		if (s_helpingHandCount.ContainsKey(level))
		{
			return s_helpingHandCount[level];
		}
		return 0;
	}

	/// <summary>
	/// Activates the helping hand.
	/// </summary>
	/// <param name="level">Level.</param>
	public static void ActivateHelpingHand(int level)
	{
		// Each activation reveals one more, which HelpingHandWidget limits against the level's
		// beat count.
		if (s_helpingHandCount.ContainsKey(level))
		{
			s_helpingHandCount[level]++;
		}
		else
		{
			s_helpingHandCount.Add(level, 1);
		}
	}
}
