// The scene kit shared by the example and the tests: the build's scene list, the manager and player
// prefabs, and the objects each visited scene holds (menu, intro, loading screen, a story level), made as
// the game's fields, names, tags and lookups ask, with blank placeholders for art, clips and sounds. The
// stand-in solves no contacts, so Contacts() reports the player's floor and trigger contacts as positions say.
using System;
using System.Collections.Generic;
using System.Reflection;
using InControl;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityStandardAssets.ImageEffects;
using Object = UnityEngine.Object;

/// <summary>
/// Every member is static and shared: Install must run first, because the scene builders read
/// ManagerPrefabs, PlayerPrefab and gameModeOverride, and Contacts keeps its contact state in
/// touching and player between calls.
/// </summary>
public static class GameScenes {
	// A story level runs along +z: floor, checkpoint, a gap over the kill volume, floor, the ending trigger.
	public static readonly Vector3 StartPosition = new Vector3(0f, 1f, 0f);
	/// <summary>
	/// The player walks along x 0 from StartPosition and enters the checkpoint trigger at this z.
	/// </summary>
	public const float CheckpointZ = 10f;
	/// <summary>
	/// The first floor ends here and the second starts at GapEndZ, so the jump must cover 8 units.
	/// </summary>
	public const float GapStartZ = 30f;
	public const float GapEndZ = 38f;
	/// <summary>
	/// This is the kill volume's top face: BuildLevel centres a box 22 high at KillVolumeY - 11 =
	/// -19, so it spans y -30 to -8.
	/// </summary>
	public const float KillVolumeY = -8f;
	/// <summary>
	/// The ending trigger sits at this z, and the second floor runs on to EndZ + 25 = 80.
	/// </summary>
	public const float EndZ = 55f;

	/// <summary>
	/// These are keyed by the ten names in Install; BuildLevel and BuildMenu index them directly,
	/// so a missing name throws KeyNotFoundException.
	/// </summary>
	public static Dictionary<string, GameObject> ManagerPrefabs { get; private set; }
	public static GameObject PlayerPrefab { get; private set; }

	/// <summary>
	/// This is the inactive-built prefab that BuildMenu hands to MenuLevelSelector.
	/// </summary>
	static GameObject gameModeOverride;
	/// <summary>
	/// These are the colliders Contacts reported as touching on its last call; comparing them with
	/// this call's result gives enter, stay and exit.
	/// </summary>
	static readonly HashSet<Collider> touching = new HashSet<Collider>();
	/// <summary>
	/// This is the player collider that touching belongs to; a different collider empties the set.
	/// </summary>
	static Collider player;

	/// <summary>Sets the build's scenes and what the menu, intro, loading screen and story levels hold.</summary>
	public static void Install() {
		// Menu is put first, which is the scene that Program's Host.Start(0) opens.
		var scenes = new List<string> { "Menu" };
		scenes.AddRange(LevelNames.GetStoryLevelNames());
		scenes.AddRange(new[] { "EndSequence", "IntroSequence", "LoadingScreen", "ScoreScreen", "ScoreScreenSpeedrun", "Credits", "DemoComplete" });
		scenes.AddRange(LevelNames.GetBonusLevelNames());
		scenes.Add("Level TT - PowerSplit");
		Host.SetScenes(scenes.ToArray());

		ManagerPrefabs = new Dictionary<string, GameObject>();
		// BuildManager chooses what to add by switching on the object's name, so each name here
		// must match one of its cases.
		foreach (string name in new[] { "PowerupUI", "LoadingManager", "Crosshair", "PauseManager", "LevelManager", "Fader", "InControl", "GameManager", "ScoreSystem", "SplitTimeCanvas" })
			ManagerPrefabs[name] = Prefab(name, BuildManager);
		PlayerPrefab = Prefab("PlayerCapsule", BuildPlayer);
		gameModeOverride = Prefab("GameModeOverride", go => go.AddComponent<GameModeOverride>());
		Host.Resource("noBounce", new PhysicMaterial("noBounce"));
		// Clearing these lets a repeated Install start with no contacts left from an earlier
		// player.
		touching.Clear();
		player = null;

		// Builders are registered only for the menu, intro, loading screen and story levels.
		Host.Scene("Menu", BuildMenu);
		Host.Scene("IntroSequence", BuildIntro);
		Host.Scene("LoadingScreen", () => Make("LoadingScreenManager").AddComponent<LoadingScreen>());
		foreach (string level in LevelNames.GetStoryLevelNames()) Host.Scene(level, BuildLevel);
	}

