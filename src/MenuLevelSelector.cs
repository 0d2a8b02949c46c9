/*
 * Turns menu button presses into level loads. Each public handler passes a fixed scene name, or a
 * saved build index, to an OpenLevel overload. That overload checks the shared LoadingManager,
 * spawns a GameModeOverride object carrying the chosen mode unless the mode is Ignore, and then
 * asks LoadingManager to load. The single-argument overloads and the story-level buttons pass
 * Ignore, so they create no override. BeginDemo also spawns a DemoTimer after the load request and
 * seeds it with the start level and the configured seconds.
 */
using UnityEngine;

public class MenuLevelSelector : MonoBehaviour {

	/// <summary>
	/// Prefab instantiated on each load that sets a mode. It must carry a GameModeOverride
	/// component, because OpenLevel fetches that component and writes the mode into it.
	/// </summary>
	public GameObject gameModeOverride;
	/// <summary>
	/// Prefab that must carry a DemoTimer component; BeginDemo configures the copy it spawns.
	/// </summary>
	public GameObject demoTimer;

	[Tooltip("The time, in seconds, that the demo should take. 900 seconds = 15 minutes, 600 seconds = 10 minutes.")]
	public int DemoTimeSeconds = 900;

	[Tooltip("The time, in seconds, that the Time Trial should take during the demo. 900 seconds = 15 minutes")]
	public int TimeTrialTime = 900;

	public void BeginDemo() {
		// A press while a load is running opens nothing, so it spawns no timer either.
		if(LoadingManager.instance.isLoading) {
			return;
		}

		// The same name goes to OpenLevel and to the timer's StartOnLevel, so changing it here
		// changes both together.
		string demoStartLevel = "Level 1a - Tutorial";
		OpenLevel(demoStartLevel, GameInstantiator.GameMode.Tutorial);

		// Reached only when no load was running at entry, so OpenLevel did not return early either
		// and a load was requested.
		GameObject demoTimerInstance = Instantiate(demoTimer);
		DemoTimer demoTimerScript = demoTimerInstance.GetComponent<DemoTimer>();
		demoTimerScript.StartOnLevel = demoStartLevel;
		demoTimerScript.StartTimeSeconds = DemoTimeSeconds;
	}

	/// <summary>
	/// The steps run in a fixed order: guard, optional override spawn, then the load request. The
	/// override object therefore already exists when LoadLevel is called.
	/// </summary>
	private void OpenLevel(string levelName, GameInstantiator.GameMode levelGameMode) {
		if(LoadingManager.instance.isLoading) {
			return;
		}
			
		if(levelGameMode != GameInstantiator.GameMode.Ignore) {
			GameObject gameModeOverrideObject = Instantiate(gameModeOverride);
			gameModeOverrideObject.GetComponent<GameModeOverride>().GameMode = levelGameMode;
			// Renamed to drop the "(Clone)" suffix that Unity adds to instantiated objects, so the
			// object carries the plain name GameModeOverride.
			gameModeOverrideObject.name = "GameModeOverride";
		}
		
		LoadingManager.instance.LoadLevel(levelName);
		
	}

	/// <summary>
	/// Like the string overload, a call while a load is running returns before spawning an
	/// override or requesting a load.
	/// </summary>
	private void OpenLevel(int buildIndex, GameInstantiator.GameMode levelGameMode) {
		if(LoadingManager.instance.isLoading) {
			return;
		}

		if(levelGameMode != GameInstantiator.GameMode.Ignore) {
			GameObject gameModeOverrideObject = Instantiate(gameModeOverride);
			gameModeOverrideObject.GetComponent<GameModeOverride>().GameMode = levelGameMode;
			gameModeOverrideObject.name = "GameModeOverride";
		}
		
		// Loads by scene build index rather than by name; LoadSavedGameLevel reaches this with the
		// stored index.
		LoadingManager.instance.LoadLevel(buildIndex);
	}

	/// <summary>
	/// Both single-argument overloads pass Ignore, so they load without spawning a mode override.
	/// </summary>
	private void OpenLevel(int buildIndex) {
		OpenLevel(buildIndex, GameInstantiator.GameMode.Ignore);
	}

	private void OpenLevel(string levelName) {
		OpenLevel(levelName, GameInstantiator.GameMode.Ignore);
	}

	// Called in Inspector on Buttons
	public void LoadLevel(string levelName) {
		OpenLevel(levelName);
	}

	public void NewStory() {
		// Starts story mode from the intro scene rather than from a level. Unlike the individual
		// story-level buttons below, it sets the Story mode override.
		OpenLevel("IntroSequence", GameInstantiator.GameMode.Story);
	}

	// Story Mode Levels

	public void Load1aTutorial() {
		OpenLevel("Level 1a - Tutorial");
	}

	public void Load1b() {
		OpenLevel("Level 1b - New World");
	}

	public void Load1c() {
		OpenLevel("Level 1c - Wall Running");
	}

	public void Load1d() {
		OpenLevel("Level 1d - First Test");
	}

	public void Load2a() {
		OpenLevel("Level 2a - Laser Walls");
	}

	public void Load2b() {
		OpenLevel("Level 2b - Waterfalls");
	}

