/*
 * Turns a level's best time into a medal by comparing it against a fixed table of four cut-off
 * times per level. The table is keyed by level name, filled from LevelNames for the story levels,
 * the bonus levels and the standard speedrun. GetMedalOf either reads the top stored time through
 * SQLInterface or takes a time from the caller. Both paths go through FindBestMedal, which looks
 * up the level's cut-offs and hands them to FindBestMedalInMedalTimes to pick the tightest one
 * met. A level with no table entry, or with no stored time, gets Medal.None.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Holds the four cut-off times for one level. A time at or below a property earns that medal, so
/// the values must fall from Bronze to Dev, as every row of the table does.
/// </summary>
public class MedalTimeEnum
{
	public float Bronze {get; set; }
	public float Silver {get; set; }
	public float Gold {get; set; }
	public float Dev {get; set; }
}

public static class MedalAwarder
{
	/// <summary>
	/// Ranks are numbered upward from None (0) to Dev (5) as the cut-offs get tighter. Complete is
	/// what a recorded time slower than every cut-off earns.
	/// </summary>
	public enum Medal
    {
		None = 0,
        Complete = 1,
        Bronze = 2,
        Silver = 3,
        Gold = 4,
        Dev = 5
	}

    /// <summary>
    /// Built during type initialization from the names LevelNames returns at that moment. The
    /// collection initializer adds each pair with Add, so two entries resolving to the same name
    /// would throw while the type initializes and leave MedalAwarder unusable. Story and bonus
    /// levels each take indices 0 to 19, and the last entry covers the standard speedrun, whose
    /// cut-offs are far larger than any single level's.
    /// </summary>
    private static readonly Dictionary<string, MedalTimeEnum> MedalTimes = new Dictionary<string, MedalTimeEnum>
        {
            {
                LevelNames.GetStoryLevelName(0), new MedalTimeEnum
                {
                    Bronze = 143.43f,
                    Silver = 110.33f,
                    Gold = 91.94f,
                    Dev = 86.64f
                }
            },


            {
                LevelNames.GetStoryLevelName(1), new MedalTimeEnum
                {
                    Bronze = 98.29f,
                    Silver = 75.61f,
                    Gold = 63.01f,
                    Dev = 60.27f
                }
            },
            
            
            {
                LevelNames.GetStoryLevelName(2), new MedalTimeEnum
                {
                    Bronze = 65.08f,
                    Silver = 50.06f,
                    Gold = 41.72f,
                    Dev = 38.86f
                }
            },
            
            {
                LevelNames.GetStoryLevelName(3), new MedalTimeEnum
                {
                    Bronze = 108.93f,
                    Silver = 83.8f,
                    Gold = 69.83f,
                    Dev = 65.89f
                }
            },


            {
                LevelNames.GetStoryLevelName(4), new MedalTimeEnum
                {
                    Bronze = 72.04f,
                    Silver = 55.42f,
                    Gold = 46.18f,
                    Dev = 44.66f
                }
            },
            
            
            {
                LevelNames.GetStoryLevelName(5), new MedalTimeEnum
                {
                    Bronze = 125.85f,
                    Silver = 96.8f,
                    Gold = 80.67f,
                    Dev = 77.76f
                }
            },
            
            {
                LevelNames.GetStoryLevelName(6), new MedalTimeEnum
                {
                    Bronze = 108.48f,
                    Silver = 83.45f,
                    Gold = 69.54f,
                    Dev = 49.43f
                }
            },


            {
                LevelNames.GetStoryLevelName(7), new MedalTimeEnum
                {
                    Bronze = 149.49f,
                    Silver = 114.99f,
                    Gold = 95.83f,
                    Dev = 87.73f
                }
            },
            
            
            {
                LevelNames.GetStoryLevelName(8), new MedalTimeEnum
                {
                    Bronze = 147.09f,
                    Silver = 113.15f,
                    Gold = 94.29f,
                    Dev = 92.94f
                }
            },
            
            {
                LevelNames.GetStoryLevelName(9), new MedalTimeEnum
                {
                    Bronze = 132.77f,
                    Silver = 102.13f,
                    Gold = 85.11f,
                    Dev = 82.61f
                }
            },


            {
                LevelNames.GetStoryLevelName(10), new MedalTimeEnum
                {
                    Bronze = 106.31f,
                    Silver = 81.78f,
                    Gold = 68.15f,
                    Dev = 64.93f
                }
            },
            
            
            {
                LevelNames.GetStoryLevelName(11), new MedalTimeEnum
                {
                    Bronze = 141.15f,
                    Silver = 108.58f,
                    Gold = 90.48f,
                    Dev = 86.4f
                }
            },
            
            {
                LevelNames.GetStoryLevelName(12), new MedalTimeEnum
                {
                    Bronze = 124.05f,
                    Silver = 95.42f,
                    Gold = 79.52f,
                    Dev = 77.27f
                }
            },


            {
                LevelNames.GetStoryLevelName(13), new MedalTimeEnum
                {
                    Bronze = 173.99f,
                    Silver = 133.84f,
                    Gold = 111.53f,
                    Dev = 107.57f
                }
            },
            
            
            {
                LevelNames.GetStoryLevelName(14), new MedalTimeEnum
                {
                    Bronze = 96.95f,
                    Silver = 74.58f,
                    Gold = 62.15f,
                    Dev = 56.99f
                }
            },
            
            {
                LevelNames.GetStoryLevelName(15), new MedalTimeEnum
                {
                    Bronze = 114.1f,
                    Silver = 87.77f,
                    Gold = 73.14f,
                    Dev = 71.87f
                }
            },


            {
                LevelNames.GetStoryLevelName(16), new MedalTimeEnum
                {
                    Bronze = 165.42f,
                    Silver = 127.25f,
                    Gold = 106.04f,
                    Dev = 102.84f
                }
            },
            
            
            {
                LevelNames.GetStoryLevelName(17), new MedalTimeEnum
                {
                    Bronze = 139.87f,
                    Silver = 107.59f,
                    Gold = 89.66f,
                    Dev = 87.17f
                }
            },
            
            {
                LevelNames.GetStoryLevelName(18), new MedalTimeEnum
                {
                    Bronze = 185.97f,
                    Silver = 143.05f,
                    Gold = 119.21f,
                    Dev = 89.13f
                }
            },


            {
                LevelNames.GetStoryLevelName(19), new MedalTimeEnum
                {
                    Bronze = 220.44f,
                    Silver = 169.57f,
                    Gold = 141.31f,
                    Dev = 137.92f
                }
            },
            
            
            
            
            // BONUS
            
            {
                LevelNames.GetBonusLevelName(0), new MedalTimeEnum
                {
                    Bronze = 89.09f,
                    Silver = 68.53f,
                    Gold = 57.11f,
                    Dev = 56.39f
                }
            },
            
            {
                LevelNames.GetBonusLevelName(1), new MedalTimeEnum
                {
                    Bronze = 100.19f,
                    Silver = 77.08f,
                    Gold = 64.23f,
                    Dev = 58.89f
                }
            },
            
            
            {
                LevelNames.GetBonusLevelName(2), new MedalTimeEnum
                {
                    Bronze = 116.66f,
                    Silver = 89.74f,
                    Gold = 74.78f,
                    Dev = 72.71f
                }
            },
            
            {
                LevelNames.GetBonusLevelName(3), new MedalTimeEnum
                {
                    Bronze = 102.91f,
                    Silver = 79.16f,
                    Gold = 66.5f,
                    Dev = 57.51f
                }
            },


            {
                LevelNames.GetBonusLevelName(4), new MedalTimeEnum
                {
                    Bronze = 98.22f,
                    Silver = 75.55f,
                    Gold = 62.96f,
                    Dev = 62.65f
                }
            },
            
            
            {
                LevelNames.GetBonusLevelName(5), new MedalTimeEnum
                {
                    Bronze = 125.35f,
                    Silver = 96.42f,
                    Gold = 80.35f,
                    Dev = 78.83f
                }
            },
            
            {
                LevelNames.GetBonusLevelName(6), new MedalTimeEnum
                {
                    Bronze = 151.32f,
                    Silver = 116.4f,
                    Gold = 97f,
                    Dev = 94.59f
                }
            },


            {
                LevelNames.GetBonusLevelName(7), new MedalTimeEnum
                {
                    Bronze = 212.86f,
                    Silver = 163.74f,
                    Gold = 136.45f,
                    Dev = 131.51f
                }
            },
            
            
            {
                LevelNames.GetBonusLevelName(8), new MedalTimeEnum
                {
                    Bronze = 104.68f,
                    Silver = 80.52f,
                    Gold = 67.1f,
                    Dev = 65.22f
                }
            },
            
            {
                LevelNames.GetBonusLevelName(9), new MedalTimeEnum
                {
                    Bronze = 210.72f,
                    Silver = 162.1f,
                    Gold = 135.08f,
                    Dev = 132.39f
                }
            },


            {
                LevelNames.GetBonusLevelName(10), new MedalTimeEnum
                {
                    Bronze = 123.05f,
                    Silver = 94.65f,
                    Gold = 78.88f,
                    Dev = 78.02f
                }
            },
            
            
            {
                LevelNames.GetBonusLevelName(11), new MedalTimeEnum
                {
                    Bronze = 138.98f,
                    Silver = 106.91f,
                    Gold = 89.71f,
                    Dev = 82.16f
                }
            },
            
            {
                LevelNames.GetBonusLevelName(12), new MedalTimeEnum
                {
                    Bronze = 120.62f,
                    Silver = 92.78f,
                    Gold = 77.32f,
                    Dev = 75.44f
                }
            },


            {
                LevelNames.GetBonusLevelName(13), new MedalTimeEnum
                {
                    Bronze = 147.95f,
                    Silver = 113.81f,
                    Gold = 94.84f,
                    Dev = 93.51f
                }
            },
            
            
            {
                LevelNames.GetBonusLevelName(14), new MedalTimeEnum
                {
                    Bronze = 114.5f,
                    Silver = 88.08f,
                    Gold = 73.4f,
                    Dev = 72.63f
                }
            },
            
            {
                LevelNames.GetBonusLevelName(15), new MedalTimeEnum
                {
                    Bronze = 163.85f,
                    Silver = 126.04f,
                    Gold = 105.03f,
                    Dev = 104.29f
                }
            },


            {
                LevelNames.GetBonusLevelName(16), new MedalTimeEnum
                {
                    Bronze = 106.42f,
                    Silver = 81.86f,
                    Gold = 68.22f,
                    Dev = 66.54f
                }
            },
            
            
            {
                LevelNames.GetBonusLevelName(17), new MedalTimeEnum
                {
                    Bronze = 141.37f,
                    Silver = 108.74f,
                    Gold = 90.62f,
                    Dev = 89.38f
                }
            },
            
            {
                LevelNames.GetBonusLevelName(18), new MedalTimeEnum
                {
                    Bronze = 153.47f,
                    Silver = 118.06f,
                    Gold = 98.38f,
                    Dev = 97.16f
                }
            },


            {
                LevelNames.GetBonusLevelName(19), new MedalTimeEnum
                {
                    Bronze = 174.92f,
                    Silver = 134.55f,
                    Gold = 112.13f,
                    Dev = 111.22f
                }
            },
            
            
            {
                LevelNames.standardSpeedrunName, new MedalTimeEnum
                {
                    Bronze = 5350.38f,
                    Silver = 4115.68f,
                    Gold = 3429.73f,
                    Dev = 3259.38f
                }
            }
	};
	
	/// <summary>
	/// Grades the best stored time of a level: the first entry of the sequence SQLInterface returns
	/// is taken as that time. A null or empty result means nothing was recorded, which gives
	/// Medal.None rather than Complete.
	/// </summary>
	public static Medal GetMedalOf(string levelName)
    {
        IEnumerable<HighScoreType> topTime = SQLInterface.GetTopTimes(levelName, 1);

        // Testing for null before Count() matters because Count() throws on a null sequence.
        if (topTime != null && topTime.Count() > 0)
        {
			float time = topTime.First().ScoreTime;
			return FindBestMedal(levelName, time, MedalTimes);
        }

        return Medal.None;
	}

    /// <summary>
    /// Uses the same grading for a time supplied by the caller, without reading stored scores, so a
    /// level with no stored records can still earn a medal here.
    /// </summary>
    public static Medal GetMedalOf(string levelName, float topTime)
    {
        return FindBestMedal(levelName, topTime, MedalTimes);
	}
	
    /// <summary>
    /// Looks the level up in the table passed in rather than the built-in one; an unknown name logs
    /// a message and yields Medal.None. Neither aMedalTimes nor levelName may be null, since
    /// TryGetValue throws on a null key. Example: the story level at index 0 with 100 gives Silver,
    /// because 100 is above Gold's 91.94 but within Silver's 110.33.
    /// </summary>
    public static Medal FindBestMedal(string levelName, float topTime, Dictionary<string, MedalTimeEnum> aMedalTimes)
    {
        MedalTimeEnum medalTimes;
		if (aMedalTimes.TryGetValue(levelName, out medalTimes)){
        	return FindBestMedalInMedalTimes(topTime, medalTimes);
		} else {
			Debug.Log("No medal awards table found for: " + levelName);
		}
		return Medal.None;
	}
	
    /// <summary>
    /// Checks cut-offs from tightest to loosest and returns the first one met; a time exactly equal
    /// to a cut-off earns it because the comparisons use &lt;=. Example with story index 6: 49.43
    /// gives Dev, 50 gives Gold (at most 69.54), 108.48 gives Bronze and 108.49 gives Complete.
    /// </summary>
    private static Medal FindBestMedalInMedalTimes(float topTime, MedalTimeEnum medalTimes)
    {
        // A null row, which a caller's own table could hold, means no medal rather than an
        // exception.
        if (medalTimes == null)
        {
			return Medal.None;
        }

        // Dev is tested first because a time within Dev's cut-off also meets every looser one;
        // testing Bronze first would give every fast time Bronze.
        if (topTime <= medalTimes.Dev)
        {
            return Medal.Dev;
        }

        if (topTime <= medalTimes.Gold)
        {
            return Medal.Gold;
        }

        if (topTime <= medalTimes.Silver)
        {
            return Medal.Silver;
        }

        if (topTime <= medalTimes.Bronze)
        {
            return Medal.Bronze;
        }

        // Reached when the time is slower than Bronze, so a recorded but slow time still counts as
        // finishing. A NaN time also lands here, since every comparison with NaN is false.
        return Medal.Complete;
	}
	
    /// <summary>
    /// Returns the level's row from the built-in table, or null for an unknown name, so callers
    /// must check for null before reading the times; a null name throws.
    /// </summary>
    public static MedalTimeEnum GetMedalsOfLevel(string levelName)
    {
        MedalTimeEnum medalTimes;

        return MedalTimes.TryGetValue(levelName, out medalTimes) ? medalTimes : null;
    }

    /// <summary>
    /// Returns the table object itself, not a copy. Entries added, removed or changed through it
    /// are seen by every later GetMedalOf and GetMedalsOfLevel call.
    /// </summary>
    public static Dictionary<string, MedalTimeEnum> GetMedalTimesDictionary()
    {
        return MedalTimes;
    }
}