	/// <summary>On the menu: clicks New Game and, when the overwrite warning shows, its confirm button; true when it showed.</summary>
	public static bool NewGame() {
		// GameObject.Find only returns active objects, so the warning is found only when this
		// click left it showing.
		Host.Click(GameObject.Find("New Game").GetComponent<Button>());
		GameObject warning = GameObject.Find("OverwriteWarning");
		// Confirm is a child of the warning, so it is only findable while the warning is active.
		if (warning != null) Host.Click(GameObject.Find("Confirm").GetComponent<Button>());
		return warning != null;
	}

	/// <summary>Once the intro has faded in, releases Escape; true when the first story level has then loaded.</summary>
	public static bool SkipIntro() {
		// This waits up to 30 s for the intro to be the active scene with no load running.
		if (!Host.Until(() => Loaded("IntroSequence"), 30f)) return false;
		Host.Tap(KeyCode.Escape);
		return Run(() => Loaded(LevelNames.GetStoryLevelName(0)), 10f);
	}

	/// <summary>The scene is active and no load is running.</summary>
	public static bool Loaded(string scene) {
		// This is false in any scene without a LoadingManager instance, as well as during a load.
		return SceneManager.GetActiveScene().name == scene && LoadingManager.instance != null && !LoadingManager.instance.isLoading;
	}

	/// <summary>Runs frames, each followed by Contacts(), until the condition holds; false when it still does not after maxSeconds.</summary>
	public static bool Run(Func<bool> condition, float maxSeconds) {
		// Each frame is counted as 0.02 s: 10 s gives 500 frames and 0.1 s gives 5. The condition
		// is tested before every frame and once more after the loop.
		for (int i = 0; i < maxSeconds / 0.02f; i++) {
			if (condition()) return true;
			Host.Frames(1);
			// Contacts runs after every frame so scripts that wait on floor or trigger events get
			// them.
			Contacts();
		}
		return condition();
	}

	/// <summary>What the engine's physics would report for the player: a "Floor" it stands over holds it up
	/// (collision enter, stay, exit), and the trigger colliders its box reaches get trigger enter and exit.</summary>
	public static void Contacts() {
		Collider current = PlayerSingleton.Instance != null ? PlayerSingleton.Instance.GetComponent<Collider>() : null;
		// A respawn makes a new player object with a new collider. Emptying the set means the old
		// player gets no exit events, and the new one's contacts all start as enters.
		if (current != player) {
			touching.Clear();
			player = current;
		}
		if (player == null) return;
		Transform body = player.transform;
		Rigidbody rb = player.GetComponent<Rigidbody>();
		Bounds box = player.bounds;
		foreach (Collider c in Object.FindObjectsOfType<Collider>()) {
			// Colliders on the player's own hierarchy, such as the camera and gun children, are
			// skipped, and so are disabled ones.
			if (c.transform.root == body.root || !c.enabled) continue;
			Bounds b = c.bounds;
			bool touches;
			if (c.isTrigger) {
				// Triggers count as touched on any overlap of the two bounding boxes.
				touches = box.Intersects(b);
			} else {
				// Only solid colliders named "Floor" hold the player up; any other solid collider,
				// such as the ending's Walls, is ignored.
				if (c.name != "Floor") continue;
				Vector3 p = body.position;
				// The player's pivot x and z must lie inside the floor's footprint, and the bottom
				// of its box must be between the floor top and 1 below it. For a floor top at 0, a
				// box bottom at -0.3 lands, while one at -1.2 keeps falling into the gap.
				touches = p.x >= b.min.x && p.x <= b.max.x && p.z >= b.min.z && p.z <= b.max.z && box.min.y <= b.max.y && box.min.y >= b.max.y - 1f;
				if (touches) {
					// This lifts the player by the overlap so its box bottom sits on the floor
					// top: with a top at 0 and a bottom at -0.3, y rises by 0.3.
					body.position = new Vector3(p.x, p.y + b.max.y - box.min.y, p.z);
					// Only downward speed is cancelled, so a jump begun on this floor keeps its
					// upward velocity.
					if (rb.velocity.y < 0f) rb.velocity = new Vector3(rb.velocity.x, 0f, rb.velocity.z);
				}
			}
			bool was = touching.Contains(c);
			if (touches) touching.Add(c);
			else touching.Remove(c);
			if (c.isTrigger) {
				// Triggers get enter on the first overlapping call and exit when the overlap ends,
				// with no stay events.
				if (touches && !was) Host.TriggerEnter(c.gameObject, player);
				else if (!touches && was) Host.TriggerExit(c.gameObject, player);
			} else if (touches) {
				// A floor gets enter on first contact and stay after that, always with an upward
				// normal.
				if (was) Host.CollisionStay(player.gameObject, c.gameObject, Vector3.up);
				else Host.CollisionEnter(player.gameObject, c.gameObject, Vector3.up);
			} else if (was) {
				// Exit fires when the player leaves a floor, for example by walking off the first
				// floor's end at the gap.
				Host.CollisionExit(player.gameObject, c.gameObject, Vector3.up);
			}
		}
	}

