/*
 * Runs three developer components in a hosted Menu scene for one frame each and checks what they
 * leave behind. SQLTest is expected to log the first story level name and the standard speedrun
 * name. TestPlayerPrefs and SteamScript are expected to write no PlayerName key and log no
 * greeting. Benchmark03 is expected to spawn five "@" texts. Every test also expects no logged
 * errors.
 */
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

	[Fact]
	public void Job39_TestPlayerPrefsAndSteamScriptStartQuietlyWithoutSteam() {
		Host.SetScenes("Menu");
		Host.Scene("Menu", () => {
			new GameObject("TestPlayerPrefs").AddComponent<TestPlayerPrefs>();
			new GameObject("SteamScript").AddComponent<SteamScript>();
		});
		Host.Start();
		Host.Frames(1);
		Assert.False(PlayerPrefs.HasKey("PlayerName"));
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Your name is"));
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	public void Job39_Benchmark03SpawnsItsTextObjects(int spawnType) {
		Font font = Host.Font("Font");
		font.material = Host.Material("FontMaterial");
		Host.SetScenes("Menu");
		Host.Scene("Menu", () => {
			var benchmark = new GameObject("Benchmark").AddComponent<TMPro.Examples.Benchmark03>();
			benchmark.SpawnType = spawnType;
			benchmark.NumberOfNPC = 5;
			benchmark.TheFont = font;
		});
		Host.Start();
		Host.Frames(1);
		// Type 0 expects TextMeshPro objects. Type 1 keeps only the TextMesh objects drawn with
		// the given font's material, so other TextMesh objects in the scene are not counted. The
		// Equal check then covers both the count of five and each text.
		var texts = spawnType == 0
			? Object.FindObjectsOfType<TMPro.TextMeshPro>().Select(t => t.text)
			: Object.FindObjectsOfType<TextMesh>().Where(t => t.GetComponent<Renderer>().sharedMaterial == font.material).Select(t => t.text);
		Assert.Equal(Enumerable.Repeat("@", 5), texts);
		Assert.Empty(Host.Errors);
	}
}
