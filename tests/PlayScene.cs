// Play in the kit's first story level: extra platforms, walls and pause-menu parts built as the game
// reads them, and frames with the contacts the engine's physics would report for the player and the
// shots (GameScenes.Contacts for the player; a shot touches what lies on its path this frame).
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class PlayScene {
	public static GameObject Player { get { return PlayerSingleton.Instance.gameObject; } }
	public static PlayerMovement Movement { get { return Player.GetComponent<PlayerMovement>(); } }
	public static PlayerShooting Shooting { get { return Player.GetComponent<PlayerShooting>(); } }
	public static Rigidbody Body { get { return Player.GetComponent<Rigidbody>(); } }

	/// <summary>Loads the kit's first story level with what build adds to it, and runs until the player stands on the floor.</summary>
	public static void Start(Action build = null) {
		GameScenes.Install();
		Host.Scene(LevelNames.GetStoryLevelName(0), () => {
			GameScenes.BuildLevel();
			build?.Invoke();
		});
		Host.Start(1);
		Run(0.1f);
	}

	/// <summary>Runs frames for the seconds given, each followed by the player's and the shots' contacts.</summary>
	public static void Run(float seconds) {
		for (int i = 0; i < Math.Round(seconds / 0.02f); i++) {
			Host.Frames(1);
			GameScenes.Contacts();
			ShotContacts();
		}
	}

	/// <summary>Holds the key down for the seconds given, then lets it go.</summary>
	public static void Hold(KeyCode key, float seconds) {
		Host.Key(key, true);
		Run(seconds);
		Host.Key(key, false);
	}

	/// <summary>Moves the mouse along the axis ("Mouse X" or "Mouse Y") by value each frame for the frames given.</summary>
	public static void Mouse(string axis, float value, int frames) {
		Host.Axis(axis, value);
		Run(frames * 0.02f);
		Host.Axis(axis, 0f);
	}

	public static void Teleport(Vector3 position) {
		Player.transform.position = position;
		Body.velocity = Vector3.zero;
		Run(0.1f);
	}

	/// <summary>Sends the pooled shots in flight into the first collider on this frame's path.</summary>
	static void ShotContacts() {
		foreach (PlayerProjectile shot in Object.FindObjectsOfType<PlayerProjectile>()) {
			Vector3 step = shot.GetComponent<Rigidbody>().velocity * Time.fixedDeltaTime;
			if (step == Vector3.zero || !Physics.Raycast(shot.transform.position, step.normalized, out RaycastHit hit, step.magnitude)) continue;
			if (hit.collider.transform.root == Player.transform) continue;
			if (hit.collider.isTrigger) Host.TriggerEnter(shot.gameObject, hit.collider);
			else Host.CollisionEnter(shot.gameObject, hit.collider.gameObject, -step.normalized);
		}
	}

	/// <summary>A platform the shots can power: "Floor" holds the player up (GameScenes.Contacts).</summary>
	public static PlatformProperties Platform(string name, Vector3 center, Vector3 size, string tag = "Modifiable") {
		var go = new GameObject(name) { tag = tag };
		go.transform.position = center;
		go.AddComponent<BoxCollider>().size = size;
		go.AddComponent<MeshRenderer>().sharedMaterial = Host.Material("Clear");
		PlatformProperties platform = go.AddComponent<PlatformProperties>();
		platform.speedyMaterial = Host.Material("Speedy");
		platform.bouncyMaterial = Host.Material("Bouncy");
		platform.stickyMaterial = Host.Material("Sticky");
		platform.clearMaterial = Host.Material("Clear");
		return platform;
	}

	/// <summary>A sticky wall along z from z0 to z1 at x, its end points at both ends.</summary>
	public static ModifiableWall StickyWall(float x, float z0, float z1) {
		PlatformProperties platform = Platform("Wall", new Vector3(x, 5f, (z0 + z1) / 2f), new Vector3(1f, 10f, z1 - z0), "ModifiableWall");
		platform.sticky = true;
		ModifiableWall wall = platform.gameObject.AddComponent<ModifiableWall>();
		wall.startpoint = GameScenes.Make("Start", platform.transform, new Vector3(x, 5f, z0));
		wall.endpoint = GameScenes.Make("End", platform.transform, new Vector3(x, 5f, z1));
		return wall;
	}

	/// <summary>Fills the level's pause menu: the level name, Reload and Menu buttons (MenuSettings; Menu
	/// resumes time first, as ReturnToMenu's load waits on scaled time), and the level's times.</summary>
	public static void PauseMenu() {
		Pause pause = Object.FindObjectOfType<Pause>();
		Transform main = pause.pauseMain.transform;
		MenuSettings settings = main.gameObject.AddComponent<MenuSettings>();
		settings.TopMenuGroup = main.gameObject;
		settings.LevelName = UI<Text>("LevelName", main).gameObject;
		settings.mainMenuButton = Button("Menu", main, pause, "UnpauseGame", false);
		Host.Wire(settings.mainMenuButton.onClick, settings, "ReturnToMenu");
		Button("Reload", main, settings, "ReloadLevel");

		LevelTimesPauseMenuDisplay times = main.gameObject.AddComponent<LevelTimesPauseMenuDisplay>();
		GameScenes.Inspect(times, "BestTimeTextValueObject", UI<Text>("BestTime", main).gameObject);
		GameScenes.Inspect(times, "ReceivedMedalObject", UI<RawImage>("Medal", main).gameObject);
		times.BronzeTimeText = UI<Text>("BronzeTime", main).gameObject;
		times.SilverTimeText = UI<Text>("SilverTime", main).gameObject;
		times.GoldTimeText = UI<Text>("GoldTime", main).gameObject;
		times.DevTimeText = UI<Text>("DevTime", main).gameObject;
	}

	static Button Button(string name, Transform parent, Object target, string method, params object[] arguments) {
		Button button = UI<Button>(name, parent);
		button.gameObject.AddComponent<Image>();
		Host.Wire(button.onClick, target, method, arguments);
		return button;
	}

	static T UI<T>(string name, Transform parent) where T : Component {
		var go = new GameObject(name);
		go.transform.SetParent(parent);
		return go.AddComponent<T>();
	}
}