	/// <summary>Sets a serialized field, private ones too, as the inspector does.</summary>
	public static void Inspect(object target, string field, object value) {
		// GetField returns null for an unknown name, so a misspelt field throws
		// NullReferenceException.
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}

	/// <summary>A story level: its GameInstantiator, start, player, floors, checkpoint, kill volume and ending.</summary>
	public static void BuildLevel() {
		RenderSettings.skybox = Host.Material("Skybox");
		GameInstantiator instantiator = Make("GameInstantiator").AddComponent<GameInstantiator>();
		instantiator.PowerupUIObject = ManagerPrefabs["PowerupUI"];
		instantiator.LoadingManagerObject = ManagerPrefabs["LoadingManager"];
		instantiator.CrosshairObject = ManagerPrefabs["Crosshair"];
		instantiator.PauseManagerObject = ManagerPrefabs["PauseManager"];
		instantiator.LevelManagerObject = ManagerPrefabs["LevelManager"];
		instantiator.FaderObject = ManagerPrefabs["Fader"];
		instantiator.InControlObject = ManagerPrefabs["InControl"];
		instantiator.GameManagerObject = ManagerPrefabs["GameManager"];
		instantiator.ScoreSystemObject = ManagerPrefabs["ScoreSystem"];
		instantiator.SplitTimeCanvasObject = ManagerPrefabs["SplitTimeCanvas"];
		// Story levels built here always run in TimeAttack mode.
		instantiator.LevelGameMode = GameInstantiator.GameMode.TimeAttack;

		Make("StartLocation", null, StartPosition).AddComponent<StartLocation>();
		// Instantiate appends "(Clone)" to the name, so the name is set back to the prefab's.
		Object.Instantiate(PlayerPrefab, StartPosition, Quaternion.identity).name = "PlayerCapsule";

		GameObject environment = Make("Environment");
		TowerController tower = environment.AddComponent<TowerController>();
		// The arrays are empty rather than null, so code that walks them finds nothing.
		tower.steamVents = tower.outerRingParticles = tower.lightning = new ParticleSystem[0];
		tower.towerLights = new Light[0];
		EnvironmentController env = environment.AddComponent<EnvironmentController>();
		env.blocksParent = Make("Blocks", environment.transform).transform;
		env.lightsParent = Make("Lights", environment.transform).transform;
		// The first floor spans z -5 to 30, centred at 12.5 and 35 long.
		Floor(env.blocksParent, -5f, GapStartZ);
		// The second floor spans z 38 to 80, centred at 59 and 42 long.
		Floor(env.blocksParent, GapEndZ, EndZ + 25f);
		GameObject lamp = Make("Lamp", env.lightsParent, new Vector3(0f, 10f, 20f));
		lamp.AddComponent<MeshRenderer>().sharedMaterial = Host.Material("Lamp");
		Make("Light", lamp.transform).AddComponent<Light>();

		// The trigger is 10 wide, 2 high and 1 deep, so a player walking along x 0 at y 1 passes
		// through it.
		Checkpoint("Checkpoint", new Vector3(0f, 1f, CheckpointZ), new Vector3(10f, 2f, 1f));

		// The box is centred 11 below KillVolumeY so that its top face lies exactly at
		// KillVolumeY.
		GameObject kill = Make("Trigger_Respawn", null, new Vector3(0f, KillVolumeY - 11f, 20f));
		// The box is 100 wide and 200 deep around z 20, which covers z -80 to 120 under both
		// floors and the gap.
		Trigger(kill, new Vector3(100f, 22f, 200f));
		kill.AddComponent<TriggerRespawn>().playerPrefab = PlayerPrefab;

		GameObject end = Make("EndingSequence", null, new Vector3(0f, 1f, EndZ));
		// This trigger is the same size as the checkpoint, at EndZ on the second floor.
		Trigger(end, new Vector3(10f, 2f, 1f));
		EndingSequenceTrigger ending = end.AddComponent<EndingSequenceTrigger>();
		ending.colliderWalls = Make("Walls", end.transform);
		// This collider is solid, but its object is not named "Floor", so Contacts never reports
		// contact with it.
		ending.colliderWalls.AddComponent<BoxCollider>();
	}

