using System.Linq;
using UnityEngine;
using Xunit;

public class DeveloperComponentTests : GameTest {
	[Fact]
	public void SQLTestPrintsTheMedalLevelNames() {
		Host.SetScenes("Menu");
		Host.Scene("Menu", () => new GameObject("SQLTest").AddComponent<SQLTest>());
		Host.Start();
		Host.Frames(1);
		Assert.Contains(LevelNames.GetStoryLevelName(0), Host.Log);
		Assert.Contains(LevelNames.standardSpeedrunName, Host.Log);
		Assert.Empty(Host.Errors);
	}
}
