/*
 * Drives the menu as a player would, through Host clicks, key taps, controller presses and
 * simulated time. Each test then checks the objects MenuScene exposes, PlayerPrefs or the
 * EventSystem selection. Tests are grouped by job number: the player name, screen navigation with
 * unsaved settings, level select progress and medals, and the idle attract video. The constructor
 * resets a static flag so each test starts like a fresh run. The helpers reach common states: an
 * unapplied audio change, a round trip into a level and back, and a given number of completed
 * story levels.
 */
using System.Reflection;
using InControl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : GameTest {
	/// <summary>
	/// The flag is static, so SetValue takes null as its target object.
	/// </summary>
	public MenuTests() {
		// Each test is a new run of the program: F12's switch-off of the attract video lasts for a run.
		typeof(AttractSequence).GetField("DisableAttract", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
	}

	/// <summary>
	/// Holding the control at 1 for a frame, then at 0 for a frame, gives one full press and
	/// release.
	/// </summary>
	static void Press(InputControlType control) {
		Host.Control(control, 1f);
		Host.Frames(1);
		Host.Control(control, 0f);
		Host.Frames(1);
	}

	static bool Loaded(string scene) {
		// Host.Until's result is returned for the caller to assert.
		return Host.Until(() => SceneManager.GetActiveScene().name == scene);
	}

	// The menu with the audio settings page open and the music slider moved, not yet applied.
	static MenuScene AudioChanged() {
		var menu = MenuScene.Start();
		Host.Click(menu.settingsButton);
		Host.Click(menu.audioTab);
		// Two frames pass after the audio page opens before the slider moves. The saved music
		// volume stays 0, as the discard test's checks show, so 0.5 is an unsaved change.
		Host.Frames(2);
		menu.musicSlider.value = 0.5f;
		return menu;
	}

	// The popup's Play into the level, then the pause menu's return to the menu: the new menu, half a second on.
	static MenuScene PlayAndReturn(MenuScene menu, string level) {
		Host.Click(menu.playButton);
		Assert.True(Loaded(level));
		LoadingManager.instance.LoadMenu();
		Assert.True(Loaded("Menu"));
		// The reload built a new MenuScene, so the old reference would point at the previous
		// load's objects.
		menu = MenuScene.Current;
		Host.Seconds(0.5f);
		return menu;
	}

	// The first story levels completed, as each level's end records them.
	static void Completed(int storyLevels) {
		// Marks story levels 0 to storyLevels - 1; for example, 6 completes 0 to 5, leaving level
		// 6 locked, as the level select test shows.
		for (int i = 0; i < storyLevels; i++) PlayerProgressManager.Instance.UpdateLevelProgress(LevelNames.GetStoryLevelName(i));
	}

	// Job 3
	[Fact]
	public void Job03_PlayerNameIsShownAndStored() {
		// The saved name is read at load and shown after the "Player Name: " prefix.
		PlayerPrefs.SetString("PlayerName", "Ada");
		var menu = MenuScene.Start();
		Assert.Equal("Player Name: Ada", menu.playerName.text);

		Host.Click(menu.nameButton);
		Assert.True(menu.namePanel.activeSelf);
		Assert.Equal("Ada", menu.nameField.text);
		menu.TypeName("Grace");
		// Enter takes the DetectEnter path; the empty name test covers the OK button path.
		Host.Tap(KeyCode.Return);
		Assert.Equal("Grace", PlayerPrefs.GetString("PlayerName"));
		Assert.Equal("Player Name: Grace", menu.playerName.text);
		Assert.True(menu.mainMenu.activeSelf);
		Assert.False(menu.namePanel.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Job03_AnEmptyNameStoresNothingAndThePlayerIsCalledPlayer() {
		var menu = MenuScene.Start();
		Host.Click(menu.nameButton);
		// With no saved name, the field shows the default name Player.
		Assert.Equal("Player", menu.nameField.text);
		menu.TypeName("");
		Host.Click(menu.nameOkButton);
		// An empty name leaves the PlayerName key unset, and the label falls back to Player.
		Assert.False(PlayerPrefs.HasKey("PlayerName"));
		Assert.Equal("Player Name: Player", menu.playerName.text);
	}

	// Job 4
	[Fact]
	public void Job04_MenuNavigationOpensScreensAndGoesBack() {
		// With the slider moved but not applied, Escape asks about discarding while the audio page
		// stays open behind the popup.
		var menu = AudioChanged();
		Assert.False(menu.mainMenu.activeSelf);
		Assert.True(menu.backButtonObject.activeSelf);
		Host.Tap(KeyCode.Escape);
		Assert.True(menu.discardPopup.activeSelf);
		Assert.True(menu.audioPage.activeSelf);

		// Apply saves 0.5 and goes back one screen, to settings.
		Host.Click(menu.popupApplyButton);
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("MusicVolume"));
		Assert.False(menu.discardPopup.activeSelf);
		Assert.True(menu.settings.activeSelf);
		Assert.False(menu.audioPage.activeSelf);

		// Back from settings reaches the main menu, where the back button is hidden.
		Host.Click(menu.manager.backButton);
		Assert.True(menu.mainMenu.activeSelf);
		Assert.False(menu.settings.activeSelf);
		Assert.False(menu.backButtonObject.activeSelf);

		// On the main menu, Escape opens the exit popup instead of going back.
		Host.Tap(KeyCode.Escape);
		Assert.True(menu.exitPopup.activeSelf);
		Host.Click(menu.exitNoButton);
		Assert.False(menu.exitPopup.activeSelf);
		Assert.True(menu.mainMenu.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void Job04_DiscardOrBackAgainRestoresTheSavedSettings(bool backAgain) {
		var menu = AudioChanged();
		Host.Tap(KeyCode.Escape);

		// A second Escape while the popup is open acts like Discard.
		if (backAgain) Host.Tap(KeyCode.Escape);
		else Host.Click(menu.popupDiscardButton);
		Assert.False(menu.discardPopup.activeSelf);
		Assert.True(menu.settings.activeSelf);
		// The slider returns to the saved 0, which the mixer's musicVol reads back as -80, and
		// nothing was saved.
		Assert.Equal(0f, menu.musicSlider.value);
		Assert.True(menu.audioSettings.mixer.GetFloat("musicVol", out float level));
		Assert.Equal(-80f, level);
		Assert.Equal(0f, PlayerPrefs.GetFloat("MusicVolume"));
	}

	[Fact]
	public void Job04_BackAfterTheDiscardPromptWasCancelledPromptsAgain() {
		var menu = AudioChanged();
		Host.Tap(KeyCode.Escape);
		// Cancelling hides the popup but leaves the change unsaved, so the next Escape prompts
		// again.
		menu.manager.CancelDiscardChanges();
		Assert.False(menu.discardPopup.activeSelf);
		Host.Tap(KeyCode.Escape);
		Assert.True(menu.discardPopup.activeSelf);
		Assert.True(menu.audioPage.activeSelf);
	}

	[Fact]
	public void Job04_ControllerGoesBackToTheButtonThatOpenedTheScreen() {
		var menu = MenuScene.Start();
		// The stick press comes before the selection, as when a controller player moves to
		// Settings.
		Press(InputControlType.LeftStickDown);
		menu.Select(menu.settingsButton);
		Host.Click(menu.settingsButton);
		Host.Frames(1);
		Assert.Equal(menu.audioTab.gameObject, EventSystem.current.currentSelectedGameObject);

		// Action2 goes back, and the button that opened settings is selected again.
		Press(InputControlType.Action2);
		Assert.True(menu.mainMenu.activeSelf);
		Assert.Equal(menu.settingsButton.gameObject, EventSystem.current.currentSelectedGameObject);
	}

	[Fact]
	public void Job04_ControllerButtonClicksItsButtonOnlyAfterTheScreenSettles() {
		var menu = AudioChanged();
		// Pressed straight after the page opens, the X action does nothing.
		Press(InputControlType.Action3);
		Assert.Equal(0f, PlayerPrefs.GetFloat("MusicVolume"));

		Host.Seconds(0.3f);
		Press(InputControlType.Action3);
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("MusicVolume"));
		// After applying, nothing is unsaved, so Escape goes straight back to settings.
		Host.Tap(KeyCode.Escape);
		Assert.False(menu.discardPopup.activeSelf);
		Assert.True(menu.settings.activeSelf);
	}

	// Job 5
	[Fact]
	public void Job05_LevelSelectShowsProgressAndPlaysTheChosenLevel() {
		// Index 5 is the second button of the second story page, reached with one click on the
		// next arrow.
		string level = LevelNames.GetStoryLevelName(5);
		var menu = MenuScene.Start("LoadingScreen", level);
		// Six completed levels unlock levels 0 to 5 and leave 6 locked, and an 80 second best time
		// on level 5 earns gold.
		Completed(6);
		SQLInterface.AddHighScoreTime("Player", level, 80f);
		Host.Seconds(0.2f);
		Host.Click(menu.levelSelectButton);
		Host.Click(menu.storyButton);
		Host.Click(menu.nextArrow);
		Host.Seconds(0.3f);
		var button = menu.StoryLevel(5);
		Assert.Equal("2b - Waterfalls", button.titleText.text);
		Assert.False(button.lockImage.activeSelf);
		Assert.Equal("GoldOverlay", button.medalImage.sprite.name);
		Assert.True(menu.StoryLevel(6).lockImage.activeSelf);

		Host.Click(menu.storyButtons[5]);
		Assert.True(menu.levelPopup.activeSelf);
		Assert.Equal("2b - Waterfalls", menu.popupTitle.text);
		Assert.Equal(menu.largeShots[5], menu.popupShot.texture);
		// 80 seconds is shown as 1:20.00, in minutes, seconds and hundredths.
		Assert.Equal("1:20.00", menu.playerTime.text);
		Assert.Equal("1:20.67", menu.goldTime.text);
		Assert.Equal("Gold", menu.popupMedal.sprite.name);

		// After the round trip, the menu reopens on the level pages at the same story page.
		menu = PlayAndReturn(menu, level);
		Assert.True(menu.levelSelect.activeSelf);
		Assert.True(menu.storyGroups[1].activeSelf);
		Assert.False(menu.storyGroups[0].activeSelf);
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// Each row gives a best time, the medal it earns and how it is shown. The -1 row adds no time,
	/// so the button has no medal, the popup falls back to Complete and the time shows dashes.
	/// </summary>
	[Theory]
	[InlineData(86.64f, "Dev", "1:26.64")]
	[InlineData(91.94f, "Gold", "1:31.94")]
	[InlineData(100f, "Silver", "1:40.00")]
	[InlineData(143.43f, "Bronze", "2:23.43")]
	[InlineData(150f, "Complete", "2:30.00")]
	[InlineData(-1f, null, "-:--.--")]
	public void Job05_ButtonAndPopupShowTheMedalOfTheBestTime(float time, string medal, string shown) {
		var menu = MenuScene.Start();
		Completed(1);
		if (time > 0f) SQLInterface.AddHighScoreTime("Player", LevelNames.GetStoryLevelName(0), time);
		Host.Seconds(0.2f);
		Host.Click(menu.levelSelectButton);
		Host.Click(menu.storyButton);
		Host.Click(menu.storyButtons[0]);

		var button = menu.StoryLevel(0);
		Assert.Equal(medal != null, button.medalImage.gameObject.activeSelf);
		if (medal != null) Assert.Equal(medal + "Overlay", button.medalImage.sprite.name);
		Assert.Equal(medal ?? "Complete", menu.popupMedal.sprite.name);
		Assert.Equal(shown, menu.playerTime.text);
	}

	[Fact]
	public void Job05_EveryFourStoryLevelsUnlockFourBonusLevels() {
		var menu = MenuScene.Start();
		// Five completed story levels plus UpdatePlayerProgress unlock bonus levels 0 to 3, one
		// group of four.
		Completed(5);
		PlayerProgressManager.Instance.UpdatePlayerProgress();
		Host.Seconds(0.2f);
		Host.Click(menu.levelSelectButton);
		Host.Click(menu.bonusButton);

		Assert.Equal("B4 - Locked", menu.BonusLevel(3).titleText.text);
		Assert.False(menu.BonusLevel(3).lockImage.activeSelf);
		Assert.True(menu.BonusLevel(4).lockImage.activeSelf);
		Assert.False(menu.StoryLevel(4).lockImage.activeSelf);
		Assert.True(menu.StoryLevel(5).lockImage.activeSelf);
		// A locked bonus button opens no popup, while an unlocked one does.
		Host.Click(menu.bonusButtons[4]);
		Assert.False(menu.levelPopup.activeSelf);
		Host.Click(menu.bonusButtons[3]);
		Assert.True(menu.levelPopup.activeSelf);
		Assert.Equal("B4 - Locked", menu.popupTitle.text);
	}

	[Fact]
	public void Job05_PagesFollowTheSetShownAndBackClosesThePopupFirst() {
		var menu = MenuScene.Start();
		Completed(1);
		Host.Seconds(0.3f);
		Host.Click(menu.levelSelectButton);
		Host.Click(menu.bonusButton);
		// The previous arrow is hidden on the first page, and the next arrow on the last.
		Assert.False(menu.previousArrow.gameObject.activeSelf);
		for (int i = 0; i < 4; i++) {
			Host.Click(menu.nextArrow);
			Host.Seconds(0.3f);
		}
		Assert.True(menu.bonusGroups[4].activeSelf);
		Assert.False(menu.bonusGroups[3].activeSelf);
		Assert.False(menu.nextArrow.gameObject.activeSelf);
		// sectorNumber counts pages from 1, so the fifth bonus page is 5.
		Assert.Equal(5, LoadingManager.instance.sectorNumber);
		Press(InputControlType.DPadLeft);
		Host.Seconds(0.3f);
		Assert.True(menu.bonusGroups[3].activeSelf);
		Assert.Equal(4, LoadingManager.instance.sectorNumber);

		// Escape from the level pages goes back to the mode choice. Choosing story then starts
		// again at page 1, with the bonus pages no longer shown.
		Host.Tap(KeyCode.Escape);
		Host.Click(menu.storyButton);
		Assert.True(menu.storyGroups[0].activeSelf);
		Assert.False(menu.bonusGroups[3].activeInHierarchy);
		Assert.Equal(1, LoadingManager.instance.sectorNumber);
		Host.Click(menu.storyButtons[0]);
		// With the popup open, Escape closes only the popup and leaves the level pages; a second
		// Escape reaches the mode choice.
		Host.Tap(KeyCode.Escape);
		Host.Seconds(0.2f);
		Assert.False(menu.levelPopup.activeSelf);
		Assert.True(menu.levelSelect.activeSelf);
		Host.Tap(KeyCode.Escape);
		Assert.True(menu.modes.activeSelf);
	}

	[Fact]
	public void Job05_MenuReopensTheBonusSectorLeft() {
		// Bonus level 8 is on the third page, reached with two clicks on the next arrow, so
		// sectorNumber is 3.
		string level = LevelNames.GetBonusLevelName(8);
		var menu = MenuScene.Start("LoadingScreen", level);
		Completed(12);
		PlayerProgressManager.Instance.UpdatePlayerProgress();
		Host.Seconds(0.2f);
		Host.Click(menu.levelSelectButton);
		Host.Click(menu.bonusButton);
		Host.Click(menu.nextArrow);
		Host.Seconds(0.3f);
		Host.Click(menu.nextArrow);
		Host.Seconds(0.3f);
		Host.Click(menu.bonusButtons[8]);
		menu = PlayAndReturn(menu, level);
		Assert.True(menu.bonusGroups[2].activeSelf);
		Assert.False(menu.bonusGroups[0].activeSelf);
		// The story pages' parent stays inactive after the return because the bonus set is the one
		// shown.
		Assert.False(menu.storyGroups[0].transform.parent.gameObject.activeSelf);
		Assert.Equal(3, LoadingManager.instance.sectorNumber);
	}

	// Job 8
	[Fact]
	public void Job08_AttractPlaysAfterIdleStopsOnInputAndF12TurnsItOff() {
		var menu = MenuScene.Start();
		// No video has played after 29 idle seconds, but it starts within two more.
		Host.Seconds(29f);
		Assert.False(menu.video.isPlaying);
		Assert.True(Host.Until(() => menu.video.isPlaying, 2f));
		Host.Seconds(1f);
		// While the video plays, the movie image shows the render texture and the menu music is
		// stopped.
		Assert.Equal(menu.movieTexture, menu.movieImage.texture);
		Assert.False(menu.music.isPlaying);

		// Input, here Space, stops the video and brings the music back.
		Host.Tap(KeyCode.Space);
		Host.Seconds(1f);
		Assert.False(menu.video.isPlaying);
		Assert.True(menu.music.isPlaying);
		Assert.NotEqual(menu.movieTexture, menu.movieImage.texture);

		// F12 turns attract off and stores that in PlayerPrefs, so 31 more idle seconds play
		// nothing.
		Host.Tap(KeyCode.F12);
		Host.Seconds(31f);
		Assert.False(menu.video.isPlaying);
		Assert.Equal(1, PlayerPrefs.GetInt("DisableAttract"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Job08_AVideoThatEndsGivesTheMenuBackAndPlaysAgainAfterIdle() {
		var menu = MenuScene.Start();
		// The video starts within 31 idle seconds and ends on its own within 22 more.
		Assert.True(Host.Until(() => menu.video.isPlaying, 31f));
		Assert.True(Host.Until(() => !menu.video.isPlaying, 22f));
		Host.Seconds(1f);
		Assert.True(menu.music.isPlaying);
		// The idle count restarts when the video ends: 25 seconds later it has not played again,
		// but it does within 6 more.
		Host.Seconds(25f);
		Assert.False(menu.video.isPlaying);
		Assert.True(Host.Until(() => menu.video.isPlaying, 6f));
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void Job08_NoAttractAwayFromTheMainMenuOrWhenTurnedOff(bool turnedOff) {
		// Whether attract is turned off through the stored preference or the settings screen is
		// open, 31 idle seconds start no video and the music keeps playing.
		if (turnedOff) PlayerPrefs.SetInt("DisableAttract", 1);
		var menu = MenuScene.Start();
		if (!turnedOff) Host.Click(menu.settingsButton);
		Host.Seconds(31f);
		Assert.False(menu.video.isPlaying);
		Assert.True(menu.music.isPlaying);
	}
}
