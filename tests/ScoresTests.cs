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

	/// <summary>A time-attack run of the level ended after the given seconds, the sector passed at
	/// 20 s, up to the score screen.</summary>
	static void PlayLevelToScoreScreen(float seconds) {
		ScoresScene.SetScenes();
		ScoresScene.Level(level, GameInstantiator.GameMode.TimeAttack);
		ScoresScene.ScoreScreenScene();
		Host.Start(3);
		Host.Frames(1);
		Object.FindObjectOfType<EndLevelScoring>().StartTimer();
		Host.Seconds(20);
		ScoresScene.PassSector();
		Host.Seconds(seconds - 20);
		ScoresScene.EndLevel();
		Assert.True(Host.Until(() => ActiveScene() == "ScoreScreen"));
		Host.Frames(1);
	}

	[Fact]
	public void Job31_ScoreScreenSavesTheTimeShowsBestMedalAndRankThenContinues() {
		PlayerPrefs.SetString("PlayerName", "Ana");
		SQLInterface.AddHighScoreTime("Bo", level, 50f);
		SQLInterface.AddHighScoreTime("Cy", level, 70f);
		SQLInterface.SaveSingleSector(1, level, 30f);

		PlayLevelToScoreScreen(40f);

		Assert.Equal(new[] { "Ana", "Bo", "Cy" }, SQLInterface.GetTopTimes(level).Select(s => s.PlayerName));
		Assert.Equal(40f, SQLInterface.GetTopTimes(level).First().ScoreTime, 2);
		Assert.Equal("0:40.00", ScoresScene.Text("NewTime"));
		Assert.Equal("0:40.00", ScoresScene.Text("PlayerBestTime"));
		Assert.True(ScoresScene.Active("NewFastestTime"));
		Assert.Equal("0:41.72", ScoresScene.Text("GoldTime"));
		Assert.Equal("Gold", GameObject.Find("PlayerBestTimeMedal").GetComponent<UnityEngine.UI.Image>().sprite.name);
		Assert.Equal(new[] { "1 Ana 0:40.00 *", "2 Bo 0:50.00", "3 Cy 1:10.00", "-" }, ScoresScene.Rows("Scores"));
		Assert.False(ScoresScene.Active("RetrievingScores"));
		Assert.Equal(20f, SQLInterface.LoadSectorTimes(level).Single().splitTime, 2);

		ScoresScene.Click("Continue");
		Assert.True(Host.Until(() => ActiveScene() == LevelNames.GetStoryLevelName(3)));
		Assert.Null(GameObject.Find("ScoreSystem"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Job32_BestTimeDisplaysShowTheBestTimeMedalAndMedalTimes() {
		SQLInterface.AddHighScoreTime("Bo", level, 55f);
		SQLInterface.AddHighScoreTime("Ana", level, 40.5f);
		ScoresScene.SetScenes();
		ScoresScene.BestTimesMenu(level);
		ScoresScene.Level(level, GameInstantiator.GameMode.TimeAttack, ScoresScene.PauseTimes);
		Host.Start();
		Host.Frames(1);
		// The level select popup opens for the level.
		Object.FindObjectOfType<BestTimeManager>().UpdateTimesDisplay(level);

		Assert.Equal("0:40.50", ScoresScene.Text("MenuBest"));
		Assert.Equal("Gold", ScoresScene.Texture("MenuMedal"));
		Assert.Equal("Top Times:\n1 - Ana -\t\t40.50\n2 - Bo -\t\t55.00\n", ScoresScene.Text("TopTimes"));
		Assert.Equal(new[] { "0:40.50", "1:05.08", "0:50.06", "0:41.72", "0:38.86" },
			new[] { "PopupPlayer", "PopupBronze", "PopupSilver", "PopupGold", "PopupDev" }.Select(ScoresScene.Text));

		SceneManager.LoadScene(3);
		Host.Frames(2);
		Assert.Equal("0:40.50", ScoresScene.Text("PauseBest"));
		Assert.Equal("Gold", ScoresScene.Texture("PauseMedal"));
		Assert.Equal(new[] { "1:05.08", "0:50.06", "0:41.72", "0:38.86" },
			new[] { "PauseBronze", "PauseSilver", "PauseGold", "PauseDev" }.Select(ScoresScene.Text));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Job33_ProgressRecordsTheStoryAndUnlocksBonusLevelsLevelSelectAndSpeedrun() {
		ScoresScene.SetScenes();
		ScoresScene.ProgressMenu();
		foreach (string story in LevelNames.GetStoryLevelNames()) ScoresScene.Level(story, GameInstantiator.GameMode.Story);
		PlayerPrefs.SetInt("SavedGameLevelId", 1);
		Host.Start();
		Host.Frames(1);
		Assert.False(ScoresScene.Interactable("LevelSelect"));
		Assert.False(ScoresScene.Interactable("Speedrun"));

		ScoresScene.Click("ContinueStory");
		// The popups shown on the loading screens, each message once.
		var shown = new System.Collections.Generic.List<string>();
		bool Until(System.Func<bool> done) => Host.Until(() => { shown.AddRange(ScoresScene.Popups().Except(shown)); return done(); });
		for (int i = 1; i <= 20; i++) {
			Assert.True(Until(() => SceneManager.GetActiveScene().buildIndex == i));
			Host.Seconds(1);
			ScoresScene.EndLevel();
		}
		Assert.True(Until(() => ActiveScene() == "EndSequence"));
		LoadingManager.instance.LoadMenu();
		Assert.True(Until(() => ActiveScene() == "Menu"));
		Host.Frames(1);

		Assert.Equal(new[] { "Level select unlocked", "Bonus Levels Unlocked", "Speedrun Unlocked" }, shown);
		Assert.True(ScoresScene.Interactable("LevelSelect"));
		Assert.True(ScoresScene.Interactable("Speedrun"));
		Assert.Equal(20, PlayerPrefs.GetInt("bonusLevelsUnlocked"));
		var saved = ExtensionMethods.DeserializeFromString<bool[]>(new BinaryFormatter(), PlayerPrefs.GetString("Player Data"));
		Assert.Equal(40, saved.Count(unlocked => unlocked));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Job34_DeleteSavesDropsTimesAndSplitsAndResetsTheStorySave() {
		SQLInterface.AddHighScoreTime("Ana", level, 40.5f);
		SQLInterface.SaveSingleSector(1, level, 20f);
		PlayerPrefs.SetInt("SavedGameLevelId", 7);
		ScoresScene.SetScenes();
		ScoresScene.SaveDataMenu(level);
		Host.Start();
		Host.Frames(1);
		Assert.NotEqual("", ScoresScene.Text("TopTimes"));

		ScoresScene.Click("DeleteSaves");
		Assert.Empty(SQLInterface.GetTopTimes(level));
		Assert.Empty(SQLInterface.LoadSectorTimes(level));
		Assert.Equal("", ScoresScene.Text("TopTimes"));
		Assert.False(PlayerPrefs.HasKey("SavedGameLevelId"));

		ScoresScene.Click("DeleteStory");
		Assert.Equal(1, SaveDataManager.GetSavedGameLevelId());
		Object.FindObjectOfType<SaveDataManager>().DeleteSaveGameKey();
		Assert.Equal(-1, SaveDataManager.GetSavedGameLevelId());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Job35_StandardSpeedrunPlaysTheFortyLevelsThenSavesAndShowsTheRun() {
		PlayerPrefs.SetString("PlayerName", "Ana");
		ScoresScene.SetScenes();
		ScoresScene.SpeedrunMenu();
		ScoresScene.SpeedrunScoreScreenScene();
		foreach (string name in LevelNames.GetStoryLevelNames().Concat(LevelNames.GetBonusLevelNames())) {
			ScoresScene.Level(name, GameInstantiator.GameMode.TimeAttack);
		}
		Host.Start();
		Host.Frames(1);

		ScoresScene.Click("StandardSpeedrun");
		var played = ScoresScene.PlaySpeedrun(100);

		Assert.Equal(LevelNames.GetStoryLevelNames().Concat(LevelNames.GetBonusLevelNames()), played);
		Assert.Equal("ScoreScreenSpeedrun", ActiveScene());
		Assert.Equal(4000f, SQLInterface.GetTopTimes(LevelNames.standardSpeedrunName).Single().ScoreTime, 1);
		Assert.Equal("66:40.00", ScoresScene.Text("SpeedrunTime"));
		Assert.True(ScoresScene.Active("NewBestTime"));
		Assert.Equal("Silver", ScoresScene.Sprite("SpeedrunMedal"));
		Assert.Equal("68:35.68", ScoresScene.Text("SpeedrunSilver"));
		Assert.Equal(new[] { "1 Ana 66:40.00 *", "-" }, ScoresScene.Rows("SpeedrunScores"));
		Assert.Equal(new[] { "Speedrun Complete Standard" }, Host.AnalyticsEvents.Select(e => e.Key).Where(e => e.StartsWith("Speedrun")));

		ScoresScene.Click("MainMenu");
		Assert.True(Host.Until(() => ActiveScene() == "Menu"));
		Host.Frames(1);
		Assert.Equal("66:40.00", ScoresScene.Text("StandardBest"));
		Assert.Equal("Silver", ScoresScene.Sprite("StandardMedal"));
		Assert.Equal("66:40.00", ScoresScene.Tmp("StandardRecent"));
		Assert.Equal("66:40.00", ScoresScene.Tmp("StandardBest1"));
		Assert.Null(Object.FindObjectOfType<SpeedrunLevelOrderGenerator>());
		Assert.Null(Object.FindObjectOfType<GameModeOverride>());
		Assert.Empty(Host.Errors);
	}
}
