// The scenes the flow tests visit beyond the scene kit's: bonus and time-trial levels, the demo's end,
// the credits and the end sequence; a credits button and a demo timer on the menu; a split trigger in
// each level and the move-started timer on the player. Levels are opened the menu's ways.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Object = UnityEngine.Object;

public static class FlowScene {
	/// <summary>Where each level's split trigger (sector 1) stands, between the start and the checkpoint.</summary>
	public const float SectorZ = 5f;
	public const int SectorId = 1;
	public const string TimeTrialLevel = "Level TT - PowerSplit";

	public static void Install() {
		GameScenes.Install();
		GameScenes.PlayerPrefab.AddComponent<StartTimerOnMove>();
		SplitTimeCanvasScript split = GameScenes.ManagerPrefabs["SplitTimeCanvas"].GetComponent<SplitTimeCanvasScript>();
		split.ReducedTimeColor = Color.green;
		split.IncreasedTimeColor = Color.red;
		GameObject demoTimer = new GameObject("DemoTimer");
		demoTimer.SetActive(false);
		DemoTimer timer = demoTimer.AddComponent<DemoTimer>();
		timer.TimerPanel = GameScenes.Make("TimerPanel", demoTimer.transform);
		timer.TimerTextObject = GameScenes.Make("TimerText", timer.TimerPanel.transform);
		timer.TimerTextObject.AddComponent<Text>();
		Host.Prefab(demoTimer);
		demoTimer.SetActive(true);

		foreach (string level in LevelNames.GetStoryLevelNames().Concat(LevelNames.GetBonusLevelNames()).Append(TimeTrialLevel)) {
			Host.Scene(level, BuildLevel);
		}
		Host.Scene("Menu", () => {
			GameScenes.BuildMenuScene();
			GameScenes.Make("Credits", GameObject.Find("MainMenu").transform).AddComponent<Button>().gameObject.AddComponent<CreditsButton>();
			GameObject.Find("MenuManager").GetComponent<MenuLevelSelector>().demoTimer = demoTimer;
		});
		Host.Scene("DemoComplete", () => {
			GameObject text = GameScenes.Make("DemoCompleteText");
			text.AddComponent<Text>();
			DemoCompleteFade fade = text.AddComponent<DemoCompleteFade>();
			fade.waitTime = fade.fadeInTime = fade.fadeOutTime = 0.5f;
			fade.timeActive = 1f;
			fade.returnToMenu = true;
		});
		Host.Scene("Credits", () => Clips<Credits>("Credits"));
		Host.Scene("EndSequence", () => Clips<EndSequence>("EndSequence").saveDataManager = GameScenes.Make("SaveDataManager").AddComponent<SaveDataManager>());
	}

	/// <summary>The kit's level with a split trigger across the way.</summary>
	static void BuildLevel() {
		GameScenes.BuildLevel();
		GameObject sector = GameScenes.Make("Sector", null, new Vector3(0f, 1f, SectorZ));
		GameScenes.Trigger(sector, new Vector3(10f, 2f, 1f));
		sector.AddComponent<SectorTrigger>().triggerId = SectorId;
	}

	static T Clips<T>(string name) where T : PlayVideoClips {
		GameObject go = GameScenes.Make(name);
		T clips = go.AddComponent<T>();
		clips.videoPlayer = go.AddComponent<VideoPlayer>();
		clips.image = go.AddComponent<RawImage>();
		clips.clips = new[] { Host.Video(name, 2f) };
		clips.renderTexture = Host.RenderTexture(name, 1920, 1080);
		return clips;
	}

	/// <summary>Starts the game on the menu; its MenuLevelSelector.</summary>
	public static MenuLevelSelector Menu() {
		Host.Start(0);
		Host.Frames(2);
		return Object.FindObjectOfType<MenuLevelSelector>();
	}

	/// <summary>Runs frames until the scene has loaded and the load has ended.</summary>
	public static bool Reach(string scene, float maxSeconds = 30f) {
		return GameScenes.Run(() => GameScenes.Loaded(scene), maxSeconds);
	}

	/// <summary>Each scene loaded from now on, by name.</summary>
	public static System.Collections.Generic.List<string> RecordLoads() {
		var loads = new System.Collections.Generic.List<string>();
		SceneManager.sceneLoaded += (scene, mode) => loads.Add(scene.name);
		return loads;
	}

	/// <summary>A click on a button wired, as the inspector does, to the target's method.</summary>
	public static void Press(Object target, string method) {
		Button button = GameScenes.Make("Button").AddComponent<Button>();
		Host.Wire(button.onClick, target, method);
		Host.Click(button);
	}
}