	static void Floor(Transform parent, float fromZ, float toZ) {
		// The floor is centred midway between fromZ and toZ at y -0.5, so with height 1 its top
		// face lies at y 0.
		GameObject floor = Make("Floor", parent, new Vector3(0f, -0.5f, (fromZ + toZ) / 2f));
		// The floor is 10 wide, covering x -5 to 5 around the path.
		floor.AddComponent<BoxCollider>().size = new Vector3(10f, 1f, toZ - fromZ);
		floor.AddComponent<MeshRenderer>().sharedMaterial = Host.Material("Block");
	}

	/// <summary>Makes go a trigger box of the size given.</summary>
	public static void Trigger(GameObject go, Vector3 size) {
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = true;
	}

	/// <summary>A checkpoint trigger: its particles' inactive and active parts, and its respawn position on the
	/// path (x 0) level with it.</summary>
	public static GameObject Checkpoint(string name, Vector3 position, Vector3 size) {
		GameObject checkpoint = Make(name, null, position);
		Trigger(checkpoint, size);
		CheckpointParticles particles = checkpoint.AddComponent<CheckpointParticles>();
		particles.inactive = Make("Inactive", checkpoint.transform);
		particles.active = Make("Active", checkpoint.transform);
		// Only the inactive part shows at first; Program's walking step waits for the active part
		// to turn on.
		particles.active.SetActive(false);
		// The respawn point is placed in world space at x 0, y 0 and the checkpoint's z, whatever
		// the checkpoint's x and y.
		checkpoint.AddComponent<Checkpoint>().RespawnPosition = Make("RespawnPosition", checkpoint.transform, new Vector3(0f, 0f, position.z));
		return checkpoint;
	}

