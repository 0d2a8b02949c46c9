using System;
using System.Collections.Generic;

/// <summary>
/// The scene names of the 20 story and 20 bonus levels, in the order the menu loads them, and the
/// names the three kinds of speedrun keep their scores and medals under. All of it is static, so
/// it can be read before any scene is loaded.
/// </summary>
public class LevelNames {
	public static readonly string standardSpeedrunName = "Speedrun - Standard";
	public static readonly string randomSpeedrunName = "Speedrun - Random";
	public static readonly string seededSpeedrunName = "Speedrun - Seeded";

	/// <summary>
	/// Story level i is build index i + 1, after the menu at build index 0.
	/// </summary>
	private static readonly string[] storyLevelNames = {
		"Level 1a - Tutorial",
		"Level 1b - New World",
		"Level 1c - Wall Running",
		"Level 1d - First Test",
		"Level 2a - Laser Walls",
		"Level 2b - Waterfalls",
		"Level 2c - Flow State",
		"Level 2d - Slalom",
		"Level 3a - Switches & Platforms",
		"Level 3b - Moving Platforms",
		"Level 3c - Advanced Switches",
		"Level 3d - Solo Platform",
		"Level 4a - Power Combos",
		"Level 4b - Progressive Lasers",
		"Level 4c - Super Powers",
		"Level 4d - Penultimate Challenge",
		"Level 5a - Nearing The Summit",
		"Level 5b - The End's In Sight",
		"Level 5c - Fast Approach",
		"Level 5d - Tower Traversal"
	};

	private static readonly string[] bonusLevelNames = {
		"Level B1 - Smooth Running",
		"Level B2 - All Powers",
		"Level B3 - Split Paths",
		"Level B4 - Locked",
		"Level B5 - Speedrun Hero",
		"Level B6 - Timing",
		"Level B7 - Ducking & Weaving",
		"Level B8 - Forked Path",
		"Level B9 - Leap Of Faith",
		"Level B10 - Lasers. Lasers Everywhere",
		"Level B11 - Apex or Nadir",
		"Level B12 - Switch Heavy",
		"Level B13 - Changing Gravity",
		"Level B14 - Half Pipe",
		"Level B15 - Just In Time",
		"Level B16 - Maze Runner",
		"Level B17 - S-Bends",
		"Level B18 - Retracing Steps",
		"Level B19 - Shape Shifting",
		"Level B20 - Rollercoaster"
	};

	public static string GetStoryLevelName(int index) {
		return storyLevelNames[index];
	}

	public static string GetBonusLevelName(int index) {
		return bonusLevelNames[index];
	}

	public static int GetStoryLevelCount() {
		return storyLevelNames.Length;
	}

	public static int GetBonusLevelCount() {
		return bonusLevelNames.Length;
	}

	public static IEnumerable<string> GetStoryLevelNames() {
		return storyLevelNames;
	}

	public static IEnumerable<string> GetBonusLevelNames() {
		return bonusLevelNames;
	}

	public static bool CheckStoryLevelName(string sceneName) {
		return GetStoryLevelIndex(sceneName) != -1;
	}

	public static bool CheckBonusLevelName(string sceneName) {
		return GetBonusLevelIndex(sceneName) != -1;
	}

	/// <returns>The level's place in the story list, or -1 for a scene that is not a story level.</returns>
	public static int GetStoryLevelIndex(string sceneName) {
		return Array.IndexOf(storyLevelNames, sceneName);
	}

	/// <returns>The level's place in the bonus list, or -1 for a scene that is not a bonus level.</returns>
	public static int GetBonusLevelIndex(string sceneName) {
		return Array.IndexOf(bonusLevelNames, sceneName);
	}
}
