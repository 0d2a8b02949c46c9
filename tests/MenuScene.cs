/*
 * Builds the Menu scene for tests out of plain GameObjects. Register gives Host the scene list and
 * a factory that creates a new MenuScene, stored in Current, whenever "Menu" loads. Start loads
 * that scene and runs one frame. The constructor first creates the managers kept across loads,
 * then the canvas with its controller components, then each screen and popup under it, hooking
 * their events up through Host.Wire; after that it hands the created objects to the manager,
 * changer and start screen. The attract video and menu music come last, and the public fields give
 * tests the objects to click and inspect.
 */
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// The Menu scene as the game joins it, built anew on each load of "Menu": the managers kept through
/// loads (Preferences, LoadingManager, PlayerProgressManager), the menu canvas (MenuScreenManager,
/// MenuChanger, MenuStartScreen, level select) with its screens, popups and name panel, and the attract
/// video. Buttons are wired as the inspector wires them.
/// </summary>
public sealed class MenuScene {
	/// <summary>The objects of the Menu scene loaded last.</summary>
	public static MenuScene Current;

	/// <summary>
	/// Screen roots for the tests' activeSelf checks. The canvas and mainMenu are created active
	/// and every other one here starts inactive, so at load the main menu is the screen shown.
	/// </summary>
	public GameObject canvas, mainMenu, modes, levelSelect, settings, audioPage, backButtonObject;
	/// <summary>
	/// The popups and the name panel are all created inactive and stay hidden until the menu's own
	/// code shows them.
	/// </summary>
	public GameObject levelPopup, discardPopup, exitPopup, namePanel;
	public MenuScreenManager manager;
	public Button continueButton, newGameButton, levelSelectButton, settingsButton, exitButton, nameButton;
	public Button storyButton, bonusButton, previousArrow, nextArrow, playButton;
	public Button audioTab, applyButton, popupApplyButton, popupDiscardButton, exitNoButton, nameOkButton;
	/// <summary>
	/// Each set has five pages of four buttons. Group for page g fills slots g*4 to g*4+3, so the
	/// 20 button slots are covered exactly.
	/// </summary>
	public GameObject[] storyGroups = new GameObject[5], bonusGroups = new GameObject[5];
	public Button[] storyButtons = new Button[20], bonusButtons = new Button[20];
	/// <summary>
	/// Story levels use slots 0 to 19 and bonus levels use 20 to 39, through Group's shotOffset.
	/// The popup test compares popupShot.texture with largeShots[5], the story level at index 5.
	/// </summary>
	public Texture[] largeShots = new Texture[40];
	public AudioSettings audioSettings;
	public Slider musicSlider;
	public RawImage popupShot;
	public TextMeshProUGUI popupTitle;
	public Image popupMedal;
	public Text playerTime, goldTime;
	public InputField nameField;
	public Text nameFieldText, playerName;
	public AttractSequence attract;
	public VideoPlayer video;
	public AudioSource music;
	public RawImage movieImage;
	public RenderTexture movieTexture;

	/// <summary>The build's scenes, "Menu" first and then the others, with the Menu scene's objects.</summary>
	public static void Register(params string[] otherScenes) {
		// "Menu" is put in front of the extra scenes, which keep their order. The factory runs on
		// every Menu load, so Current is replaced each time the menu loads again, and an older
		// MenuScene then refers to the previous load's objects.
		Host.SetScenes(new[] { "Menu" }.Concat(otherScenes).ToArray());
		Host.Scene("Menu", () => Current = new MenuScene());
	}

	/// <summary>Loads the menu as the first scene and runs its first frame.</summary>
	public static MenuScene Start(params string[] otherScenes) {
		Register(otherScenes);
		Host.Start();
		// One frame lets the objects the constructor added run their first update before the
		// caller acts on them.
		Host.Frames(1);
		return Current;
	}

	/// <summary>What the EventSystem's navigation and the button's select trigger do when the player moves to a button.</summary>
	public void Select(Button button) {
		// Both steps are needed: the EventSystem selection alone leaves the manager's record of
		// the current button unchanged. The controller back test expects a button selected this
		// way to be selected again after going back.
		EventSystem.current.SetSelectedGameObject(button.gameObject);
		manager.UpdateCurrentSelectedButton(button.gameObject);
	}

