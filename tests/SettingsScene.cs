using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

/// <summary>
/// The objects of the settings pages and of a level's input and prompts, built as the scenes hold them.
/// Each page is closed until its "Open..." button opens it through the MenuScreenManager, as the menu does.
/// </summary>
static class SettingsScene {
	/// <summary>What a level holds for the settings: the player, the HUD prompts, the camera and the pause menu.</summary>
	public class Level {
		public MenuScreenManager menu;
		public PlayerInput input;
		public PlayerMovement movement;
		public MouseLook look;
		public Text[] hints;
		public Text bluePowerup, redPowerup, yellowPowerup;
		public Image pauseIcon;
		public Sprite keyboardSprite, controllerSprite;
		public Button promptButton;
		public GameObject keyboardVisual, controllerVisual, hideableElement;
		public PostProcessingBehaviour camera;
		public PostProcessingProfile withAntiAliasing, withoutAntiAliasing;
		public Pause pause;
	}

	public static T Add<T>(string name, Component parent = null) where T : Component {
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform);
		return go.AddComponent<T>();
	}

	/// <summary>A button with its label on a child, its clicks wired to the target's methods.</summary>
	public static Button NewButton(string name, Component parent, Object target = null, params string[] methods) {
		Button button = Add<Button>(name, parent);
		Add<Text>(name + "Label", button);
		foreach (string method in methods) Host.Wire(button.onClick, target, method);
		return button;
	}

	public static void Click(string name) {
		Host.Click(GameObject.Find(name).GetComponent<Button>());
	}

	static Slider NewSlider(string name, Component parent, float min, float max) {
		Slider slider = Add<Slider>(name, parent);
		slider.minValue = min;
		slider.maxValue = max;
		return slider;
	}

	/// <summary>The menu's managers: preferences, menu sounds, the event system and the screen manager with
	/// its back button and its unsaved-changes popup (PopupApply, PopupDiscard).</summary>
	public static MenuScreenManager Menu() {
		Add<Preferences>("PreferencesManager");
		Add<MenuAudioManager>("MenuAudioManager");
		Add<EventSystem>("Pause_Canvas_EventSystem").gameObject.AddComponent<InControl.InControlInputModule>();
		MenuScreenManager manager = Add<MenuScreenManager>("MenuScreenManager");
		manager.currentScreen = new GameObject("MainScreen");
		manager.backButton = NewButton("Back", manager);
		manager.discardChangesPopup = Add<Image>("DiscardChangesPopup", manager).gameObject;
		NewButton("PopupApply", manager.discardChangesPopup.transform, manager, "ApplyChanges");
		NewButton("PopupDiscard", manager.discardChangesPopup.transform, manager, "DiscardChanges");
		manager.discardChangesPopup.SetActive(false);
		return manager;
	}

	/// <summary>Loads "Menu" (the build's first scene, then the others given) holding the menu's managers and the
	/// page built on them, runs a frame, opens the page with its "Open..." button and runs a frame.</summary>
	public static T OpenPage<T>(System.Func<MenuScreenManager, T> build, params string[] otherScenes) where T : SettingsBase {
		T page = null;
		Host.SetScenes(new[] { "Menu" }.Concat(otherScenes).ToArray());
		Host.Scene("Menu", () => page = build(Menu()));
		Host.Start();
		Host.Frames(1);
		Click("Open" + page.name);
		Host.Frames(1);
		return page;
	}

	/// <summary>The page's "Open..." button opens it and makes it the page the back button asks about.</summary>
	static void Opener(MenuScreenManager manager, SettingsBase settings, params string[] alsoOnOpen) {
		Button open = NewButton("Open" + settings.name, manager.currentScreen.transform);
		Host.Wire(open.onClick, manager, "ActivateNewScreen", settings.gameObject);
		Host.Wire(open.onClick, manager, "AddSettingsDiscardListener", settings);
		foreach (string method in alsoOnOpen) Host.Wire(open.onClick, settings, method);
		settings.applyButton = NewButton(settings.name + "Apply", settings);
		settings.gameObject.SetActive(false);
	}

	/// <summary>Three sliders of -40 to 0 (the mixer's levels), each clicking as it moves.</summary>
	public static AudioSettings AudioPage(MenuScreenManager manager, AudioMixer mixer) {
		GameObject page = new GameObject("AudioPage");
		page.transform.SetParent(manager.transform);
		AudioSource click = page.AddComponent<AudioSource>();
		click.playOnAwake = false;
		click.clip = Host.Clip("SliderClick", 0.5f);
		PlaySoundOnSlider sound = page.AddComponent<PlaySoundOnSlider>();
		AudioSettings audio = page.AddComponent<AudioSettings>();
		audio.mixer = mixer;
		audio.musicSlider = NewSlider("Music", audio, -40f, 0f);
		audio.sfxSlider = NewSlider("Sfx", audio, -40f, 0f);
		audio.masterSlider = NewSlider("Master", audio, -40f, 0f);
		foreach (Slider slider in new[] { audio.musicSlider, audio.sfxSlider, audio.masterSlider })
			Host.Wire(slider.onValueChanged, sound, "PlaySound", slider.gameObject);
		audio.musicPercent = Add<TextMeshProUGUI>("MusicPercent", audio);
		audio.sfxPercent = Add<TextMeshProUGUI>("SfxPercent", audio);
		audio.masterPercent = Add<TextMeshProUGUI>("MasterPercent", audio);
		NewButton("AudioReset", audio, audio, "ResetToDefault");
		Opener(manager, audio);
		return audio;
	}

	/// <summary>Menu music: count "Music"-tagged sources that MenuMusicVolume sets.</summary>
	public static AudioSource[] Music(int count) {
		var sources = new AudioSource[count];
		for (int i = 0; i < count; i++) {
			sources[i] = Add<AudioSource>("Music" + i);
			sources[i].gameObject.tag = "Music";
		}
		Add<MenuMusicVolume>("MenuMusicVolume");
		return sources;
	}

	public static ResolutionSettingScript VideoPage(MenuScreenManager manager) {
		ResolutionSettingScript video = Add<ResolutionSettingScript>("VideoPage", manager);
		video.currentResTextObject = Add<Text>("Resolution", video);
		video.currentQualityTextObject = Add<Text>("Quality", video);
		video.fullscreenCheckboxObject = Add<Toggle>("Fullscreen", video);
		video.blurToggle = Add<Toggle>("Blur", video);
		video.antiAliasingToggle = Add<Toggle>("AntiAliasing", video);
		video.showUIToggle = Add<Toggle>("ShowUI", video);
		video.playerPostProfile = new PostProcessingProfile();
		video.gunPostProfile = new PostProcessingProfile();
		NewButton("ResolutionUp", video, video, "IncreaseResButton");
		NewButton("QualityDown", video, video, "ReduceQualityButton");
		Opener(manager, video);
		return video;
	}

	/// <summary>The nine rebind buttons are named after the actions' fields (ForwardButton, JumpButton...).</summary>
	public static KeybindingUI KeyboardPage(MenuScreenManager manager) {
		KeybindingUI keys = Add<KeybindingUI>("KeyboardPage", manager);
		keys.InvertMouseVerticalCheckbox = Add<Toggle>("MouseInvertVertical", keys);
		keys.InvertMouseHorizontalCheckbox = Add<Toggle>("MouseInvertHorizontal", keys);
		keys.LookSmoothToggle = Add<Toggle>("MouseLookSmooth", keys);
		keys.MouseSensSlider = NewSlider("MouseSensitivity", keys, 1f, 10f);
		foreach (Toggle toggle in new[] { keys.InvertMouseVerticalCheckbox, keys.InvertMouseHorizontalCheckbox, keys.LookSmoothToggle })
			Host.Wire(toggle.onValueChanged, keys, "UpdateChangesMade");
		Host.Wire(keys.MouseSensSlider.onValueChanged, keys, "UpdateChangesMade");
		keys.sliderText = Add<TextMeshProUGUI>("MouseSensitivityValue", keys);
		keys.EnterInputPopup = new GameObject("EnterInputPopup");
		keys.UnsavedChangesObject = new GameObject("UnsavedChanges");
		keys.MoveForwardButtonObject = NewButton("ForwardButton", keys, keys, "RebindForward").gameObject;
		keys.MoveBackwardButtonObject = NewButton("BackwardButton", keys, keys, "RebindBackward").gameObject;
		keys.MoveLeftButtonObject = NewButton("LeftButton", keys, keys, "RebindLeft").gameObject;
		keys.MoveRightButtonObject = NewButton("RightButton", keys, keys, "RebindRight").gameObject;
		keys.JumpButtonObject = NewButton("JumpButton", keys, keys, "RebindJump").gameObject;
		keys.RespawnButtonObject = NewButton("RespawnButton", keys, keys, "RebindRespawn").gameObject;
		keys.ShootBlueButtonObject = NewButton("ShootBlueButton", keys, keys, "RebindShootBlue").gameObject;
		keys.ShootRedButtonObject = NewButton("ShootRedButton", keys, keys, "RebindShootRed").gameObject;
		keys.ShootYellowButtonObject = NewButton("ShootYellowButton", keys, keys, "RebindShootYellow").gameObject;
		Opener(manager, keys, "UpdateKeybindingVisuals");
		return keys;
	}

	/// <summary>The label a rebind button shows.</summary>
	public static string Label(string button) {
		return GameObject.Find(button).GetComponentInChildren<Text>().text;
	}

	/// <summary>Eight layouts; layout n labels its jump "Jump n" and its blue shot "Blue n".</summary>
	public static ControllerLayoutSelector ControllerPage(MenuScreenManager manager) {
		ControllerLayoutSelector pad = Add<ControllerLayoutSelector>("ControllerPage", manager);
		pad.layouts = new ControllerLayout[PlayerCapsuleActions.numControllerLayouts];
		for (int i = 0; i < pad.layouts.Length; i++) {
			int n = i + 1;
			pad.layouts[i] = new ControllerLayout { blueShoot = "Blue " + n, redShoot = "Red " + n, yellowShoot = "Yellow " + n, respawn = "Respawn " + n, jump = "Jump " + n };
		}
		pad.blueText = Add<Text>("BlueLabel", pad);
		pad.redText = Add<Text>("RedLabel", pad);
		pad.yellowText = Add<Text>("YellowLabel", pad);
		pad.respawnText = Add<Text>("RespawnLabel", pad);
		pad.jumpText = Add<Text>("JumpLabel", pad);
		pad.PresetValueText = Add<Text>("Preset", pad);
		pad.InvertVerticalCheckbox = Add<Toggle>("PadInvertVertical", pad);
		pad.InvertHorizontalCheckbox = Add<Toggle>("PadInvertHorizontal", pad);
		pad.LookSmoothToggle = Add<Toggle>("PadLookSmooth", pad);
		pad.SensSlider = NewSlider("PadSensitivity", pad, 1f, 10f);
		foreach (Toggle toggle in new[] { pad.InvertVerticalCheckbox, pad.InvertHorizontalCheckbox, pad.LookSmoothToggle })
			Host.Wire(toggle.onValueChanged, pad, "UpdateChangesMade");
		Host.Wire(pad.SensSlider.onValueChanged, pad, "UpdateChangesMade");
		pad.sensSliderValue = Add<TextMeshProUGUI>("PadSensitivityValue", pad);
		NewButton("NextLayout", pad, pad, "NextControllerPreset", "UpdateChangesMade");
		NewButton("PrevLayout", pad, pad, "PrevControllerPreset", "UpdateChangesMade");
		Opener(manager, pad);
		return pad;
	}

	/// <summary>Loads "Level", the build's only scene, holding a level, and runs its first frame.</summary>
	public static Level StartLevel() {
		Level level = null;
		Host.SetScenes("Level");
		Host.Scene("Level", () => level = NewLevel());
		Host.Start();
		Host.Frames(1);
		return level;
	}

	/// <summary>A level: the menu managers of its pause menu, the pause, the game manager, the persistent
	/// settings and the player's camera, the controls manager, the player and the HUD with its prompts.
	/// The parts PlayerInput drives stay on an inactive child, so only the input runs and the tests read
	/// what it writes into them.</summary>
	public static Level NewLevel() {
		var level = new Level { menu = Menu() };
		AudioMixer mixer = Host.Mixer("Mixer");
		level.pause = Add<Pause>("Pause");
		level.pause.pausedSnapshot = Host.Snapshot(mixer, "Paused");
		level.pause.unpausedSnapshot = Host.Snapshot(mixer, "Unpaused");
		level.pause.PauseObject = new GameObject("PauseMenu");
		level.pause.pauseMain = Add<Image>("PauseMain", level.pause.PauseObject.transform).gameObject;
		new GameObject("GameManager").AddComponent<GameManager>();

		level.withAntiAliasing = new PostProcessingProfile();
		level.withoutAntiAliasing = new PostProcessingProfile();
		Add<PersistentSettings>("PersistentSettings");
		level.camera = Add<PostProcessingBehaviour>("PlayerCamera");
		CameraSettings cameraSettings = level.camera.gameObject.AddComponent<CameraSettings>();
		cameraSettings.PPBehaviour = level.camera;
		cameraSettings.PPWithAntiAliasing = level.withAntiAliasing;
		cameraSettings.PPWithoutAntiAliasing = level.withoutAntiAliasing;
		Crosshair crosshair = Add<Crosshair>("Crosshair");
		crosshair.gameObject.tag = "Crosshair";
		crosshair.blueCrosshair = Host.Texture("BlueCrosshair", 64, 64);

		Add<PlayerControlsUpdateManager>("PlayerControlsUpdateManager");
		GameObject player = new GameObject("Player") { tag = "Player" };
		GameObject parts = new GameObject("Parts");
		parts.transform.SetParent(player.transform);
		parts.SetActive(false);
		level.input = player.AddComponent<PlayerInput>();
		level.movement = parts.AddComponent<PlayerMovement>();
		level.look = Add<MouseLook>("Head", parts.transform);
		GameScenes.Inspect(level.input, "playerMovement", level.movement);
		GameScenes.Inspect(level.input, "playerShooting", parts.AddComponent<PlayerShooting>());
		GameScenes.Inspect(level.input, "mouseLook", level.look);
		GameScenes.Inspect(level.input, "gunSway", parts.AddComponent<GunSway>());
		GameScenes.Inspect(level.input, "cameraHeadBob", parts.AddComponent<CameraHeadBob>());

		Component hud = Add<Image>("HUD");
		level.hints = new Text[6];
		string[] hintFields = { "movementHintText", "jumpHintText", "restartHintText", "shootBlueHintText", "shootRedHintText", "shootYellowHintText" };
		HintsUIButtonTextSetter hints = Add<HintsUIButtonTextSetter>("Hints", hud);
		for (int i = 0; i < hintFields.Length; i++) {
			level.hints[i] = Add<Text>(hintFields[i], hints);
			GameScenes.Inspect(hints, hintFields[i], level.hints[i]);
		}
		PowerupUIButtonTextSetter powerups = Add<PowerupUIButtonTextSetter>("Powerups", hud);
		GameScenes.Inspect(powerups, "blueText", level.bluePowerup = Add<Text>("BluePowerup", powerups));
		GameScenes.Inspect(powerups, "redText", level.redPowerup = Add<Text>("RedPowerup", powerups));
		GameScenes.Inspect(powerups, "yellowText", level.yellowPowerup = Add<Text>("YellowPowerup", powerups));
		level.pauseIcon = Add<Image>("PauseIcon", hud);
		UpdatePauseUI pauseUI = level.pauseIcon.gameObject.AddComponent<UpdatePauseUI>();
		pauseUI.keyboard = level.keyboardSprite = Host.Sprite("Keyboard");
		pauseUI.controller = level.controllerSprite = Host.Sprite("Controller");
		level.promptButton = NewButton("PromptButton", hud);
		ChangeUIVisualOnContollerUse visual = level.promptButton.gameObject.AddComponent<ChangeUIVisualOnContollerUse>();
		visual.keyBoardVisual = level.keyboardVisual = new GameObject("KeyboardVisual");
		visual.controllerVisual = level.controllerVisual = new GameObject("ControllerVisual");
		DisableUIElementFromPreference hideable = Add<DisableUIElementFromPreference>("Timer", hud);
		hideable.elementToToggle = level.hideableElement = Add<Text>("TimerText", hideable).gameObject;
		return level;
	}
}
