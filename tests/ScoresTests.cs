/*
 * Drives levels, menus and speedruns through the Host and ScoresScene helpers, then checks what
 * the score screens, best-time panels, progress saves, leaderboards and analytics events show.
 * Scene tests first build a scene set, either with ScoresScene.SetScenes plus a menu or level call
 * or with StartSpeedrunMenu. They then call Host.Start and step at least one frame, so the objects
 * under test have started before they are used. PlayLevelToScoreScreen and BeginRun wrap the two
 * shared flows: a timed level run ended after a chosen number of seconds, and a speedrun started
 * and then abandoned so its logged level order can be read. Results are read back through
 * SQLInterface, PlayerPrefs and Preferences. Most tests end by requiring Host.Errors to be empty.
 */
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ScoresTests : GameTest {
	// Story level 3 (build index 3): Dev 38.86, Gold 41.72, Silver 50.06, Bronze 65.08.
	static readonly string level = LevelNames.GetStoryLevelName(2);

	static string ActiveScene() {
		return SceneManager.GetActiveScene().name;
	}

	/// <summary>The level loaded in time attack, with the score screen after it, and its timer started.</summary>
	static void StartTimedLevel() {
		ScoresScene.SetScenes();
		ScoresScene.Level(level, GameInstantiator.GameMode.TimeAttack);
		ScoresScene.ScoreScreenScene();
		Host.Start(3);
		// One frame lets the level's objects start up, so FindObjectOfType can find the
		// EndLevelScoring whose timer is then started.
		Host.Frames(1);
		Object.FindObjectOfType<EndLevelScoring>().StartTimer();
	}

	/// <summary>A time-attack run of the level ended after the given seconds, the sector passed at
	/// 20 s, up to the score screen.</summary>
	static void PlayLevelToScoreScreen(float seconds) {
		StartTimedLevel();
		// The sector is passed 20 s in, and the remaining wait makes the total equal the argument.
		// For example, 40 s means 20 s, then the sector, then 20 s more. Callers here pass 40, 60
		// or 70, so the second wait is never negative.
		Host.Seconds(20);
		ScoresScene.PassSector();
		Host.Seconds(seconds - 20);
		ScoresScene.EndLevel();
		// Until polls while the end-of-level load runs, and one more frame lets the score screen
		// fill its texts and rows before callers read them.
		Assert.True(Host.Until(() => ActiveScene() == "ScoreScreen"));
		Host.Frames(1);
	}

	[Fact]
	public void Job31_ScoreScreenSavesTheTimeShowsBestMedalAndRankThenContinues() {
		// Ana becomes the current player. Bo (50 s) and Cy (70 s) are already stored, and a 30 s
		// split is stored for sector 1. A 40 s run therefore ranks first, and its 20 s split
		// replaces the stored one.
		PlayerPrefs.SetString("PlayerName", "Ana");
		SQLInterface.AddHighScoreTime("Bo", level, 50f);
		SQLInterface.AddHighScoreTime("Cy", level, 70f);
		SQLInterface.SaveSingleSector(1, level, 30f);

		PlayLevelToScoreScreen(40f);

		// Both lists come from the store, fastest first, so the run's 40 s entry leads and the two
		// seeded entries follow.
		Assert.Equal(new[] { "Ana", "Bo", "Cy" }, SQLInterface.GetTopTimes(level).Select(s => s.PlayerName));
		Assert.Equal(40f, SQLInterface.GetTopTimes(level).First().ScoreTime, 2);
		Assert.Equal("0:40.00", ScoresScene.Text("NewTime"));
		Assert.Equal("0:40.00", ScoresScene.Text("PlayerBestTime"));
		Assert.True(ScoresScene.Active("NewFastestTime"));
		Assert.Equal("0:41.72", ScoresScene.Text("GoldTime"));
		// 40 s is above Dev's 38.86 but within Gold's 41.72, so the best time earns Gold.
		Assert.Equal("Gold", ScoresScene.Sprite("PlayerBestTimeMedal"));
		// The star marks the run's own row. A lone "-" follows the listed rows.
		Assert.Equal(new[] { "1 Ana 0:40.00 *", "2 Bo 0:50.00", "3 Cy 1:10.00", "-" }, ScoresScene.Rows("Scores"));
		Assert.False(ScoresScene.Active("RetrievingScores"));
		// The split is replaced because the run beat every stored time; compare the theory further
		// down, where a faster stored time keeps the old split.
		Assert.Equal(20f, SQLInterface.LoadSectorTimes(level).Single().splitTime, 2);

		ScoresScene.Click("Continue");
		// Continue loads the next story level, and the ScoreSystem object must not survive into
		// it.
		Assert.True(Host.Until(() => ActiveScene() == LevelNames.GetStoryLevelName(3)));
		Assert.Null(GameObject.Find("ScoreSystem"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Job31_ARunSlowerThanBronzeShowsTheWinEffectsInTheNoMedalColour() {
		// 70 s is slower than Bronze's 65.08. The score screen must show the "None" medal sprite
		// and tint the main particle system red instead of failing.
		PlayLevelToScoreScreen(70f);

		Assert.Equal("None", ScoresScene.Sprite("PlayerBestTimeMedal"));
		Assert.Equal(Color.red, GameObject.Find("particleMain").GetComponent<ParticleSystem>().main.startColor.color);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Job32_BestTimeDisplaysShowTheBestTimeMedalAndMedalTimes() {
		// Ana's 40.5 s is the level's best: it is within Gold (41.72) but not Dev (38.86), so the
		// menu and pause panels both show Gold.
		SQLInterface.AddHighScoreTime("Bo", level, 55f);
		SQLInterface.AddHighScoreTime("Ana", level, 40.5f);
		ScoresScene.SetScenes();
		ScoresScene.BestTimesMenu(level);
		// The level is registered with the PauseTimes variant so that loading build index 3 below
		// brings up the pause panel's time fields.
		ScoresScene.Level(level, GameInstantiator.GameMode.TimeAttack, ScoresScene.PauseTimes);
		Host.Start();
		Host.Frames(1);
		// The level select popup opens for the level.
		Object.FindObjectOfType<BestTimeManager>().UpdateTimesDisplay(level);

		Assert.Equal("0:40.50", ScoresScene.Text("MenuBest"));
		Assert.Equal("Gold", ScoresScene.Texture("MenuMedal"));
		// Top Times lists entries fastest first, as rank, name, two tabs and seconds with two
		// decimals.
		Assert.Equal("Top Times:\n1 - Ana -\t\t40.50\n2 - Bo -\t\t55.00\n", ScoresScene.Text("TopTimes"));
		// The popup shows the player's best, then the thresholds from Bronze to Dev in m:ss.ss
		// form. For example, 65.08 s becomes 1:05.08 and 38.86 s becomes 0:38.86.
		Assert.Equal(new[] { "0:40.50", "1:05.08", "0:50.06", "0:41.72", "0:38.86" },
			new[] { "PopupPlayer", "PopupBronze", "PopupSilver", "PopupGold", "PopupDev" }.Select(ScoresScene.Text));

		SceneManager.LoadScene(3);
		// Two frames let the loaded level and its pause panel initialise before the texts are
		// read.
		Host.Frames(2);
		Assert.Equal("0:40.50", ScoresScene.Text("PauseBest"));
		Assert.Equal("Gold", ScoresScene.Texture("PauseMedal"));
		Assert.Equal(new[] { "1:05.08", "0:50.06", "0:41.72", "0:38.86" },
			new[] { "PauseBronze", "PauseSilver", "PauseGold", "PauseDev" }.Select(ScoresScene.Text));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Job32_ThePopupReadsTheBestTimeAsTheMenuPanelShowsIt() {
		// 87.997 s rounds to 88.00 at two decimals and so shows as 1:28.00. The popup must format
		// the same stored value exactly as the menu panel does.
		SQLInterface.AddHighScoreTime("Ana", level, 87.997f);
		ScoresScene.SetScenes();
		ScoresScene.BestTimesMenu(level);
		Host.Start();
		Host.Frames(1);
		Object.FindObjectOfType<BestTimeManager>().UpdateTimesDisplay(level);
		Assert.Equal("1:28.00", ScoresScene.Text("MenuBest"));
		Assert.Equal("1:28.00", ScoresScene.Text("PopupPlayer"));
	}

	[Fact]
	public void Job33_ProgressRecordsTheStoryAndUnlocksBonusLevelsLevelSelectAndSpeedrun() {
		ScoresScene.SetScenes();
		ScoresScene.ProgressMenu();
		foreach (string story in LevelNames.GetStoryLevelNames()) ScoresScene.Level(story, GameInstantiator.GameMode.Story);
		// With a saved level id of 1, ContinueStory begins at build index 1, and the loop below
		// walks the story through build index 20.
		PlayerPrefs.SetInt("SavedGameLevelId", 1);
		Host.Start();
		Host.Frames(1);
		// Before any progress, both level select and speedrun start locked.
		Assert.False(ScoresScene.Interactable("LevelSelect"));
		Assert.False(ScoresScene.Interactable("Speedrun"));

		ScoresScene.Click("ContinueStory");
		// The popups shown on the loading screens, each message once.
		var shown = new System.Collections.Generic.List<string>();
		// Each poll adds only popup messages not yet recorded, so the list keeps every message
		// once, in the order it first appeared.
		bool Until(System.Func<bool> done) => Host.Until(() => { shown.AddRange(ScoresScene.Popups().Except(shown)); return done(); });
		for (int i = 1; i <= 20; i++) {
			// Each story level is waited for by build index, played for one second and ended,
			// which loads the next one.
			Assert.True(Until(() => SceneManager.GetActiveScene().buildIndex == i));
			Host.Seconds(1);
			ScoresScene.EndLevel();
		}
		Assert.True(Until(() => ActiveScene() == "EndSequence"));
		// From the end sequence the menu is loaded directly, and its loading screen is the last
		// chance for popups to appear.
		LoadingManager.instance.LoadMenu();
		Assert.True(Until(() => ActiveScene() == "Menu"));
		Host.Frames(1);

		// The unlocks must appear in this order over the whole story: level select first, then
		// bonus levels, then speedrun.
		Assert.Equal(new[] { "Level select unlocked", "Bonus Levels Unlocked", "Speedrun Unlocked" }, shown);
		Assert.True(ScoresScene.Interactable("LevelSelect"));
		Assert.True(ScoresScene.Interactable("Speedrun"));
		Assert.Equal(20, PlayerPrefs.GetInt("bonusLevelsUnlocked"));
		var saved = ExtensionMethods.DeserializeFromString<bool[]>(new BinaryFormatter(), PlayerPrefs.GetString("Player Data"));
		// The saved flags cover 20 story and 20 bonus levels, so finishing the story must leave
		// all 40 set.
		Assert.Equal(40, saved.Count(unlocked => unlocked));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Job34_DeleteSavesDropsTimesAndSplitsAndResetsTheStorySave() {
		// A stored time, a split and a saved story position give DeleteSaves something to clear,
		// and the first assertion checks the Top Times panel was filled beforehand.
		SQLInterface.AddHighScoreTime("Ana", level, 40.5f);
		SQLInterface.SaveSingleSector(1, level, 20f);
		PlayerPrefs.SetInt("SavedGameLevelId", 7);
		ScoresScene.SetScenes();
		ScoresScene.SaveDataMenu(level);
		Host.Start();
		Host.Frames(1);
		Assert.NotEqual("", ScoresScene.Text("TopTimes"));

		// DeleteSaves must empty both the time and split tables, clear the panel and remove the
		// saved story key.
		ScoresScene.Click("DeleteSaves");
		Assert.Empty(SQLInterface.GetTopTimes(level));
		Assert.Empty(SQLInterface.LoadSectorTimes(level));
		Assert.Equal("", ScoresScene.Text("TopTimes"));
		Assert.False(PlayerPrefs.HasKey("SavedGameLevelId"));

		ScoresScene.Click("DeleteStory");
		// After DeleteStory the saved level id reads 1, and once the key itself is deleted it
		// reads -1.
		Assert.Equal(1, SaveDataManager.GetSavedGameLevelId());
		Object.FindObjectOfType<SaveDataManager>().DeleteSaveGameKey();
		Assert.Equal(-1, SaveDataManager.GetSavedGameLevelId());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Job35_StandardSpeedrunPlaysTheFortyLevelsThenSavesAndShowsTheRun() {
		PlayerPrefs.SetString("PlayerName", "Ana");
		ScoresScene.StartSpeedrunMenu();

		ScoresScene.Click("StandardSpeedrun");
		// Each of the 40 levels lasts 100 s, so the run totals 4000 s, shown as 66:40.00.
		var played = ScoresScene.PlaySpeedrun(100);

		Assert.Equal(LevelNames.GetStoryLevelNames().Concat(LevelNames.GetBonusLevelNames()), played);
		Assert.Equal("ScoreScreenSpeedrun", ActiveScene());
		Assert.Equal(4000f, SQLInterface.GetTopTimes(LevelNames.standardSpeedrunName).Single().ScoreTime, 1);
		Assert.Equal("66:40.00", ScoresScene.Text("SpeedrunTime"));
		Assert.True(ScoresScene.Active("NewBestTime"));
		// 4000 s falls within Silver's 68:35.68 (4115.68 s), so the run earns Silver.
		Assert.Equal("Silver", ScoresScene.Sprite("SpeedrunMedal"));
		Assert.Equal("68:35.68", ScoresScene.Text("SpeedrunSilver"));
		Assert.Equal(new[] { "1 Ana 66:40.00 *", "-" }, ScoresScene.Rows("SpeedrunScores"));
		// Exactly one speedrun analytics event is sent: the completion event for the standard run.
		Assert.Equal(new[] { "Speedrun Complete Standard" }, Host.AnalyticsEvents.Select(e => e.Key).Where(e => e.StartsWith("Speedrun")));

		ScoresScene.Click("MainMenu");
		Assert.True(Host.Until(() => ActiveScene() == "Menu"));
		Host.Frames(1);
		// Back on the menu, the standard speedrun panel shows the run as best, most recent and
		// first entry, and the run's generator and override objects are gone.
		Assert.Equal("66:40.00", ScoresScene.Text("StandardBest"));
		Assert.Equal("Silver", ScoresScene.Sprite("StandardMedal"));
		Assert.Equal("66:40.00", ScoresScene.Tmp("StandardRecent"));
		Assert.Equal("66:40.00", ScoresScene.Tmp("StandardBest1"));
		Assert.Null(Object.FindObjectOfType<SpeedrunLevelOrderGenerator>());
		Assert.Null(Object.FindObjectOfType<GameModeOverride>());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Job36_WithNoSteamClientTheScoreScreenListsTheLocalTopTenAndTheRunsRank() {
		PlayerPrefs.SetString("PlayerName", "Ana");
		// Eleven other players hold 41 to 51 s, one second apart. A 60 s run is slower than all of
		// them and ranks 12th.
		for (int i = 0; i < 11; i++) SQLInterface.AddHighScoreTime("P" + i, level, 41f + i);

		PlayLevelToScoreScreen(60f);

		var rows = ScoresScene.Rows("Scores");
		// Twelve rows: the top ten (P0 to P9), a "-" separator, then the run's own row with its
		// true rank. P10's 51 s entry is not listed.
		Assert.Equal(12, rows.Count);
		Assert.Equal("1 P0 0:41.00", rows[0]);
		Assert.Equal("10 P9 0:50.00", rows[9]);
		Assert.Equal(new[] { "-", "12 Ana 1:00.00 *" }, rows.Skip(10));
		// The log line and the hidden retrieving indicator show that the local leaderboard was
		// used to the end.
		Assert.Contains("ScoreScreen - Using local leaderboards", Host.Log);
		Assert.False(ScoresScene.Active("RetrievingScores"));
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData(true, "Completed ")]
	[InlineData(false, "Failed ")]
	public void Job37_LeavingALevelSendsCompletedOrFailedOnce(bool reachTheEnd, string eventName) {
		StartTimedLevel();
		// Thirty seconds on the timer, then either the level's end and Continue, or a direct
		// return to the menu.
		Host.Seconds(30);
		if (reachTheEnd) {
			ScoresScene.EndLevel();
			Assert.True(Host.Until(() => ActiveScene() == "ScoreScreen"));
			Host.Frames(1);
			ScoresScene.Click("Continue");
			Assert.True(Host.Until(() => ActiveScene() == LevelNames.GetStoryLevelName(3)));
		} else {
			// The pause menu's return to the menu.
			LoadingManager.instance.LoadMenu();
			Assert.True(Host.Until(() => ActiveScene() == "Menu"));
		}

		// Single requires exactly one event. Its key is the outcome prefix followed by the level
		// name, and its LevelTime must round to 30.0.
		var sent = Host.AnalyticsEvents.Single();
		Assert.Equal(eventName + level, sent.Key);
		Assert.Equal(30f, (float)sent.Value["LevelTime"], 1);
		Assert.Equal(true, sent.Value["TimerExists"]);
		Assert.Empty(Host.Errors);
	}

	// ----- The rules the jobs rest on -----

	[Theory]
	[InlineData(38.86f, MedalAwarder.Medal.Dev)]
	[InlineData(38.87f, MedalAwarder.Medal.Gold)]
	[InlineData(41.72f, MedalAwarder.Medal.Gold)]
	[InlineData(50.06f, MedalAwarder.Medal.Silver)]
	[InlineData(65.08f, MedalAwarder.Medal.Bronze)]
	[InlineData(65.09f, MedalAwarder.Medal.Complete)]
	public void MedalThresholdsAwardTheBestMedalATimeReaches(float time, MedalAwarder.Medal medal) {
		Assert.Equal(medal, MedalAwarder.GetMedalOf(level, time));
	}

	[Fact]
	public void MedalOfALevelWithNoThresholdsOrNoTimeIsNone() {
		// A level with no thresholds gets None even for a fast time, and the overload with no time
		// gives None when the level has no stored time.
		Assert.Equal(MedalAwarder.Medal.None, MedalAwarder.GetMedalOf("Level TT - PowerSplit", 10f));
		Assert.Equal(MedalAwarder.Medal.None, MedalAwarder.GetMedalOf(level));
	}

	[Fact]
	public void RankCountsOnlyTheLevelsTimesFastestFirst() {
		// Only Di (70 s), Ed (50 s) and Ana (60 s) count for the level. Bo is on another level,
		// and Cy's entry is points, not a time, so Ana's entry ranks 2nd.
		SQLInterface.AddHighScoreTime("Bo", LevelNames.GetStoryLevelName(0), 10f);
		SQLInterface.AddHighScorePoints("Cy", level, 500f);
		SQLInterface.AddHighScoreTime("Di", level, 70f);
		SQLInterface.AddHighScoreTime("Ed", level, 50f);
		SQLInterface.AddHighScoreTime("Ana", level, 60f);
		int id = SQLInterface.GetLastAddedHighScoreId();

		Assert.Equal(2, SQLInterface.GetScoreRankById(id, level));
		// The same id looked up on a level it does not belong to gives -1.
		Assert.Equal(-1, SQLInterface.GetScoreRankById(id, LevelNames.GetStoryLevelName(0)));
		Assert.Equal(new[] { "Ed", "Ana", "Di" }, SQLInterface.GetTopTimes(level).Select(s => s.PlayerName));
	}

	[Theory]
	[InlineData(0, 0, false, false)]
	[InlineData(1, 0, true, false)]
	[InlineData(7, 4, true, false)]
	[InlineData(19, 16, true, false)]
	public void StoryProgressUnlocksBonusLevelsByFoursLevelSelectAfterOneAndSpeedrunAfterAll(int storyLevelsDone, int bonusUnlocked, bool levelSelect, bool speedrun) {
		ScoresScene.SetScenes();
		ScoresScene.ProgressMenu();
		Host.Start();
		Host.Frames(1);
		PlayerProgressManager progress = PlayerProgressManager.Instance;
		// Each done story level is recorded, and UpdatePlayerProgress then applies the unlocks.
		// Every row fits floor(done / 4) × 4 bonus levels: 7 gives 4, 19 gives 16 and 1 gives 0.
		for (int i = 0; i < storyLevelsDone; i++) progress.UpdateLevelProgress(LevelNames.GetStoryLevelName(i));
		// The next loading screen.
		progress.UpdatePlayerProgress();

		Assert.Equal(bonusUnlocked, PlayerPrefs.GetInt("bonusLevelsUnlocked"));
		// Indexes 0 to 19 are story levels and 20 to 39 are bonus levels, so the expected flags
		// are the done story levels plus the first unlocked bonus levels.
		Assert.Equal(Enumerable.Range(0, 40).Select(i => i < storyLevelsDone || i >= 20 && i < 20 + bonusUnlocked), progress.GetUnlockedLevels());
		Assert.Equal(levelSelect, Preferences.GetBool(Preferences.Preference.levelSelectUnlocked));
		Assert.Equal(speedrun, Preferences.GetBool(Preferences.Preference.speedRunUnlocked));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ProgressSavedWithFewerLevelsLoadsAndRecordsTheAddedOnes() {
		// Eight story levels done, saved when the game had only those eight.
		PlayerPrefs.SetString("Player Data", ExtensionMethods.SerializeToString(new BinaryFormatter(), Enumerable.Repeat(true, 8).ToArray()));
		ScoresScene.SetScenes();
		ScoresScene.ProgressMenu();
		Host.Start();
		Host.Frames(1);
		// Recording the last bonus level (index 39) must work on the shorter save.
		PlayerProgressManager.Instance.UpdateLevelProgress(LevelNames.GetBonusLevelName(19));

		// The eight saved story levels unlock eight bonus levels (20 to 27), and index 39 is set
		// by the update above.
		Assert.Equal(Enumerable.Range(0, 40).Select(i => i < 8 || i >= 20 && i < 28 || i == 39), PlayerProgressManager.Instance.GetUnlockedLevels());
		Assert.Equal(8, PlayerPrefs.GetInt("bonusLevelsUnlocked"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void BonusLevelPlayedTwiceIsRecordedAndEachReturnToTheMenuEndsBonusMode() {
		string bonus = LevelNames.GetBonusLevelName(0);
		ScoresScene.SetScenes();
		ScoresScene.ProgressMenu();
		ScoresScene.Level(bonus, GameInstantiator.GameMode.TimeAttack);
		ScoresScene.ScoreScreenScene();
		Host.Start();
		Host.Frames(1);
		for (int run = 0; run < 2; run++) {
			// Bonus1 opens the first bonus level, whose true game mode must be BonusLevel even
			// though it was registered as time attack.
			ScoresScene.Click("Bonus1");
			Assert.True(Host.Until(() => ActiveScene() == bonus));
			Assert.Equal(GameInstantiator.GameMode.BonusLevel, Object.FindObjectOfType<GameInstantiator>().TrueGameMode);
			Host.Frames(1);
			Object.FindObjectOfType<EndLevelScoring>().StartTimer();
			Host.Seconds(60);
			ScoresScene.EndLevel();
			Assert.True(Host.Until(() => ActiveScene() == "ScoreScreen"));
			Host.Frames(1);
			ScoresScene.Click("Continue");
			Assert.True(Host.Until(() => ActiveScene() == "Menu"));
			// After a second on the menu, the game mode override must be gone each time, so the
			// second run starts the same way as the first.
			Host.Seconds(1);
			Assert.Null(Object.FindObjectOfType<GameModeOverride>());
		}
		var saved = ExtensionMethods.DeserializeFromString<bool[]>(new BinaryFormatter(), PlayerPrefs.GetString("Player Data"));
		// Index 20 is the first bonus level's flag, and both runs' times are stored.
		Assert.True(saved[20]);
		Assert.Equal(2, SQLInterface.GetTopTimes(bonus).Count());
		Assert.Empty(Host.Errors);
	}

	/// <summary>The order a run logs when the menu's button begins it (after the seed is typed), then
	/// back to the menu from the run's first level.</summary>
	static string[] BeginRun(string button, string seed = null) {
		return BeginRun(button, seed, out string _);
	}

	static string[] BeginRun(string button, string seed, out string runSeed) {
		// Only log lines written after the click are searched, so an order logged by an earlier
		// run cannot be picked up.
		int logged = Host.Log.Count;
		if (seed != null) Object.FindObjectOfType<TMPro.TMP_InputField>().text = seed;
		ScoresScene.Click(button);
		// The order is logged as one message: a header line followed by one level name per line.
		string[] order = Host.Log.Skip(logged).Single(l => l.StartsWith("Randomized order:")).Split('\n').Skip(1).ToArray();
		// The seed is read while the run's generator still exists. The return to the menu below
		// ends the run.
		runSeed = Object.FindObjectOfType<SpeedrunLevelOrderGenerator>().givenSeed;
		Assert.True(Host.Until(() => ActiveScene() == order[0]));
		LoadingManager.instance.LoadMenu();
		Assert.True(Host.Until(() => ActiveScene() == "Menu"));
		// One second on the menu lets the run's objects be removed before the next click.
		Host.Seconds(1);
		return order;
	}

	[Fact]
	public void SpeedrunSeedGivesTheSameOrderInEveryRunAndAnUnseededRunsSeedReplaysIt() {
		ScoresScene.SetScenes();
		ScoresScene.SpeedrunMenu();
		Host.Start();
		Host.Frames(1);
		string[] first = BeginRun("SeededSpeedrun", "abc");
		string[] again = BeginRun("SeededSpeedrun", "abc");
		string[] other = BeginRun("SeededSpeedrun", "abd");
		string[] random = BeginRun("RandomSpeedrun", null, out string randomSeed);
		string[] replay = BeginRun("SeededSpeedrun", randomSeed);

		// For seed "abc", the order's first six levels are fixed.
		Assert.Equal(new[] { "Level 5c - Fast Approach", "Level B2 - All Powers", "Level 5d - Tower Traversal",
			"Level B20 - Rollercoaster", "Level 1c - Wall Running", "Level 4c - Super Powers" }, first.Take(6));
		Assert.Equal(first, again);
		Assert.NotEqual(first, other);
		// A different seed gives a different order, yet still plays each story and bonus level
		// exactly once.
		Assert.Equal(LevelNames.GetStoryLevelNames().Concat(LevelNames.GetBonusLevelNames()).OrderBy(n => n), other.OrderBy(n => n));
		// The seed logged by a random run, typed back into the seed field, reproduces that run's
		// order.
		Assert.Equal(random, replay);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void EmptySeedFieldStartsNoRunAndTheNextRunGoesOn() {
		ScoresScene.SetScenes();
		ScoresScene.SpeedrunMenu();
		ScoresScene.Level(LevelNames.GetStoryLevelName(0), GameInstantiator.GameMode.TimeAttack);
		Host.Start();
		Host.Frames(1);

		// With the seed field left empty, the seeded button must leave the game on the menu with
		// no override object.
		ScoresScene.Click("SeededSpeedrun");
		Host.Seconds(1);
		Assert.Equal("Menu", ActiveScene());
		Assert.Null(Object.FindObjectOfType<GameModeOverride>());

		// A standard run started afterwards must still begin at the first story level and move on
		// to the second.
		ScoresScene.Click("StandardSpeedrun");
		Assert.True(Host.Until(() => ActiveScene() == LevelNames.GetStoryLevelName(0)));
		Host.Seconds(1);
		ScoresScene.EndLevel();
		Assert.True(Host.Until(() => ActiveScene() == LevelNames.GetStoryLevelName(1)));
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData(0f, "0:40.00", false, true)]
	[InlineData(30f, "0:30.00", false, false)]
	public void ScoreScreenWithNoPreviousOrAFasterTimeSavesSplitsOnlyForAFirstRun(float previousBest, string bestShown, bool newFastest, bool splitsSaved) {
		// A previous best of 0 stands for no stored time. Otherwise Bo holds 30 s, which is faster
		// than the 40 s run, with a stored split of 10 s.
		if (previousBest > 0f) {
			SQLInterface.AddHighScoreTime("Bo", level, previousBest);
			SQLInterface.SaveSingleSector(1, level, 10f);
		}

		PlayLevelToScoreScreen(40f);

		Assert.Equal("0:40.00", ScoresScene.Text("NewTime"));
		Assert.Equal(bestShown, ScoresScene.Text("PlayerBestTime"));
		Assert.Equal(newFastest, ScoresScene.Active("NewFastestTime"));
		// The split becomes the run's 20 s only when no stored time existed. Bo's faster 30 s
		// keeps the 10 s split and stays the shown best.
		Assert.Equal(splitsSaved ? 20f : 10f, SQLInterface.LoadSectorTimes(level).Single().splitTime, 2);
		Assert.Equal(previousBest > 0f ? 2 : 1, SQLInterface.GetTopTimes(level).Count());
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData("Reload", 3, 1)]
	[InlineData("Menu", 0, 0)]
	public void ScoreScreenReloadOrMenuLoadsTheLevelAfreshOrTheMenu(string button, int buildIndex, int timers) {
		PlayLevelToScoreScreen(40f);

		ScoresScene.Click(button);
		// Reload waits for the level's build index 3 and Menu for build index 0. Then one fresh
		// timer at 0 and one GameInstantiator are required in the level, and none in the menu.
		Assert.True(Host.Until(() => SceneManager.GetActiveScene().buildIndex == buildIndex));
		Host.Seconds(1);
		Assert.Equal(Enumerable.Repeat(0f, timers), Object.FindObjectsOfType<EndLevelScoring>().Select(t => t.currentTime));
		Assert.Equal(timers, Object.FindObjectsOfType<GameInstantiator>().Length);
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData("SeededSpeedrun", "abc")]
	[InlineData("RandomSpeedrun", null)]
	public void RandomOrderedSpeedrunIsSavedWithItsSeedAndListedBySeed(string button, string seed) {
		ScoresScene.StartSpeedrunMenu();
		if (seed != null) Object.FindObjectOfType<TMPro.TMP_InputField>().text = seed;

		ScoresScene.Click(button);
		string runSeed = Object.FindObjectOfType<SpeedrunLevelOrderGenerator>().givenSeed;
		// Ten seconds on each of the 40 levels totals 400 s, shown as 6:40.00.
		var played = ScoresScene.PlaySpeedrun(10);

		// Seeded and random runs are stored under different leaderboard names, each entry carrying
		// the run's seed.
		string table = seed != null ? LevelNames.seededSpeedrunName : LevelNames.randomSpeedrunName;
		Assert.Equal(40, played.Distinct().Count());
		Assert.Equal(runSeed, SQLInterface.GetTopTimes(table).Single().RandomSeed);
		Assert.Equal("6:40.00", ScoresScene.Text("RandomSpeedrunTime"));
		Assert.Equal(runSeed, ScoresScene.Text("YourSeed"));
		Assert.Equal("Seed", ScoresScene.Text("SpeedrunScoresHeader"));
		// For these runs the score table lists the seed in the name column, under a Seed header.
		Assert.Equal(new[] { "1 " + runSeed + " 6:40.00 *", "-" }, ScoresScene.Rows("SpeedrunScores"));
		Assert.Equal(runSeed, Preferences.GetString(Preferences.Preference.LastCompletedSpeedrun));

		ScoresScene.Click("MainMenu");
		Assert.True(Host.Until(() => ActiveScene() == "Menu"));
		Host.Frames(1);
		string kind = seed != null ? "Seeded" : "Random";
		Assert.Equal("6:40.00", ScoresScene.Tmp(kind + "Recent"));
		Assert.Equal(runSeed, ScoresScene.Tmp(kind + "RecentSeed"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SpeedrunLeftBeforeItsEndSendsOneFailureEvent() {
		ScoresScene.SetScenes();
		ScoresScene.SpeedrunMenu();
		ScoresScene.Level(LevelNames.GetStoryLevelName(0), GameInstantiator.GameMode.TimeAttack);
		Host.Start();
		Host.Frames(1);
		ScoresScene.Click("StandardSpeedrun");
		Assert.True(Host.Until(() => ActiveScene() == LevelNames.GetStoryLevelName(0)));
		// The first level's timer is started through the generator, and ten seconds pass before
		// the menu is loaded.
		Object.FindObjectOfType<SpeedrunLevelOrderGenerator>().ActivateFirstTimer();
		Host.Seconds(10);

		// The pause menu's return to the menu.
		LoadingManager.instance.LoadMenu();
		Assert.True(Host.Until(() => ActiveScene() == "Menu"));
		Host.Seconds(1);

		var sent = Host.AnalyticsEvents.Where(e => e.Key.StartsWith("Speedrun")).Single();
		Assert.Equal("Speedrun Failure Standard", sent.Key);
		Assert.Equal(LevelNames.GetStoryLevelName(0), sent.Value["LevelOfQuit"]);
		// Timed until the menu's load ends the run.
		Assert.InRange((float)sent.Value["SpeedrunTime"], 10f, 10.5f);
		Assert.Null(Object.FindObjectOfType<SpeedrunLevelOrderGenerator>());
		Assert.Empty(Host.Errors);
	}
}