	static void BuildMenu() {
		// The menu creates only these three managers; each instance is renamed to drop the
		// "(Clone)" suffix.
		foreach (string name in new[] { "LoadingManager", "Fader", "InControl" }) Object.Instantiate(ManagerPrefabs[name]).name = name;

		Progress();

		GameObject events = Make("EventSystem");
		EventSystem eventSystem = events.AddComponent<EventSystem>();
		events.AddComponent<InControlInputModule>();

		Transform canvas = Make("Canvas").transform;
		GameObject main = Make("MainMenu", canvas);
		Button continueButton = UIButton("Continue", main.transform);
		TextMeshProUGUI continueText = Make("ContinueText", continueButton.transform).AddComponent<TextMeshProUGUI>();
		Button newGame = UIButton("New Game", main.transform);
		Button levelSelect = UIButton("Level Select", main.transform);
		// The warning is built active under the canvas.
		GameObject warning = Make("OverwriteWarning", canvas);
		Button confirm = UIButton("Confirm", warning.transform);
		GameObject nameMenu = Make("ChangeName", canvas);
		Make("NameField", nameMenu.transform).AddComponent<InputField>();
		GameObject bindingMenu = Make("NewBindingDisplay", canvas);
		Button back = UIButton("Back", canvas);
		// The Back button is created hidden.
		back.gameObject.SetActive(false);
		eventSystem.firstSelectedGameObject = newGame.gameObject;

		GameObject menu = Make("MenuManager");
		MenuChanger changer = menu.AddComponent<MenuChanger>();
		changer.mainMenu = main;
		changer.exitGameButton = UIButton("Exit", main.transform).gameObject;
		changer.changeNameMenu = nameMenu;
		// GetChild(0) is NameField only because it is the first child made under ChangeName.
		changer.changeNameTextbox = nameMenu.transform.GetChild(0).gameObject;
		changer.gameOverwriteWarning = warning;
		changer.continueButton = continueButton;
		changer.continueText = continueText;
		changer.disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);
		changer.enterNewBindingDisplayMenu = bindingMenu;
		MenuScreenManager screens = menu.AddComponent<MenuScreenManager>();
		screens.currentScreen = main;
		screens.backButton = back;
		screens.continueButton = continueButton;
		screens.newGameButton = newGame;
		MenuStartScreen start = menu.AddComponent<MenuStartScreen>();
		start.mainMenu = main;
		start.levelSelectButton = levelSelect;
		start.continueButton = continueButton;
		start.newGameButton = newGame;
		MenuLevelSelector selector = menu.AddComponent<MenuLevelSelector>();
		selector.gameModeOverride = gameModeOverride;

