/*
 * Keeps the player's dog tag balances and which tags were picked up in each level. A spendable
 * balance can be reset to a separately stored permanent balance, and the "boot_camp" scene has its
 * own counter. Collection state is a grid indexed by level and tag slot; levels are numbered from
 * 1 and stored at row levelNumber-1. Out-of-range level or slot numbers are ignored by the setter,
 * and the queries return false or 0 for them.
 */
using UnityEngine;

public static class DogTags
{
	private static int dogTags;
	private static int permanentDogTags;
	
	// We have 30 level in the game, each level has only 3 dog tags maximum.
	private static int maxCountInLevels = 3;
	
	/// <summary>
	/// Tags placed in each level, indexed by levelNumber-1, so entry 6 (value 2) is level 6.
	/// </summary>
	private static int[] dogTagsCountInLevel = new int[] {
		1, 1, 1, 0, 1, 2, 
		1, 1, 1, 1, 1, 1, 
		0, 1, 1, 1, 1, 1, 
		1, 1, 1, 1, 1, 1, 
		2, 2, 1, 0, 2, 2
	};
	
	/// <summary>
	/// One row per level and one column per tag slot.
	/// </summary>
	private static bool[,] isCollectedDogTag = new bool[SoldiersGlobalData.MAX_LEVEL_COUNT, maxCountInLevels];
	
	public static void AddDogTagToIsCollected(int levelNumber, int dogTagNumber)
	{
		if(levelNumber > 0 && levelNumber <= isCollectedDogTag.GetLength(0)
			  && dogTagNumber >= 0 && dogTagNumber < maxCountInLevels)
			isCollectedDogTag[levelNumber-1, dogTagNumber] = true;
	}
	
	public static void SetAllIsCollectedDogTag(bool[,] isCollected)
	{
		// Copies into a new array, so later edits to the argument leave the stored state alone;
		// the argument needs at least this many rows and columns.
		isCollectedDogTag = new bool[SoldiersGlobalData.MAX_LEVEL_COUNT, maxCountInLevels];
		for(int i=0; i<isCollectedDogTag.GetLength(0); i++)
		{
			for(int j=0; j<maxCountInLevels; j++)
			{
				isCollectedDogTag[i, j] = isCollected[i, j];
			}
		}
	}
	
	public static void ResetIsCollectedDogTag()
	{
		isCollectedDogTag = new bool[SoldiersGlobalData.MAX_LEVEL_COUNT, maxCountInLevels];
	}
	
	public static bool[,] GetAllIsCollectedDogTag()
	{
		// Returns the stored array itself, so writes by the caller change the collected state.
		return isCollectedDogTag;
	}
	
	public static bool IsCollectedDogTag(int levelNumber, int dogTagNumber)
	{
		if(levelNumber > 0 && levelNumber <= isCollectedDogTag.GetLength(0)
			&& dogTagNumber >= 0 && dogTagNumber < maxCountInLevels
			&& isCollectedDogTag[levelNumber-1, dogTagNumber])
			return true;
		return false;
	}
	
	public static int GetRemainingDogTagsInLevel(int levelNumber)
	{
		int remaining = 0;
		if(levelNumber > 0 && levelNumber <= isCollectedDogTag.GetLength(0))
		{
			// Counts unset slots among the level's placed tags only; e.g. level 6 with slot 0
			// collected gives 1.
			for(int i=0; i<dogTagsCountInLevel[levelNumber-1] && i<maxCountInLevels; i++)
			{
				if(!isCollectedDogTag[levelNumber-1, i])
				{
					remaining++;
				}
			}
		}
		
		return remaining;
	}
	
	public static int GetDogTagsOriginalCountInLevel(int levelNumber)
	{
		if(levelNumber > 0 && levelNumber <= isCollectedDogTag.GetLength(0))
			return dogTagsCountInLevel[levelNumber-1];
		return 0;
	}
	
	private static int bootCampDogTags = 0;
	
	public static int GetDogTags()
	{
		// While boot camp is loaded, its counter is used instead of the main balance.
		if(Application.loadedLevelName == "boot_camp")
			return bootCampDogTags;
		return dogTags;
	}
	
	public static void AddDogTags(int amount)
	{
		if(Application.loadedLevelName == "boot_camp")
			bootCampDogTags += amount;
		else
			dogTags += amount;
	}
	
	public static void ReduceDogTags(int amount)
	{
		// Acts on the main balance even in boot camp, like IsEnough.
		dogTags -= amount;
	}
	
	public static bool IsEnough(int amount)
	{
		if(dogTags >= amount)
			return true;
		return false;
	}
	
	public static void SetDogTags(int amount)
	{
		dogTags = amount;
	}
	
	public static int GetPermanentDogTags()
	{
		return permanentDogTags;
	}
	
	public static void AddPermanentDogTags(int amount)
	{
		permanentDogTags += amount;
	}
	
	public static void SetPermanentDogTags(int amount)
	{
		permanentDogTags = amount;
	}
	
	public static void ResetDogTagsToPermanentLevel()
	{
		// Drops gains not yet saved as permanent.
		dogTags = permanentDogTags;
	}
	
	public static void ResetBootCampDogTags()
	{
		bootCampDogTags = 0;
	}
}