	public void Load2c() {
		OpenLevel("Level 2c - Flow State");
	}

	public void Load2d() {
		OpenLevel("Level 2d - Slalom");
	}

	public void Load3a() {
		OpenLevel("Level 3a - Switches & Platforms");
	}

	public void Load3b() {
		OpenLevel("Level 3b - Moving Platforms");
	}

	public void Load3c() {
		OpenLevel("Level 3c - Advanced Switches");
	}

	public void Load3d() {
		OpenLevel("Level 3d - Solo Platform");
	}

	public void Load4a() {
		OpenLevel("Level 4a - Power Combos");
	}

	public void Load4b() {
		OpenLevel("Level 4b - Progressive Lasers");
	}

	public void Load4c() {
		OpenLevel("Level 4c - Super Powers");
	}

	public void Load4d() {
		OpenLevel("Level 4d - Penultimate Challenge");
	}

	public void Load5a() {
		OpenLevel("Level 5a - Nearing The Summit");
	}

	public void Load5b() {
		OpenLevel("Level 5b - The End's In Sight");
	}

	public void Load5c() {
		OpenLevel("Level 5c - Fast Approach");
	}

	public void Load5d() {
		OpenLevel("Level 5d - Tower Traversal");
	}

	// Bonus Mode Levels

	public void LoadBonusLevel1() {
		// Every bonus handler, and the time-trial handler, spawns an override with
		// GameMode.BonusLevel.
		OpenLevel("Level B1 - Smooth Running", GameInstantiator.GameMode.BonusLevel);
	}

	public void LoadBonusLevel2() {
		OpenLevel("Level B2 - All Powers", GameInstantiator.GameMode.BonusLevel);
	}

	public void LoadBonusLevel3() {
		OpenLevel("Level B3 - Split Paths", GameInstantiator.GameMode.BonusLevel);
	}

	public void LoadBonusLevel4() {
		OpenLevel("Level B4 - Locked", GameInstantiator.GameMode.BonusLevel);
	}

	public void LoadBonusLevel5() {
		OpenLevel("Level B5 - Speedrun Hero", GameInstantiator.GameMode.BonusLevel);
	}

	public void LoadBonusLevel6() {
		OpenLevel("Level B6 - Timing", GameInstantiator.GameMode.BonusLevel);
	}

	public void LoadBonusLevel7() {
		OpenLevel("Level B7 - Ducking & Weaving", GameInstantiator.GameMode.BonusLevel);
	}

	public void LoadBonusLevel8() {
		OpenLevel("Level B8 - Forked Path", GameInstantiator.GameMode.BonusLevel);
	}

	public void LoadBonusLevel10() {
		OpenLevel("Level B10 - Lasers. Lasers Everywhere", GameInstantiator.GameMode.BonusLevel);
	}

	public void LoadBonusLevel11() {
		OpenLevel("Level B11 - Apex or Nadir", GameInstantiator.GameMode.BonusLevel);
	}

	public void LoadBonusLevel12() {
		OpenLevel("Level B12 - Switch Heavy", GameInstantiator.GameMode.BonusLevel);
	}

	public void LoadBonusLevel13() {
		OpenLevel("Level B13 - Changing Gravity", GameInstantiator.GameMode.BonusLevel);
	}

	public void LoadBonusLevel14() {
		OpenLevel("Level B14 - Half Pipe", GameInstantiator.GameMode.BonusLevel);
	}

	public void LoadBonusLevel15() {
		OpenLevel("Level B15 - Just In Time", GameInstantiator.GameMode.BonusLevel);
	}

	public void LoadBonusLevel16() {
		OpenLevel("Level B16 - Maze Runner", GameInstantiator.GameMode.BonusLevel);
	}

	public void LoadBonusLevel17() {
		OpenLevel("Level B17 - S-Bends", GameInstantiator.GameMode.BonusLevel);
	}

	public void LoadBonusLevel18() {
		OpenLevel("Level B18 - Retracing Steps", GameInstantiator.GameMode.BonusLevel);
	}

	public void LoadBonusLevel19() {
		OpenLevel("Level B19 - Shape Shifting", GameInstantiator.GameMode.BonusLevel);
	}

	public void LoadBonusLevel20() {
		OpenLevel("Level B20 - Rollercoaster", GameInstantiator.GameMode.BonusLevel);
	}

	public void LoadTimeTrialLevel() {
		// The time trial reuses the BonusLevel mode; no separate time-trial mode is set here.
		OpenLevel("Level TT - PowerSplit", GameInstantiator.GameMode.BonusLevel);
	}

	public void LoadSavedGameLevel() {
		// -1 marks the absence of a saved game; any other value is treated as a scene build index.
		int savedGameLevelIndex = SaveDataManager.GetSavedGameLevelId();
		if(savedGameLevelIndex == -1) {
			// With no save, play falls back to the first tutorial level, loaded without a mode
			// override.
			Load1aTutorial();
			return;
		}

		// A save resumes in Story mode by build index; for example, a stored 5 loads the scene at
		// build index 5 with the Story override.
		OpenLevel(savedGameLevelIndex, GameInstantiator.GameMode.Story);
	}
}