	/// <summary>What typing into the name field does: the field and the text it shows both hold the name.</summary>
	public void TypeName(string name) {
		// Both texts are set because the OK and Enter listeners pass the text child's object to
		// SetPlayerName. The name must therefore be in that child, not only in the field.
		nameField.text = name;
		nameFieldText.text = name;
	}

	/// <summary>
	/// The index runs 0 to 19 over all story pages; for example, 5 is the second button of the
	/// second page.
	/// </summary>
	public LevelSelectButton StoryLevel(int index) {
		return storyButtons[index].GetComponent<LevelSelectButton>();
	}

	/// <summary>
	/// Bonus levels use the same 0 to 19 indexing; for example, 3 is the last button of the first
	/// bonus page.
	/// </summary>
	public LevelSelectButton BonusLevel(int index) {
		return bonusButtons[index].GetComponent<LevelSelectButton>();
	}

	MenuScene() {
		// Kept runs first, so the kept managers already exist when the menu components are added
		// to the canvas.
		Kept();
		canvas = new GameObject("Canvas");
		Transform c = canvas.transform;
		manager = canvas.AddComponent<MenuScreenManager>();
		var changer = canvas.AddComponent<MenuChanger>();
		var levelSelector = canvas.AddComponent<MenuLevelSelector>();
		canvas.AddComponent<PopupUtility>();
		var startScreen = canvas.AddComponent<MenuStartScreen>();
		var pages = canvas.AddComponent<LevelSelectManager>();
		var times = canvas.AddComponent<BestTimeManager>();
		var levelButtons = canvas.AddComponent<LevelSelectButtonManager>();

		// The EventSystem carries InControl's input module, and the tests' controller presses
		// reach the menu through it.
		var eventSystem = Child("EventSystem", c).AddComponent<EventSystem>();
		eventSystem.gameObject.AddComponent<InControl.InControlInputModule>();

		// Main menu
		mainMenu = Child("MainMenu", c);
		continueButton = MakeButton("Continue", mainMenu.transform);
		// This text object is handed to the changer as continueText further down.
		var continueText = Child("Text", continueButton.transform).AddComponent<TextMeshProUGUI>();
		newGameButton = MakeButton("NewGame", mainMenu.transform);
		levelSelectButton = MakeButton("LevelSelect", mainMenu.transform);
		settingsButton = MakeButton("Settings", mainMenu.transform);
		exitButton = MakeButton("Exit", mainMenu.transform);
		nameButton = MakeButton("ChangeName", mainMenu.transform);
		playerName = Child("PlayerName", mainMenu.transform).AddComponent<Text>();
		playerName.gameObject.AddComponent<PlayerInfo>().AllowStart = true;
		// Back on the main menu opens the exit popup, the same call the Exit button makes.
		Host.Wire(Back(mainMenu).backEvent, manager, "ShowExitGamePopup");
		Host.Wire(exitButton.onClick, manager, "ShowExitGamePopup");
		Host.Wire(nameButton.onClick, changer, "ActivateNameChangeMenu");

		// Level select: the story/bonus choice, then the pages of level buttons
		modes = Child("LevelSelectModes", c, false);
		storyButton = MakeButton("Story", modes.transform);
		bonusButton = MakeButton("Bonus", modes.transform);
		// Only the bonus button's ResetSectorNumber has bonusLevels set; the story one keeps the
		// component's default.
		bonusButton.gameObject.AddComponent<ResetSectorNumber>().bonusLevels = true;
		storyButton.gameObject.AddComponent<ResetSectorNumber>();
		levelSelect = Child("LevelSelect", c, false);
		// Each screen change passes the screen to show as its argument. The story and bonus
		// buttons each get two listeners: one changes the screen and one picks which set of pages
		// LevelSelectManager shows.
		Host.Wire(levelSelectButton.onClick, manager, "ActivateNewScreen", modes);
		Host.Wire(storyButton.onClick, manager, "ActivateNewScreen", levelSelect);
		Host.Wire(storyButton.onClick, pages, "ActivateStoryLevels");
		Host.Wire(bonusButton.onClick, manager, "ActivateNewScreen", levelSelect);
		Host.Wire(bonusButton.onClick, pages, "ActivateBonusLevels");
		// Both level select screens go back through GoBack with false, unlike the main menu, whose
		// back opens the exit popup.
		Host.Wire(Back(modes).backEvent, manager, "GoBack", false);
		Host.Wire(Back(levelSelect).backEvent, manager, "GoBack", false);

		pages.storyGroupParent = Child("Story", levelSelect.transform);
		pages.bonusGroupParent = Child("Bonus", levelSelect.transform);
		// The centre point stays at the world origin, and the left and right points are placed
		// 1000 units to either side of it.
		pages.centrePoint = Child("Centre", levelSelect.transform).transform;
		pages.leftPoint = Child("Left", levelSelect.transform).transform;
		pages.leftPoint.position = new Vector3(-1000f, 0f, 0f);
		pages.rightPoint = Child("Right", levelSelect.transform).transform;
		pages.rightPoint.position = new Vector3(1000f, 0f, 0f);
		previousArrow = MakeButton("Previous", levelSelect.transform);
		nextArrow = MakeButton("Next", levelSelect.transform);
		// The arrows are given previous first, then next.
		pages.arrows = new[] { previousArrow, nextArrow };
		levelButtons.levels = new Level[20];
		levelButtons.bonusLevels = new Level[20];
		// Example: g = 1 makes "Sector 2" with story buttons 4 to 7 and large shots 4 to 7, and
		// "Bonus Sector 2" with bonus buttons 4 to 7 and large shots 24 to 27.
		for (int g = 0; g < 5; g++) {
			storyGroups[g] = Group("Sector " + (g + 1), pages.storyGroupParent.transform, storyButtons, levelButtons.levels, g, 0);
			bonusGroups[g] = Group("Bonus Sector " + (g + 1), pages.bonusGroupParent.transform, bonusButtons, levelButtons.bonusLevels, g, 20);
		}
		pages.storyLevelGroup = storyGroups;
		pages.bonusLevelGroup = bonusGroups;
		// Each page set gets its own controller left/right handler, wired to that set's next and
		// previous calls.
		Sideways(pages.storyGroupParent, pages, "SelectNextStoryLevelGroup", "SelectPreviousStoryLevelGroup");
		Sideways(pages.bonusGroupParent, pages, "SelectNextBonusLevelGroup", "SelectPreviousBonusLevelGroup");

		// The popup of the chosen level, with its best times
		levelPopup = Child("LevelPopup", c, false);
		popupShot = Child("Screenshot", levelPopup.transform).AddComponent<RawImage>();
		popupTitle = Child("Title", levelPopup.transform).AddComponent<TextMeshProUGUI>();
		popupMedal = Child("Medal", levelPopup.transform).AddComponent<Image>();
		// The chained assignment hands one Text to both BestTimeManager and the test's playerTime
		// field; goldTime below works the same way.
		times.playerText = playerTime = Child("PlayerTime", levelPopup.transform).AddComponent<Text>();
		times.bronzeText = Child("BronzeTime", levelPopup.transform).AddComponent<Text>();
		times.silverText = Child("SilverTime", levelPopup.transform).AddComponent<Text>();
		times.goldText = goldTime = Child("GoldTime", levelPopup.transform).AddComponent<Text>();
		times.devText = Child("DevTime", levelPopup.transform).AddComponent<Text>();
		playButton = MakeButton("Play", levelPopup.transform);
		// The play button's LevelSelectPlayButton points at the canvas's MenuLevelSelector, and
		// levelButtons receives this same component below.
		playButton.gameObject.AddComponent<LevelSelectPlayButton>().levelSelector = levelSelector;
		levelButtons.largeImageHolder = popupShot;
		levelButtons.popupTitle = popupTitle;
		levelButtons.playerMedalImage = popupMedal;
		levelButtons.playButton = playButton.GetComponent<LevelSelectPlayButton>();
		// The locked picture has the size of a small screenshot, 256 by 144.
		levelButtons.levelNotUnlockedImage = Host.Texture("Locked", 256, 144);
		// Tests read these sprite names back: a gold time shows GoldOverlay on the level button
		// and Gold in the popup.
		levelButtons.devMedal = Host.Sprite("Dev");
		levelButtons.goldMedal = Host.Sprite("Gold");
		levelButtons.silverMedal = Host.Sprite("Silver");
		levelButtons.bronzeMedal = Host.Sprite("Bronze");
		levelButtons.completeMedal = Host.Sprite("Complete");
		levelButtons.devMedalOverlay = Host.Sprite("DevOverlay");
		levelButtons.goldMedalOverlay = Host.Sprite("GoldOverlay");
		levelButtons.silverMedalOverlay = Host.Sprite("SilverOverlay");
		levelButtons.bronzeMedalOverlay = Host.Sprite("BronzeOverlay");
		levelButtons.completeMedalOverlay = Host.Sprite("CompleteOverlay");

		// Settings, with the audio page that prompts for unsaved changes
		settings = Child("Settings", c, false);
		audioTab = MakeButton("AudioTab", settings.transform);
		// Opening settings selects the audio tab, which the controller back test checks before it
		// presses back.
		settings.AddComponent<SetFirstSelectedOnEnable>().buttonToEnable = audioTab.gameObject;
		Host.Wire(Back(settings).backEvent, manager, "GoBack", false);
		audioPage = Child("AudioPage", c, false);
		audioPage.AddComponent<AudioSource>();
		audioPage.AddComponent<PlaySoundOnSlider>();
		audioSettings = audioPage.AddComponent<AudioSettings>();
		// The discard test reads the musicVol parameter from this mixer to see whether the saved
		// volume was restored.
		audioSettings.mixer = Host.Mixer("Master");
		audioSettings.musicSlider = musicSlider = Child("Music", audioPage.transform).AddComponent<Slider>();
		audioSettings.sfxSlider = Child("Sfx", audioPage.transform).AddComponent<Slider>();
		audioSettings.masterSlider = Child("MasterVolume", audioPage.transform).AddComponent<Slider>();
		audioSettings.musicPercent = Child("MusicPercent", audioPage.transform).AddComponent<TextMeshProUGUI>();
		audioSettings.sfxPercent = Child("SfxPercent", audioPage.transform).AddComponent<TextMeshProUGUI>();
		audioSettings.masterPercent = Child("MasterPercent", audioPage.transform).AddComponent<TextMeshProUGUI>();
		audioSettings.applyButton = applyButton = MakeButton("Apply", audioPage.transform);
		// The controller's X button presses Apply on the audio page. A test shows that a press
		// straight after the page opens does nothing, while one 0.3 s later applies.
		var applyOnX = audioPage.AddComponent<MenuControllerAction>();
		applyOnX.buttonToPress = MenuControllerAction.ControllerButton.x;
		applyOnX.buttonToActivate = applyButton;
		Host.Wire(settingsButton.onClick, manager, "ActivateNewScreen", settings);
		Host.Wire(audioTab.onClick, manager, "ActivateNewScreen", audioPage);
		// Opening the audio page also gives the manager its AudioSettings, so leaving the page
		// with a moved slider asks about discarding, as the navigation tests show.
		Host.Wire(audioTab.onClick, manager, "AddSettingsDiscardListener", audioSettings);
		Host.Wire(Back(audioPage).backEvent, manager, "GoBack", false);

		// Popups and the back button
		discardPopup = Child("DiscardChangesPopup", c, false);
		popupApplyButton = MakeButton("Apply", discardPopup.transform);
		popupDiscardButton = MakeButton("Discard", discardPopup.transform);
		Host.Wire(popupApplyButton.onClick, manager, "ApplyChanges");
		Host.Wire(popupDiscardButton.onClick, manager, "DiscardChanges");
		exitPopup = Child("ExitGamePopup", c, false);
		exitNoButton = MakeButton("No", exitPopup.transform);
		Host.Wire(exitNoButton.onClick, manager, "CloseExitGameWarningPopup");
		var overwriteWarning = Child("OverwriteWarning", c, false);
		// The Back object starts inactive and gets its Button only when the manager's fields are
		// set below.
		backButtonObject = Child("Back", c, false);
		var backgroundFade = Child("BackgroundFade", c, false);

		// The name panel
		namePanel = Child("ChangeName", c, false);
		nameField = Child("NameField", namePanel.transform).AddComponent<InputField>();
		nameFieldText = Child("Text", nameField.transform).AddComponent<Text>();
		nameOkButton = MakeButton("Ok", namePanel.transform);
		var showName = namePanel.AddComponent<ShowPreviousName>();
		// NameTextBoxObject is a non-public instance field, so it is set through reflection. If
		// the field were renamed, GetField would return null and this call would throw
		// NullReferenceException.
		typeof(ShowPreviousName).GetField("NameTextBoxObject", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(showName, nameField.gameObject);
		var enter = namePanel.AddComponent<DetectEnter>();
		// A new event is assigned so the loop below has an event object to attach its listeners
		// to.
		enter.submitEvent = new SubmitEvent();
		// OK, or Enter: store the name typed, show it, back to the main menu
		foreach (UnityEventBase submit in new UnityEventBase[] { nameOkButton.onClick, enter.submitEvent }) {
			Host.Wire(submit, playerName.GetComponent<PlayerInfo>(), "SetPlayerName", nameFieldText.gameObject);
			Host.Wire(submit, playerName.GetComponent<PlayerInfo>(), "DisplayPlayerName", playerName.gameObject);
			Host.Wire(submit, changer, "InitMainMenu");
		}
		var bindingDisplay = Child("NewBindingDisplay", c, false);

		// The manager starts with the main menu as its current screen, the one screen left active
		// above.
		manager.currentScreen = mainMenu;
		manager.backButton = backButtonObject.AddComponent<Button>();
		manager.backgroundFade = backgroundFade;
		manager.continueButton = continueButton;
		manager.newGameButton = newGameButton;
		manager.levelSelectPopup = levelPopup;
		manager.discardChangesPopup = discardPopup;
		manager.closeGameOverwritePopup = overwriteWarning;
		manager.exitGamePopup = exitPopup;

		changer.mainMenu = mainMenu;
		changer.exitGameButton = exitButton.gameObject;
		changer.changeNameMenu = namePanel;
		changer.changeNameTextbox = nameField.gameObject;
		changer.gameOverwriteWarning = overwriteWarning;
		changer.continueButton = continueButton;
		changer.continueText = continueText;
		changer.StartGameButton = newGameButton.gameObject;
		changer.NewNameButton = nameOkButton.gameObject;
		changer.PlayerInfoObject = playerName.gameObject;
		changer.ShowNameObject = namePanel;
		changer.enterNewBindingDisplayMenu = bindingDisplay;

		startScreen.mainMenu = mainMenu;
		startScreen.levelSelectButton = levelSelectButton;
		startScreen.storyButton = storyButton;
		startScreen.bonusButton = bonusButton;
		startScreen.nextSectorButton = nextArrow;
		startScreen.continueButton = continueButton;
		startScreen.newGameButton = newGameButton;
		// New Game is the button selected first when the EventSystem starts.
		eventSystem.firstSelectedGameObject = newGameButton.gameObject;

		// The selector gets the built canvas as its release canvas and an empty object as its demo
		// canvas.
		var canvasSelector = new GameObject("MenuCanvasSelector").AddComponent<MenuCanvasSelector>();
		canvasSelector.ReleaseCanvas = canvas;
		canvasSelector.DemoCanvas = new GameObject("DemoCanvas");
		Attract();
	}

	// The managers that live through loads; a second copy destroys itself as it wakes.
	static void Kept() {
		new GameObject("Preferences").AddComponent<Preferences>();
		new GameObject("LoadingManager").AddComponent<LoadingManager>();
		// PlayerProgressManager gets a show point, a hide point and three inactive popups, each
		// with a Text child.
		var progress = new GameObject("PlayerProgressManager").AddComponent<PlayerProgressManager>();
		progress.popupShowPosition = Child("Show", progress.transform).transform;
		progress.popupHidePosition = Child("Hide", progress.transform).transform;
		progress.popups = Enumerable.Range(0, 3).Select(i => {
			GameObject popup = Child("Popup", progress.transform, false);
			Child("Text", popup.transform).AddComponent<Text>();
			return popup;
		}).ToArray();
		var audio = new GameObject("MenuAudioManager").AddComponent<MenuAudioManager>();
		audio.menuBack = Host.Clip("Back", 0.2f);
		audio.menuHover = Host.Clip("Hover", 0.1f);
		audio.menuSelect = Host.Clip("Select", 0.1f);
		audio.menuClick = Host.Clip("Click", 0.1f);
		new GameObject("PlayerInput").AddComponent<PlayerInput>();
	}

	void Attract() {
		var musicObject = new GameObject("MenuMusic");
		music = musicObject.AddComponent<AudioSource>();
		// This looping music is what the attract tests expect to stop while the video plays and to
		// resume after it.
		music.clip = Host.Clip("MenuMusic", 300f);
		music.loop = true;
		var attractObject = new GameObject("AttractSequence");
		video = attractObject.AddComponent<VideoPlayer>();
		// The 20 given for the attract clip fits the test that waits up to 22 seconds for playback
		// to end.
		video.clip = Host.Video("Attract", 20f);
		// The attract object's own AudioSource is muted.
		attractObject.AddComponent<AudioSource>().mute = true;
		attract = attractObject.AddComponent<AttractSequence>();
		// AttractSequence gets the music's GameObject, not the AudioSource itself.
		attract.MenuAudioObject = musicObject;
		attract.rawImage = Child("Still", attractObject.transform).AddComponent<RawImage>();
		attract.rawImage.texture = Host.Texture("AttractStill", 1920, 1080);
		// Both images start with alpha 0, so they are invisible over the menu until the sequence
		// changes them.
		attract.rawImage.color = new Color(1f, 1f, 1f, 0f);
		attract.movieRawImage = movieImage = Child("Movie", attractObject.transform).AddComponent<RawImage>();
		movieImage.color = new Color(1f, 1f, 1f, 0f);
		// Tests check that the movie image shows this render texture while the video plays and
		// shows something else after it stops.
		attract.movieTexture = movieTexture = Host.RenderTexture("AttractMovie", 1920, 1080);
	}

	// A page of four level buttons: its second child holds them, the first button first, as LevelSelectManager expects.
	GameObject Group(string name, Transform parent, Button[] buttons, Level[] levels, int group, int shotOffset) {
		// Pages are built inactive, and LevelSelectManager decides which one to show.
		GameObject page = Child(name, parent, false);
		Child("Title", page.transform);
		Transform holder = Child("Buttons", page.transform).transform;
		// Example: group 2 makes buttons 8 to 11, named "Level 8" to "Level 11".
		for (int i = group * 4; i < group * 4 + 4; i++) {
			Button button = MakeButton("Level " + i, holder);
			var view = button.gameObject.AddComponent<LevelSelectButton>();
			view.screenshotImage = Child("Screenshot", button.transform).AddComponent<RawImage>();
			view.titleText = Child("Title", button.transform).AddComponent<TextMeshProUGUI>();
			// The medal and lock start inactive; the level data decides which of them appear.
			view.medalImage = Child("Medal", button.transform, false).AddComponent<Image>();
			view.lockImage = Child("Lock", button.transform, false);
			// Textures are named by shot index; for example, bonus button 9 gets "Large 29" and
			// "Small 29".
			largeShots[shotOffset + i] = Host.Texture("Large " + (shotOffset + i), 1280, 720);
			buttons[i] = button;
			// Each Level keeps its button with its small and large screenshots, and the large one
			// is the same texture stored in largeShots.
			levels[i] = new Level { button = button, smallScreenShot = Host.Texture("Small " + (shotOffset + i), 256, 144), largeScreenShot = largeShots[shotOffset + i] };
		}
		return page;
	}

	// Left and right on the controller page the set of level groups shown.
	static void Sideways(GameObject groups, LevelSelectManager pages, string next, string previous) {
		var sideways = groups.AddComponent<ControllerSelectNextUI>();
		// Both events are created here so the wiring below has something to attach to.
		sideways.SelectNext = new UnityEvent();
		sideways.SelectPrevious = new UnityEvent();
		Host.Wire(sideways.SelectNext, pages, next);
		Host.Wire(sideways.SelectPrevious, pages, previous);
	}

	static DetectBack Back(GameObject screen) {
		// Each screen gets its own DetectBack with a new BackEvent, returned so the caller can
		// wire it.
		var back = screen.AddComponent<DetectBack>();
		back.backEvent = new BackEvent();
		return back;
	}

	static Button MakeButton(string name, Transform parent) {
		return Child(name, parent).AddComponent<Button>();
	}

	static GameObject Child(string name, Transform parent, bool active = true) {
		var go = new GameObject(name);
		// The child is parented before it is deactivated. A child made with active false stays in
		// the hierarchy but hidden.
		go.transform.SetParent(parent);
		if (!active) go.SetActive(false);
		return go;
	}
}
