// The start: plays the engine's part for the game on the stand-in. From the menu it starts a new story
// game, skips the intro and plays the first story level (walk, checkpoint, fall, respawn, jump, ending)
// into the next one, printing each scene load and the game's log. Exits 0, or 1 with the failed step.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program {
	public static int Main() {
		// A data folder of its own, kept between runs, so a second run finds the first run's story save.
		string data = Path.Combine(AppContext.BaseDirectory, "data");
		Host.Reset(data);
		Console.WriteLine("Data folder: " + data);
		GameScenes.Install();
		try {
			Play();
		} catch (Exception e) {
			Console.WriteLine("FAILED: " + e.Message);
			return 1;
		}
		Console.WriteLine("Done.");
		return 0;
	}

	static void Play() {
		Host.Start(0);
		Host.Frames(5);
		bool saved = GameObject.Find("Continue").GetComponent<Button>().interactable;
		Step("Menu: Continue is " + (saved ? "enabled (a story save exists)" : "disabled (no story save)"), true);

		bool warned = GameScenes.NewGame();
		Step("New Game" + (warned ? ": the overwrite warning showed and was confirmed" : ""), warned == saved);
		Step("Intro skipped with Escape, first story level loaded", GameScenes.SkipIntro());

		Host.Key(KeyCode.W, true);
		GameObject reached = Object.FindObjectOfType<CheckpointParticles>().active;
		Step("Walked forward through the checkpoint", GameScenes.Run(() => reached.activeSelf, 10f));

		GameObject first = PlayerSingleton.Instance.gameObject;
		Step("Fell into the kill volume and respawned at the checkpoint",
			GameScenes.Run(() => PlayerSingleton.Instance != null && PlayerSingleton.Instance.gameObject != first, 10f)
			&& Mathf.Abs(PlayerSingleton.Instance.transform.position.z - GameScenes.CheckpointZ) < 0.5f
			&& Object.FindObjectOfType<GameInstantiator>().Deaths == 1);

		Step("Walked to the gap", GameScenes.Run(() => PlayerSingleton.Instance.transform.position.z >= GameScenes.GapStartZ - 3f, 10f));
		Host.Key(KeyCode.Space, true);
		GameScenes.Run(() => false, 0.1f);
		Host.Key(KeyCode.Space, false);
		Step("Jumped the gap", GameScenes.Run(() => PlayerSingleton.Instance.GetComponent<PlayerMovement>().grounded
			&& PlayerSingleton.Instance.transform.position.z > GameScenes.GapEndZ, 5f));

		Step("Reached the ending trigger", GameScenes.Run(() => EnvironmentController.Instance.endingSequenceActived, 10f));
		Host.Key(KeyCode.W, false);
		Step("The ending sequence ran and the next level loaded", GameScenes.Run(() => GameScenes.Loaded(LevelNames.GetStoryLevelName(1)), 120f));
		Step("The game logged no errors", !Host.Errors.Any());
	}

	static void Step(string what, bool ok) {
		if (!ok) throw new Exception(what);
		Console.WriteLine("== " + what);
	}
}
