/*
 * Marks the last level of each world as special, counting zero-based list positions: with 10
 * levels per world, indices 9 and 19 are special and index 0 never is.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using LooperServerObject;

public static class LevelExtension
{
	public static bool IsSpecialLevel(this List<Level> levelList, Level level, int levelsPerWorld)
	{
		// A level not in the list gives -1, and (-1 + 1) % levelsPerWorld is 0, so it returns
		// true.
		int index = levelList.IndexOf(level);

		if (index == 0)
		{
			return false; // Level 1 is never special
		} 
		else if ((index + 1) % levelsPerWorld == 0)
		{
			return true;
		}

		return false;
	}
	
	public static bool IsSpecialLevel(this List<Level> levelList, int index, int levelsPerWorld)
	{
		
		if (index == 0)
		{
			return false; // Level 1 is never special
		} 
		else if ((index + 1) % levelsPerWorld == 0)
		{
			return true;
		}

		return false;
	}

}
