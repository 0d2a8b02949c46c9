/*
 * Drives the game's scene flow end to end through the host. A test starts on the menu or at a
 * build index, then presses menu loaders or calls flow methods directly. It runs frames until a
 * scene is reached and then checks the game mode GameInstantiator settled on, the loads seen
 * through SceneManager.sceneLoaded, the saves and preferences written, and the timer and split
 * display. xUnit builds a new instance for each test, so the constructor's reset and install
 * happen before every test. Story, Walk and Clock are shared helpers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using GameMode = GameInstantiator.GameMode;
using Object = UnityEngine.Object;

public class FlowTests : GameTest {
	public FlowTests() {
		// Each test is a new run of the program: the session's flags (a bonus level played) last for a run.
		Blackboard.RemoveKey("bonuslevels");
		// Registers the flow scenes before any test starts the game.
		FlowScene.Install();
	}

	static T Find<T>() where T : Object {
		return Object.FindObjectOfType<T>();
	}

	/// <summary>
	/// Build index 1 holds the first story level, so the name list is read one lower; Story(3) is
	/// the third story name.
	/// </summary>
	static string Story(int buildIndex) {
		return LevelNames.GetStoryLevelName(buildIndex - 1);
	}

	// 2. Continue
	[Fact]
	public void Job02_ContinueLoadsTheSavedLevelInStoryMode() {
		// A saved id of 3 is what makes Continue interactable and points it at build index 3.
		PlayerPrefs.SetInt("SavedGameLevelId", 3);
		FlowScene.Menu();
		Button continueButton = GameObject.Find("Continue").GetComponent<Button>();
		Assert.True(continueButton.interactable);
		Host.Click(continueButton);
		Assert.True(FlowScene.Reach(Story(3)));
		Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
		Assert.Equal(GameMode.Story, Find<GameInstantiator>().TrueGameMode);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Job02_WithoutASaveContinueIsGreyedAndItsLoaderOpensTheTutorialInItsOwnMode() {
		MenuLevelSelector menu = FlowScene.Menu();
		MenuChanger changer = menu.GetComponent<MenuChanger>();
		Assert.False(changer.continueButton.interactable);
		Assert.Equal(changer.disabledColor, changer.continueText.color);
		// Called directly because the greyed button cannot be clicked. With no save, the first
		// story level is expected in time-attack mode rather than story mode.
		menu.LoadSavedGameLevel();
		Assert.True(FlowScene.Reach(Story(1)));
		Assert.Equal(GameMode.TimeAttack, Find<GameInstantiator>().TrueGameMode);
	}

	// 6. Direct loads
	[Theory]
	[InlineData("LoadBonusLevel1", "Level B1 - Smooth Running", GameMode.BonusLevel)]
	[InlineData("Load1b", "Level 1b - New World", GameMode.TimeAttack)]
	public void Job06_MenuLoadersOpenTheLevelInTheirMode(string loader, string level, GameMode mode) {
		// Press wires a new button to the named loader and clicks it, so the loader runs on the
		// same path a menu click takes.
		FlowScene.Press(FlowScene.Menu(), loader);
		Assert.True(FlowScene.Reach(level));
		Assert.Equal(mode, Find<GameInstantiator>().TrueGameMode);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Job06_EachReturnFromABonusLevelEndsItsOverride() {
		FlowScene.Menu();
		// Two rounds, so the second shows that nothing from the first bonus visit lingers after
		// the return.
		for (int i = 0; i < 2; i++) {
			Find<MenuLevelSelector>().LoadBonusLevel2();
			Assert.True(FlowScene.Reach(LevelNames.GetBonusLevelName(1)));
			Find<LevelChanger>().SkipLevel();
			Assert.True(FlowScene.Reach("Menu"));
			Assert.Null(Find<GameModeOverride>());
		}
		// The session flag set by playing a bonus level survives both returns; the constructor
		// clears it before the next test.
		Assert.True(Blackboard.GetKey("bonuslevels"));
		Find<MenuLevelSelector>().Load1b();
		Assert.True(FlowScene.Reach(Story(2)));
		// Even with the bonus flag set, Load1b is expected in time-attack mode, which shows the
		// override really ended.
		Assert.Equal(GameMode.TimeAttack, Find<GameInstantiator>().TrueGameMode);
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData("LoadBonusLevel1", "LoadTimeTrialLevel", "Level B1 - Smooth Running")]
	[InlineData("LoadSavedGameLevel", "LoadSavedGameLevel", "Level 1c - Wall Running")]
	public void Job06_APressDuringALoadSpawnsNoSecondOverride(string first, string second, string level) {
		PlayerPrefs.SetInt("SavedGameLevelId", 3);
		MenuLevelSelector menu = FlowScene.Menu();
		FlowScene.Press(menu, first);
		// The second press comes before any frame runs, so both land during one load and only one
		// GameModeOverride may exist. With saved id 3, the second row expects the third story
		// level.
		FlowScene.Press(menu, second);
		Assert.Single(Object.FindObjectsOfType<GameModeOverride>());
		Assert.True(FlowScene.Reach(level));
	}

	// 7. Demo
	[Fact]
	public void Job07_TheDemoCountsDownInTheTutorialThenEndsOnTheMenu() {
		MenuLevelSelector menu = FlowScene.Menu();
		// Three seconds keeps the countdown short; frames pass during the load, hence the 1 to
		// 2.99 range below.
		menu.DemoTimeSeconds = 3;
		menu.BeginDemo();
		Assert.True(FlowScene.Reach(Story(1)));
		Assert.Equal(GameMode.Tutorial, Find<GameInstantiator>().TrueGameMode);
		DemoTimer timer = DemoTimer.instance;
		Assert.True(timer.TimerPanel.activeSelf);
		Assert.InRange(timer.TimeRemainingSeconds, 1f, 2.99f);
		// The text is expected as "0:0" plus the whole seconds left: with 2.4 seconds remaining it
		// reads 0:02.
		Assert.Equal("0:0" + Mathf.FloorToInt(timer.TimeRemainingSeconds), timer.TimerTextObject.GetComponent<Text>().text);
		Assert.True(FlowScene.Reach("DemoComplete"));
		// Unity's overloaded == treats a destroyed object as null, so this checks the timer was
		// destroyed by the time DemoComplete loaded.
		Assert.True(timer == null);
		Assert.True(FlowScene.Reach("Menu"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Job07_ADemoLeftForTheMenuEndsItsTimerSoTheNextDemoStartsAfresh() {
		FlowScene.Menu().BeginDemo();
		Assert.True(FlowScene.Reach(Story(1)));
		DemoTimer first = DemoTimer.instance;
		LoadingManager.instance.LoadMenu();
		Assert.True(FlowScene.Reach("Menu"));
		Assert.True(first == null);
		Find<MenuLevelSelector>().BeginDemo();
		Assert.True(FlowScene.Reach(Story(1)));
		// Near 900 seconds means a new timer started from the full time, not the first timer's
		// remainder.
		Assert.InRange(DemoTimer.instance.TimeRemainingSeconds, 898f, 900f);
	}

	// 9. Credits and end sequence
	[Fact]
	public void Job09_TheStoryEndUnlocksTheCreditsAndClearsTheSaveThenCreditsPlayFromTheMenu() {
		// Build index 20 is the last story level here; skipping it is expected to lead to
		// EndSequence.
		PlayerPrefs.SetInt("SavedGameLevelId", 20);
		MenuLevelSelector menu = FlowScene.Menu();
		Assert.Null(GameObject.Find("Credits"));
		menu.LoadSavedGameLevel();
		Assert.True(FlowScene.Reach(Story(20)));
		Find<LevelChanger>().SkipLevel();
		Assert.True(FlowScene.Reach("EndSequence"));
		Assert.True(Preferences.GetBool(Preferences.Preference.creditsUnlocked));
		Assert.Equal(-1, SaveDataManager.GetSavedGameLevelId());
		Assert.True(FlowScene.Reach("Menu"));
		// One more frame on the menu before looking up the Credits button, which is absent before
		// the unlock.
		Host.Frames(1);
		Host.Click(GameObject.Find("Credits").GetComponent<Button>());
		Assert.True(FlowScene.Reach("Credits"));
		Assert.True(FlowScene.Reach("Menu"));
		Assert.Empty(Host.Errors);
	}

	// 10. Loading
	[Fact]
	public void Job10_ALevelsEndLoadsThroughTheScoreScreenAndLoadingScreenInBlackWithPopups() {
		FlowScene.Menu().LoadLevel(Story(1));
		Assert.True(FlowScene.Reach(Story(1)));
		Assert.Equal(0f, Fade.instance.alpha);
		EndLevelScoring score = Find<EndLevelScoring>();
		var loads = new List<string>();
		// Each load is tagged when the fade is fully black (alpha above 0.99), so the expected
		// list checks both the order of loads and that each happened behind black.
		SceneManager.sceneLoaded += (scene, mode) => loads.Add(scene.name + (Fade.instance.alpha > 0.99f ? " (black)" : ""));
		EnvironmentController.Instance.EndGame(true);
		GameObject popup = PlayerProgressManager.Instance.popups[0];
		// The first popup is expected to show while LoadingScreen is the active scene.
		Assert.True(GameScenes.Run(() => popup.activeSelf, 10f));
		Assert.Equal("LoadingScreen", SceneManager.GetActiveScene().name);
		Assert.Equal("Level select unlocked", popup.GetComponentInChildren<Text>().text);
		Assert.True(score == null);
		Assert.True(FlowScene.Reach("Menu"));
		Assert.Equal(new[] { "ScoreScreen (black)", "LoadingScreen (black)", "Menu (black)" }, loads);
		Assert.Equal(0f, Fade.instance.alpha);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Job10_AStoryLevelsEndHasNoScoreAndGoesOnToTheNextLevel() {
		PlayerPrefs.SetInt("SavedGameLevelId", 4);
		FlowScene.Menu().LoadSavedGameLevel();
		Assert.True(FlowScene.Reach(Story(4)));
		// Recording starts once the level is in, so only loads caused by EndGame are listed. The
		// expected list has no ScoreScreen.
		List<string> loads = FlowScene.RecordLoads();
		EnvironmentController.Instance.EndGame(true);
		Assert.True(FlowScene.Reach(Story(5)));
		Assert.Equal(new[] { "LoadingScreen", Story(5) }, loads);
	}

	[Fact]
	public void Job10_ALevelsEndGoesOnToTheNextLevelWhenItIsUnlocked() {
		FlowScene.Menu().LoadLevel(Story(1));
		Assert.True(FlowScene.Reach(Story(1)));
		// Unlocking the second story level makes the end go to that level instead of through the
		// menu as in the score-screen test.
		PlayerProgressManager.Instance.UpdateLevelProgress(Story(2));
		EnvironmentController.Instance.EndGame(true);
		Assert.True(FlowScene.Reach(Story(2)));
		Assert.Empty(Host.Errors);
	}

	// 30. Timer and splits
	[Fact]
	public void Job30_MovingStartsTheTimerAndASplitShowsItsGainOnTheSavedOne() {
		// A saved split of 50 seconds is beaten by a walk of a few seconds, so the shown gain is
		// 50 minus the trigger time, in green.
		SQLInterface.SaveSingleSector(FlowScene.SectorId, Story(3), 50f);
		SectorTrigger sector = Walk(Story(3), out EndLevelScoring score);
		Assert.True(score.TimerStarted());
		// The split is expected no sooner than 0.1 s into the run and no later than the run's
		// current time.
		Assert.InRange(sector.triggerTime, 0.1f, score.currentTime);
		SplitTimeCanvasScript split = SplitTimeCanvasScript.instance;
		Assert.True(split.BothTimesObject.activeSelf);
		Assert.Equal(Clock(sector.triggerTime), split.TimeText.GetComponent<Text>().text);
		Text gain = split.ImprovementText.GetComponent<Text>();
		Assert.Equal(Clock(50f - sector.triggerTime), gain.text);
		Assert.Equal(Color.green, gain.color);
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void Job30_ASlowerSplitShowsAMinusAndNoSavedSplitNoDifference(bool saved) {
		// 0.05 s is faster than any real walk, so the gain shows a minus sign in red. With no
		// saved split, the improvement text is expected to be hidden.
		if (saved) SQLInterface.SaveSingleSector(FlowScene.SectorId, Story(3), 0.05f);
		SectorTrigger sector = Walk(Story(3), out EndLevelScoring score);
		GameObject gain = SplitTimeCanvasScript.instance.ImprovementText;
		Assert.Equal(saved, gain.activeSelf);
		if (saved) {
			Assert.Equal("-" + Clock(sector.triggerTime - 0.05f), gain.GetComponent<Text>().text);
			Assert.Equal(Color.red, gain.GetComponent<Text>().color);
		}
	}

	[Fact]
	public void Job30_RestartingTheLevelResetsTheTimerAndTheSplit() {
		SectorTrigger sector = Walk(Story(3), out EndLevelScoring score);
		// W is released first so the rebuilt player stands still and the reset timer can be
		// checked at zero.
		Host.Key(KeyCode.W, false);
		GameObject player = PlayerSingleton.Instance.gameObject;
		Find<LevelChanger>().RestartLevel();
		// Waits for a player object different from the old one, which shows the restart rebuilt
		// the player.
		Assert.True(GameScenes.Run(() => PlayerSingleton.Instance != null && PlayerSingleton.Instance.gameObject != player, 10f));
		Assert.False(score.TimerStarted());
		Assert.Equal(0f, score.currentTime);
		// score and sector are the objects found before the restart; they are expected to be reset
		// in place, not replaced.
		Assert.False(sector.alreadyTriggered);
		Host.Key(KeyCode.W, true);
		Assert.True(GameScenes.Run(() => sector.alreadyTriggered, 10f));
		Assert.True(score.TimerStarted());
	}

	/// <summary>Opens the level from the menu's level buttons, stands a second, then walks through its split trigger.</summary>
	static SectorTrigger Walk(string level, out EndLevelScoring score) {
		FlowScene.Menu().LoadLevel(level);
		Assert.True(FlowScene.Reach(level));
		score = Find<EndLevelScoring>();
		SectorTrigger sector = Find<SectorTrigger>();
		// The condition never holds, so this just lets one second pass; the timer must still be
		// stopped because nothing moved.
		GameScenes.Run(() => false, 1f);
		Assert.False(score.TimerStarted());
		Host.Key(KeyCode.W, true);
		Assert.True(GameScenes.Run(() => sector.alreadyTriggered, 10f));
		return sector;
	}

	static string Clock(float time) {
		// Both parts are floored: 3.456 gives 3 seconds and floor(45.6) = 45 hundredths, so
		// 00:03:45.
		int seconds = Mathf.FloorToInt(time);
		return string.Format("00:{0:00}:{1:00}", seconds, Mathf.FloorToInt((time - seconds) * 100));
	}

	// 38. Level bootstrap
	[Fact]
	public void Job38_ALevelCreatesItsManagersAndSetsItsNextLevelAndStorySave() {
		// Starting straight at build index 3 skips the menu, so no override exists. Time-attack
		// mode, next index 4 and a saved id of 3 are expected.
		Host.Start(3);
		Host.Frames(2);
		foreach (string name in new[] { "PowerupUI", "LoadingManager", "Crosshair", "PauseManager", "LevelManager", "Fader", "InControl", "GameManager", "ScoreSystem", "SplitTimeCanvas" }) {
			Assert.NotNull(GameObject.Find(name));
		}
		GameInstantiator instantiator = Find<GameInstantiator>();
		Assert.Equal(GameMode.TimeAttack, instantiator.TrueGameMode);
		Assert.Equal(4, instantiator.NextLevelIndex);
		Assert.Equal(3, SaveDataManager.GetSavedGameLevelId());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Job38_TheLastStoryLevelIsSavedToo() {
		Host.Start(20);
		Host.Frames(2);
		Assert.Equal(20, SaveDataManager.GetSavedGameLevelId());
	}

	[Theory]
	[InlineData("LoadBonusLevel1", GameMode.BonusLevel, true, 0)]
	[InlineData("LoadSavedGameLevel", GameMode.Story, false, 6)]
	public void Job38_TheOverrideDecidesTheScoringAndTheNextLevel(string loader, GameMode mode, bool scored, int next) {
		PlayerPrefs.SetInt("SavedGameLevelId", 5);
		FlowScene.Press(FlowScene.Menu(), loader);
		// The check waits on an instantiator and a finished load rather than a scene name, because
		// the two loaders open different levels.
		Assert.True(GameScenes.Run(() => Find<GameInstantiator>() != null && !LoadingManager.instance.isLoading, 30f));
		GameInstantiator instantiator = Find<GameInstantiator>();
		Assert.Equal(mode, instantiator.TrueGameMode);
		Assert.Equal(scored, GameObject.Find("ScoreSystem") != null);
		// The bonus row expects a ScoreSystem and next index 0. The story row expects no
		// ScoreSystem and next index 6 after saved id 5.
		Assert.Equal(next, instantiator.NextLevelIndex);
	}

	[Fact]
	public void Job38_AReloadedLevelHasOneInstantiatorAndAFreshScoreSystem() {
		FlowScene.Menu().LoadLevel(Story(3));
		Assert.True(FlowScene.Reach(Story(3)));
		GameInstantiator first = Find<GameInstantiator>();
		EndLevelScoring score = Find<EndLevelScoring>();
		LoadingManager.instance.ReloadLevel(Story(3));
		Assert.True(FlowScene.Reach(Story(3)));
		// Both old objects must be destroyed, and only one of each may exist after the reload of
		// the same scene.
		Assert.True(first == null && score == null);
		Assert.Single(Object.FindObjectsOfType<GameInstantiator>());
		Assert.Single(Object.FindObjectsOfType<EndLevelScoring>());
	}

	// LevelManager: the next level where there is no LoadingManager.
	[Fact]
	public void LevelManager_ALevelsEndWithoutALoadingManagerLoadsTheNextBuildIndex() {
		Host.Start(3);
		Host.Frames(2);
		// Unity destroys the object at the end of the frame, so a frame is run before EndGame. The
		// level is then expected to load build index 4 by itself.
		Object.Destroy(LoadingManager.instance.gameObject);
		Host.Frames(1);
		EnvironmentController.Instance.EndGame(true);
		Assert.True(Host.Until(() => SceneManager.GetActiveScene().buildIndex == 4, 5f));
		Assert.Empty(Host.Errors);
	}
}