		// Each binding names a method on the given component, so the method name must match that
		// component's type.
		Host.Wire(newGame.onClick, changer, "GameOverwriteCheck");
		Host.Wire(confirm.onClick, changer, "StartNewGame");
		Host.Wire(continueButton.onClick, selector, "LoadSavedGameLevel");
	}

	/// <summary>The persistent progress keeper the menu makes, with its three popups.</summary>
	public static void Progress() {
		GameObject progressObject = Make("PlayerProgressManager");
		PlayerProgressManager progress = progressObject.AddComponent<PlayerProgressManager>();
		// Popups are shown at local x 0 and hidden at x -400.
		progress.popupShowPosition = Make("PopupShow", progressObject.transform, new Vector3(0f, 0f, 0f)).transform;
		progress.popupHidePosition = Make("PopupHide", progressObject.transform, new Vector3(-400f, 0f, 0f)).transform;
		progress.popups = new GameObject[3];
		for (int i = 0; i < progress.popups.Length; i++) {
			// Each popup starts at the hide position, stacked 100 apart on y (0, 100, 200), and
			// inactive.
			progress.popups[i] = Make("Popup", progressObject.transform, new Vector3(-400f, 100f * i, 0f));
			Make("Message", progress.popups[i].transform).AddComponent<Text>();
			progress.popups[i].SetActive(false);
		}
	}

	static void BuildIntro() {
		GameObject intro = Make("IntroSequence");
		VideoPlayer player = intro.AddComponent<VideoPlayer>();
		RawImage image = intro.AddComponent<RawImage>();
		IntroSequence sequence = intro.AddComponent<IntroSequence>();
		sequence.clips = new[] { Host.Video("Intro", 30f) };
		sequence.renderTexture = Host.RenderTexture("IntroTexture", 1920, 1080);
		sequence.videoPlayer = player;
		sequence.image = image;
	}

	static void BuildManager(GameObject go) {
		// An object whose name matches no case gets no components.
		switch (go.name) {
			case "PowerupUI":
				ManagePowerUpUIElements icons = go.AddComponent<ManagePowerUpUIElements>();
				// Each colour's icon carries its own tag besides its Image.
				icons.blueUI = Icon(go, "Blue", "CanvasRectangle");
				icons.redUI = Icon(go, "Red", "CanvasCircle");
				icons.yellowUI = Icon(go, "Yellow", "CanvasTriangle");
				break;
			case "LoadingManager":
				go.AddComponent<LoadingManager>();
				break;
			case "Crosshair":
				go.tag = "Crosshair";
				Crosshair crosshair = go.AddComponent<Crosshair>();
				crosshair.blueCrosshair = Host.Texture("BlueCrosshair", 64, 64);
				crosshair.redCrosshair = Host.Texture("RedCrosshair", 64, 64);
				crosshair.yellowCrosshair = Host.Texture("YellowCrosshair", 64, 64);
				break;
			case "PauseManager":
				Pause pause = go.AddComponent<Pause>();
				pause.PauseObject = Make("PauseMenu", go.transform);
				pause.pauseMain = Make("Main", pause.PauseObject.transform);
				Make("Pause_Canvas_EventSystem", pause.PauseObject.transform).AddComponent<EventSystem>();
				// The pause menu's hierarchy is built first and then deactivated, so it starts
				// hidden.
				pause.PauseObject.SetActive(false);
				var mixer = Host.Mixer("Mixer");
				// Both snapshots come from the same mixer.
				pause.pausedSnapshot = Host.Snapshot(mixer, "Paused");
				pause.unpausedSnapshot = Host.Snapshot(mixer, "Unpaused");
				break;
			case "LevelManager":
				go.AddComponent<LevelManager>();
				go.AddComponent<ReloadManager>();
				go.AddComponent<RespawnManager>();
				go.AddComponent<ObjectStateManager>();
				go.AddComponent<LevelChanger>();
				go.AddComponent<Reset>();
				GameAudioManager audio = go.AddComponent<GameAudioManager>();
				// Of the audio clips, only jump and checkpoint are set here.
				audio.jump = Host.Clip("Jump", 0.3f);
				audio.checkpoint = Host.Clip("Checkpoint", 1f);
				break;
			case "Fader":
				Fade fade = go.AddComponent<Fade>();
				fade.RawImageObject = Make("FadeImage", go.transform);
				fade.RawImageObject.AddComponent<RawImage>();
				fade.BlackFadeTexture = Host.Texture("Black", 4, 4);
				fade.WhiteFadeTexture = Host.Texture("White", 4, 4);
				break;
			case "InControl":
				go.AddComponent<Preferences>();
				go.AddComponent<PlayerControlsUpdateManager>();
				break;
			case "GameManager":
				go.AddComponent<GameManager>();
				break;
			case "ScoreSystem":
				go.AddComponent<EndLevelScoring>();
				break;
			case "SplitTimeCanvas":
				SplitTimeCanvasScript split = go.AddComponent<SplitTimeCanvasScript>();
				split.BothTimesObject = Make("Times", go.transform);
				split.TimeText = Make("Time", split.BothTimesObject.transform);
				split.TimeText.AddComponent<Text>();
				split.ImprovementText = Make("Improvement", split.BothTimesObject.transform);
				split.ImprovementText.AddComponent<Text>();
				break;
		}
	}

	static GameObject Icon(GameObject parent, string name, string tag) {
		GameObject icon = Make(name, parent.transform);
		icon.tag = tag;
		icon.AddComponent<Image>();
		return icon;
	}

	static void BuildPlayer(GameObject go) {
		go.tag = "Player";
		// The Player layer is looked up by name.
		go.layer = LayerMask.NameToLayer("Player");
		go.AddComponent<PlayerSingleton>();
		go.AddComponent<Rigidbody>();
		go.AddComponent<CapsuleCollider>();
		go.AddComponent<PlayerGravity>();
		go.AddComponent<StickyWallBehaviour>();
		PlayerMovement movement = go.AddComponent<PlayerMovement>();
		movement.maxSpeed = 12f;
		movement.normalAcceleration = 5000f;
		movement.normalDeceleration = 4f;
		// The speedy state has twice the normal top speed (24 against 12) and a higher
		// acceleration.
		movement.speedyMaxSpeed = 24f;
		movement.speedyAcceleration = 8000f;
		movement.jumpVelocity = 600f;
		movement.bounceMultiplier = 20f;
		movement.coyoteTime = 0.15f;
		movement.jumpDelay = 0.2f;
		movement.stickyDrag = 2f;
		go.AddComponent<AlterSpeed>();
		PlayerShooting shooting = go.AddComponent<PlayerShooting>();
		GunGlow glow = go.AddComponent<GunGlow>();
		PlayerInput input = go.AddComponent<PlayerInput>();
		go.AddComponent<PlayerControls>();

		movement.robot = Make("Robot", go.transform);
		movement.robot.AddComponent<Animator>();
		movement.speedParticleSystem = Make("SpeedParticles", go.transform);
		movement.speedParticleSystem.AddComponent<ParticleSystem>();
		movement.bounceParticleSystem = Make("BounceParticles", go.transform).AddComponent<ParticleSystem>();
		movement.stickyParticleSystem = Make("StickyParticles", go.transform).AddComponent<ParticleSystem>();

		// The camera is placed 0.8 above the player's position, which is the same height that
		// bob.midpoint uses.
		GameObject cameraObject = Make("Main Camera", go.transform, go.transform.position + new Vector3(0f, 0.8f, 0f));
		cameraObject.tag = "MainCamera";
		movement.cameraObject = cameraObject;
		shooting.cameraObject = cameraObject.AddComponent<Camera>();
		MouseLook look = cameraObject.AddComponent<MouseLook>();
		CameraHeadBob bob = cameraObject.AddComponent<CameraHeadBob>();
		bob.midpoint = 0.8f;
		cameraObject.AddComponent<CameraFilterPack_AAA_SuperHexagon>();
		cameraObject.AddComponent<CameraFilterPack_FX_EarthQuake>();
		cameraObject.AddComponent<CameraFilterPack_Distortion_FishEye>();
		cameraObject.AddComponent<CameraFilterPack_TV_VHS_Rewind>();
		cameraObject.AddComponent<FilterController>();
		// GunCamera is a child of the main camera, so it follows it.
		GameObject gunCamera = Make("GunCamera", cameraObject.transform);
		gunCamera.AddComponent<Camera>();
		gunCamera.AddComponent<CameraFilterPack_FX_EarthQuake>();
		gunCamera.AddComponent<CameraFilterPack_Blur_Radial_Fast>();
		gunCamera.AddComponent<CameraFilterPack_Distortion_FishEye>();
		gunCamera.AddComponent<CameraFilterPack_TV_VHS_Rewind>();
		gunCamera.AddComponent<Blur>();
		gunCamera.AddComponent<Bloom>();

		GameObject holder = Make("GunHolder", cameraObject.transform);
		GunSway sway = holder.AddComponent<GunSway>();
		GameObject gun = Make("Gun", holder.transform);
		sway.gunObject = gun;
		// Both sway curves are straight lines from (0,0) to (1,1), written into the named fields
		// by reflection.
		Inspect(sway, "swayUpCurve", Host.Curve(new Vector2(0f, 0f), new Vector2(1f, 1f)));
		Inspect(sway, "swayDownCurve", Host.Curve(new Vector2(0f, 0f), new Vector2(1f, 1f)));
		shooting.gun = gun;
		gun.AddComponent<Animator>();
		shooting.gunCube = Part("Cube", gun);
		shooting.gunTriangle = Part("Triangle", gun);
		shooting.gunSphere = Part("Sphere", gun);
		glow.teeth = Part("Teeth", gun);
		shooting.redSuction = Make("RedSuction", gun.transform);
		shooting.blueSuction = Make("BlueSuction", gun.transform);
		shooting.yellowSuction = Make("YellowSuction", gun.transform);
		shooting.redElectric = Make("RedElectric", gun.transform);
		shooting.blueElectric = Make("BlueElectric", gun.transform);
		shooting.yellowElectric = Make("YellowElectric", gun.transform);
		shooting.redGlow = Make("RedGlow", gun.transform);
		shooting.blueGlow = Make("BlueGlow", gun.transform);
		shooting.yellowGlow = Make("YellowGlow", gun.transform);
		shooting.muzzle = Make("Muzzle", gun.transform);
		shooting.muzzle.AddComponent<ParticleSystem>();
		shooting.muzzle.AddComponent<ParticleSystemRenderer>().sharedMaterial = Host.Material("Muzzle");
		// Each muzzle particle is an empty object made into a prefab.
		shooting.blueMuzzleParticle = Host.Prefab(Make("BlueMuzzleParticle"));
		shooting.redMuzzleParticle = Host.Prefab(Make("RedMuzzleParticle"));
		shooting.yellowMuzzleParticle = Host.Prefab(Make("YellowMuzzleParticle"));
		ProjectileManager projectiles = Make("ProjectileManager", gun.transform).AddComponent<ProjectileManager>();
		projectiles.projectile = Prefab("Projectile", BuildProjectile);
		// The projectile manager gets three projectiles, each with speed 100.
		projectiles.projectileAmount = 3;
		projectiles.projectileSpeed = 100f;

		// These PlayerInput references are filled by field name through Inspect, so renaming a
		// field breaks them at run time.
		Inspect(input, "playerMovement", movement);
		Inspect(input, "playerShooting", shooting);
		Inspect(input, "mouseLook", look);
		Inspect(input, "gunSway", sway);
		Inspect(input, "cameraHeadBob", bob);
	}

	static GameObject Part(string name, GameObject gun) {
		GameObject part = Make(name, gun.transform);
		// Each gun part gets a MeshRenderer using the material of the same name as the part.
		part.AddComponent<MeshRenderer>().sharedMaterial = Host.Material(name);
		return part;
	}

	static void BuildProjectile(GameObject go) {
		// Gravity is off on the projectile's Rigidbody.
		go.AddComponent<Rigidbody>().useGravity = false;
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>().sharedMaterial = Host.Material("Projectile");
		GameObject particles = Make("Particle System", go.transform);
		particles.AddComponent<ParticleSystem>();
		particles.AddComponent<ParticleSystemRenderer>().sharedMaterial = Host.Material("ProjectileParticles");
		PlayerProjectile projectile = go.AddComponent<PlayerProjectile>();
		// Each projectile gets an aliveTime of 2.
		projectile.aliveTime = 2f;
		projectile.speedyMat = Host.Material("Speedy");
		projectile.bouncyMat = Host.Material("Bouncy");
		projectile.stickyMat = Host.Material("Sticky");
	}

	static Button UIButton(string name, Transform parent) {
		GameObject go = Make(name, parent);
		// The Image is added before the Button on the same object.
		go.AddComponent<Image>();
		return go.AddComponent<Button>();
	}

	/// <summary>A prefab: built while inactive so nothing wakes, then made an asset.</summary>
	static GameObject Prefab(string name, Action<GameObject> build) {
		var go = new GameObject(name);
		// The object is deactivated before build runs and only reactivated after Host.Prefab has
		// taken it.
		go.SetActive(false);
		build(go);
		Host.Prefab(go);
		go.SetActive(true);
		return go;
	}

	/// <summary>A new object under parent, at position or else where its parent stands.</summary>
	public static GameObject Make(string name, Transform parent = null, Vector3? position = null) {
		var go = new GameObject(name);
		// The parent is set before the position, and the position is a world position.
		if (parent != null) go.transform.SetParent(parent);
		// Without a position, the object takes its parent's position, or the origin when it has no
		// parent.
		go.transform.position = position ?? (parent != null ? parent.position : Vector3.zero);
		return go;
	}

	/// <summary>The menu's objects, for a host that registers a menu holding more.</summary>
	public static void BuildMenuScene() {
		// This builds the same objects as the registered Menu builder.
		BuildMenu();
	}
}
