/*
 * Seeds a saved level, starts the host, then checks that New Game and skipping the intro give
 * story mode, reset the saved level to 1, and log no errors.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest {
	[Fact]
	public void Job01_NewStoryGame_ConfirmsTheOverwriteThenSkipsTheIntroIntoTheFirstStoryLevel() {
		// Seeded with 4 so the later check for 1 shows that New Game replaced the existing save.
		PlayerPrefs.SetInt("SavedGameLevelId", 4);
		GameScenes.Install();
		Host.Start(0);
		Host.Frames(2);

		Assert.True(GameScenes.NewGame());
		Assert.True(GameScenes.SkipIntro());
		Assert.Equal(GameInstantiator.GameMode.Story, Object.FindObjectOfType<GameInstantiator>().TrueGameMode);
		Assert.Equal(1, SaveDataManager.GetSavedGameLevelId());
		Assert.Empty(Host.Errors);
	}
}
