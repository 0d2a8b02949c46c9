/*
 * Checks the settings pages and the level prompts by building scenes with SettingsScene, driving
 * them through the Host harness, and asserting on mixer parameters, texts, PlayerPrefs, Screen,
 * QualitySettings and the player's components. Most tests open one page in a "Menu" scene through
 * its "Open..." button. They then change controls and press either the page's apply button or Back
 * followed by PopupDiscard. Tests that follow a setting into play register a "Level" builder
 * before OpenPage lists "Level" second, then start it with Host.Start(1) and feed keys, axes or
 * controller input frame by frame. Asserts such as HasKey being false after a discard hold only if
 * a test starts without the keys it does not set itself.
 */
using System.Linq;
using System.Reflection;
using InControl;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

/// <summary>Jobs 11 to 15: the settings pages (audio, video, keyboard, controller) and the input prompts.</summary>
public class SettingsTests : GameTest {
	/// <summary>
	/// Assert.True fails the test when AudioMixer.GetFloat returns false, as it does for a name
	/// that is not an exposed parameter, so a missing parameter is never read as a value.
	/// </summary>
	static float Mixer(AudioMixer mixer, string name) {
		Assert.True(mixer.GetFloat(name, out float value));
		return value;
	}

	// Job 11
	[Fact]
	public void Job11_AudioSlidersSetTheMixerAndApplySavesThem() {
		AudioMixer mixer = Host.Mixer("Mixer");
		AudioSettings audio = null;
		AudioSource[] music = null;
		Host.SetScenes("Menu");
		// The builder assigns the captured locals, so each time Host builds "Menu" they point at
		// that build's page and music sources; the restart further down relies on this.
		Host.Scene("Menu", () => {
			audio = SettingsScene.AudioPage(SettingsScene.Menu(), mixer);
			music = SettingsScene.Music(2);
		});
		Host.Start();
		Host.Frames(1);
		// With nothing saved yet, both "Music"-tagged sources are expected at 0.5 after the first
		// frame.
		Assert.All(music, m => Assert.Equal(0.5f, m.volume));

		SettingsScene.Click("OpenAudioPage");
		Host.Frames(1);
		// The sliders run from -40 to 0, so -20 is halfway and should read "50 %", and -10 is
		// three quarters up and should read "75 %"; the mixer takes the slider value unchanged.
		audio.musicSlider.value = -20f;
		audio.masterSlider.value = -10f;
		Assert.Equal(-20f, Mixer(mixer, "musicVol"));
		Assert.Equal(-10f, Mixer(mixer, "masterVol"));
		Assert.Equal("50 %", audio.musicPercent.text);
		Assert.Equal("75 %", audio.masterPercent.text);
		// Moving a slider plays the page's AudioSource through the PlaySound listeners that
		// AudioPage wired.
		Assert.True(audio.GetComponent<AudioSource>().isPlaying);
		Host.Click(audio.applyButton);
		Assert.Equal(-20f, PlayerPrefs.GetFloat("MusicVolume"));
		Assert.Equal(-10f, PlayerPrefs.GetFloat("MasterVolume"));

		// Restarting rebuilds the menu, so the saved levels must be read back on load: the music
		// sources change to about 0.1 (three decimals), and the reopened page shows the saved -20
		// and "75 %".
		Host.Start();
		Host.Frames(1);
		Assert.All(music, m => Assert.Equal(0.1f, m.volume, 3));
		SettingsScene.Click("OpenAudioPage");
		Host.Frames(1);
		Assert.Equal(-20f, audio.musicSlider.value);
		Assert.Equal("75 %", audio.masterPercent.text);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ApplyPressedOnceSavesOnceHoweverOftenThePageOpened() {
		AudioSettings audio = SettingsScene.OpenPage(m => SettingsScene.AudioPage(m, Host.Mixer("Mixer")));
		// Each Back and reopen runs the opener's AddSettingsDiscardListener again, so the page has
		// been opened three times before apply is pressed.
		for (int i = 0; i < 2; i++) {
			SettingsScene.Click("Back");
			SettingsScene.Click("OpenAudioPage");
		}
		Host.Seconds(0.2f);
		MenuAudioManager sounds = Object.FindObjectOfType<MenuAudioManager>();
		// The click clip is set only now, so only sounds started by the apply press below can use
		// it.
		sounds.menuClick = Host.Clip("Click", 1f);
		Host.Click(audio.applyButton);
		// Exactly one of the manager's sources may be playing: one apply press must play the click
		// once, not once per opening.
		Assert.Single(sounds.GetComponents<AudioSource>(), s => s.isPlaying);
	}

	[Fact]
	public void AudioSliderAtItsMinimumSilencesTheMixer() {
		AudioMixer mixer = Host.Mixer("Mixer");
		AudioSettings audio = SettingsScene.OpenPage(m => SettingsScene.AudioPage(m, mixer));
		// At the slider's minimum of -40 the mixer is expected at -80, not -40, while the label
		// reads "0 %".
		audio.sfxSlider.value = audio.sfxSlider.minValue;
		Assert.Equal(-80f, Mixer(mixer, "sfxVol"));
		Assert.Equal("0 %", audio.sfxPercent.text);
	}

	[Fact]
	public void AudioDiscardRestoresTheSavedLevels() {
		// The level is saved before the scene loads so the page opens at -10, the value the
		// discard must restore.
		PlayerPrefs.SetFloat("MusicVolume", -10f);
		AudioMixer mixer = Host.Mixer("Mixer");
		AudioSettings audio = SettingsScene.OpenPage(m => SettingsScene.AudioPage(m, mixer));
		audio.musicSlider.value = -30f;
		// Back with unsaved changes shows the popup instead of leaving, so PopupDiscard is what
		// closes the page.
		SettingsScene.Click("Back");
		SettingsScene.Click("PopupDiscard");
		Assert.Equal(-10f, audio.musicSlider.value);
		Assert.Equal(-10f, Mixer(mixer, "musicVol"));
		Assert.Equal("75 %", audio.musicPercent.text);
		// After discarding, the page reports no changes, is closed, and the saved value is left as
		// it was.
		Assert.False(audio.ChangesMade());
		Assert.False(audio.gameObject.activeSelf);
		Assert.Equal(-10f, PlayerPrefs.GetFloat("MusicVolume"));
	}

	[Fact]
	public void AudioResetGoesToFullVolumeSilentlyAndUnsaved() {
		PlayerPrefs.SetFloat("SfxVolume", -30f);
		AudioMixer mixer = Host.Mixer("Mixer");
		AudioSettings audio = SettingsScene.OpenPage(m => SettingsScene.AudioPage(m, mixer));
		// Waits longer than the 0.5-second slider click, so any click from the page loading its
		// saved -30 has ended before the reset is checked.
		Host.Seconds(1f);
		SettingsScene.Click("AudioReset");
		Assert.Equal(0f, Mixer(mixer, "sfxVol"));
		Assert.Equal("100 %", audio.sfxPercent.text);
		// Reset moves the level without the slider click playing and leaves it unapplied:
		// ChangesMade is true and "SfxVolume" still holds -30.
		Assert.False(audio.GetComponent<AudioSource>().isPlaying);
		Assert.True(audio.ChangesMade());
		Assert.Equal(-30f, PlayerPrefs.GetFloat("SfxVolume"));
	}

	[Fact]
	public void ADelayedMenuSoundStartsAfterItsDelay() {
		MenuAudioManager sounds = SettingsScene.Add<MenuAudioManager>("MenuAudioManager");
		Host.Seconds(2f);
		// PlayDelayedAudio is a non-public instance method of AudioManagerBase, so it is reached
		// by reflection; if it were renamed, GetMethod would return null and Invoke would throw.
		typeof(AudioManagerBase).GetMethod("PlayDelayedAudio", BindingFlags.NonPublic | BindingFlags.Instance)
			.Invoke(sounds, new object[] { Host.Clip("Click", 0.5f), 1f, 1f });
		// After 0.8 seconds one source plays the 0.5-second clip; a further second later none is
		// playing.
		Host.Seconds(0.8f);
		Assert.Single(sounds.GetComponents<AudioSource>(), s => s.isPlaying);
		Host.Seconds(1f);
		Assert.DoesNotContain(sounds.GetComponents<AudioSource>(), s => s.isPlaying);
	}

	// Job 12
	[Fact]
	public void Job12_VideoSettingsAreAppliedSavedAndReachTheNextScene() {
		// Anti-aliasing is saved as off before the page opens, so the level loaded later can only
		// show it on if the apply below saved the toggle.
		PlayerPrefs.SetInt("antialiasing", 0);
		SettingsScene.Level level = null;
		Host.Scene("Level", () => level = SettingsScene.NewLevel());
		// The "Level" builder is registered first; OpenPage then lists "Menu" and "Level", which
		// makes the level the second scene.
		ResolutionSettingScript video = SettingsScene.OpenPage(SettingsScene.VideoPage, "Level");
		Assert.Equal("1920 x 1080 @ 60", video.currentResTextObject.text);
		Assert.Equal("Ultra", video.currentQualityTextObject.text);

		// One step up from 1920 x 1080 is expected to give a width of 2560, and one step down from
		// "Ultra" a quality level of 4.
		SettingsScene.Click("ResolutionUp");
		SettingsScene.Click("QualityDown");
		video.fullscreenCheckboxObject.isOn = false;
		video.antiAliasingToggle.isOn = true;
		video.blurToggle.isOn = false;
		video.showUIToggle.isOn = false;
		Assert.True(video.ChangesMade());
		Host.Click(video.applyButton);
		Assert.Equal(2560, Screen.width);
		Assert.False(Screen.fullScreen);
		Assert.Equal(4, QualitySettings.GetQualityLevel());
		Assert.True(video.playerPostProfile.antialiasing.enabled);
		Assert.True(video.gunPostProfile.antialiasing.enabled);
		// The saved ints follow the controls set above in key order: the chosen width and quality,
		// then fullscreen off, anti-aliasing on, blur off and the UI hidden.
		Assert.Equal(new[] { 2560, 4, 0, 1, 0, 0 }, new[] { "resWidth", "quality", "fullScreen", "antialiasing", "blur", "showUi" }.Select(k => PlayerPrefs.GetInt(k)));

		// Starts the second scene, the level, whose camera and timer read the saved settings.
		Host.Start(1);
		Host.Frames(1);
		// The camera takes the profile matching the applied toggle, although "antialiasing" was 0
		// when the test began.
		Assert.Same(level.withAntiAliasing, level.camera.profile);
		Assert.False(level.hideableElement.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Job12_EachNewSceneTakesTheAntiAliasingSavedLast_OnFromTheFirstRun() {
		SettingsScene.Level level = SettingsScene.StartLevel();
		// On a first run with no "antialiasing" key the camera gets the anti-aliasing profile, so
		// a missing key counts as on.
		Assert.Same(level.withAntiAliasing, level.camera.profile);
		// The key changes between two loads of the same scene; the second level must read the new
		// value even though a PersistentSettings instance exists after the first load.
		PlayerPrefs.SetInt("antialiasing", 0);
		level = SettingsScene.StartLevel();
		Assert.NotNull(PersistentSettings.instance);
		Assert.Same(level.withoutAntiAliasing, level.camera.profile);
	}

	[Fact]
	public void VideoSettingsSavedAreAppliedWhenThePageStartsAndResetSelectsTheDefaultResolution() {
		PlayerPrefs.SetInt("resWidth", 1280);
		PlayerPrefs.SetInt("resHeight", 720);
		PlayerPrefs.SetInt("fullScreen", 0);
		PlayerPrefs.SetInt("quality", 1);
		PlayerPrefs.SetInt("antialiasing", 0);
		// Saved values are applied as the page starts, before it is opened, so Screen,
		// QualitySettings and the shown texts already match them.
		ResolutionSettingScript video = SettingsScene.OpenPage(SettingsScene.VideoPage);
		Assert.Equal(1280, Screen.width);
		Assert.False(Screen.fullScreen);
		Assert.Equal(1, QualitySettings.GetQualityLevel());
		Assert.Equal("1280 x 720 @ 60", video.currentResTextObject.text);
		Assert.Equal("Low", video.currentQualityTextObject.text);
		Assert.False(video.antiAliasingToggle.isOn);
		Assert.False(video.playerPostProfile.antialiasing.enabled);
		// The shown values equal the saved ones, so nothing counts as changed yet.
		Assert.False(video.ChangesMade());

		// ResetToDefault shows the default 1920 x 1080; the width reaches the Screen once apply is
		// pressed.
		video.ResetToDefault();
		Assert.Equal("1920 x 1080 @ 60", video.currentResTextObject.text);
		Host.Click(video.applyButton);
		Assert.Equal(1920, Screen.width);
	}

	[Fact]
	public void VideoDiscardRestoresTheShownSettingsAndSavesNothing() {
		ResolutionSettingScript video = SettingsScene.OpenPage(SettingsScene.VideoPage);
		SettingsScene.Click("ResolutionUp");
		SettingsScene.Click("QualityDown");
		video.blurToggle.isOn = false;
		SettingsScene.Click("Back");
		SettingsScene.Click("PopupDiscard");
		Assert.Equal("1920 x 1080 @ 60", video.currentResTextObject.text);
		Assert.Equal("Ultra", video.currentQualityTextObject.text);
		Assert.True(video.blurToggle.isOn);
		// The discard writes no key: "blur" was never saved, and the screen width stays at the
		// 1920 default.
		Assert.False(PlayerPrefs.HasKey("blur"));
		Assert.Equal(1920, Screen.width);
	}

	[Fact]
	public void VideoShowUIAppliedWhilePausedHidesTheHudAtOnce() {
		SettingsScene.Level level = null;
		ResolutionSettingScript video = null;
		Host.SetScenes("Level");
		Host.Scene("Level", () => {
			level = SettingsScene.NewLevel();
			video = SettingsScene.VideoPage(level.menu);
		});
		Host.Start();
		Host.Frames(1);
		Assert.True(level.hideableElement.activeSelf);
		// The game is paused before the page opens; applying from there must hide the timer at
		// once, without loading a scene.
		level.pause.TogglePause();
		SettingsScene.Click("OpenVideoPage");
		Host.Frames(1);
		video.showUIToggle.isOn = false;
		Host.Click(video.applyButton);
		Assert.False(level.hideableElement.activeSelf);
		Assert.Empty(Host.Errors);
	}

	// Job 13
	[Fact]
	public void Job13_KeysReboundAndMouseOptionsAppliedDriveThePlayer() {
		SettingsScene.Level level = null;
		Host.Scene("Level", () => level = SettingsScene.NewLevel());
		KeybindingUI keys = SettingsScene.OpenPage(SettingsScene.KeyboardPage, "Level");
		// The default forward binding is W; clicking the button starts listening and shows "..."
		// until a key is tapped.
		Assert.Equal("W", SettingsScene.Label("ForwardButton"));
		SettingsScene.Click("ForwardButton");
		Assert.Equal("...", SettingsScene.Label("ForwardButton"));
		Host.Tap(KeyCode.I);
		Assert.Equal("I", SettingsScene.Label("ForwardButton"));
		keys.MouseSensSlider.value = 8f;
		keys.InvertMouseVerticalCheckbox.isOn = true;
		// Apply saves the bindings under "PlayerCapsuleBindings" and the sensitivity as a float.
		Host.Click(keys.applyButton);
		Assert.True(PlayerPrefs.HasKey("PlayerCapsuleBindings"));
		Assert.Equal(8f, PlayerPrefs.GetFloat("MouseSensitivity"));

		Host.Start(1);
		Host.Frames(1);
		Host.Key(KeyCode.I, true);
		Host.Axis("Mouse Y", 1f);
		Host.Frames(1);
		Assert.Equal(1f, level.movement.ForwardBackward);
		// With sensitivity 8 and a Mouse Y axis of 1 for one frame, and vertical inverted, the
		// head's xRotation is expected at 8.
		Assert.Equal(8f, level.look.xRotation);
		Host.Key(KeyCode.I, false);
		Host.Key(KeyCode.W, true);
		Host.Frames(1);
		Assert.Equal(0f, level.movement.ForwardBackward);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ListeningRefusesEscapeAndKeepsTheBinding() {
		SettingsScene.OpenPage(SettingsScene.KeyboardPage);
		SettingsScene.Click("JumpButton");
		// Escape is refused while listening: the jump keeps its default "Space", and a later click
		// can still rebind it.
		Host.Tap(KeyCode.Escape);
		Assert.Equal("Space", SettingsScene.Label("JumpButton"));
		SettingsScene.Click("JumpButton");
		Host.Tap(KeyCode.K);
		Assert.Equal("K", SettingsScene.Label("JumpButton"));
	}

	[Fact]
	public void AMouseButtonBoundToOneShotIsTakenFromTheOther() {
		SettingsScene.OpenPage(SettingsScene.KeyboardPage);
		SettingsScene.Click("ShootBlueButton");
		Host.Tap(KeyCode.Mouse1);
		// Binding the right mouse button to the blue shot shows "Mouse-2" and clears it from the
		// red shot, which then shows "--NONE--".
		Assert.Equal("Mouse-2", SettingsScene.Label("ShootBlueButton"));
		Assert.Equal("--NONE--", SettingsScene.Label("ShootRedButton"));
	}

	[Fact]
	public void KeyboardDiscardDropsTheRebindingAndRestoresTheMouseOptions() {
		KeybindingUI keys = SettingsScene.OpenPage(SettingsScene.KeyboardPage);
		SettingsScene.Click("ForwardButton");
		Host.Tap(KeyCode.I);
		keys.MouseSensSlider.value = 9f;
		SettingsScene.Click("Back");
		SettingsScene.Click("PopupDiscard");
		// The discard restores the sensitivity to 5, its value with nothing saved, and drops the
		// rebinding; the reopened page shows W again and no bindings key was written.
		Assert.Equal(5f, keys.MouseSensSlider.value);
		SettingsScene.Click("OpenKeyboardPage");
		Assert.Equal("W", SettingsScene.Label("ForwardButton"));
		Assert.False(PlayerPrefs.HasKey("PlayerCapsuleBindings"));
	}

	// Job 14
	[Fact]
	public void Job14_ControllerLayoutAndLookAppliedDriveThePlayer() {
		SettingsScene.Level level = null;
		Host.Scene("Level", () => level = SettingsScene.NewLevel());
		ControllerLayoutSelector pad = SettingsScene.OpenPage(SettingsScene.ControllerPage, "Level");
		Assert.Equal("Jump 1", pad.jumpText.text);
		// NextLayout moves from preset 1 to 2 and shows the labels ControllerPage gave layouts[1].
		SettingsScene.Click("NextLayout");
		Assert.Equal("2", pad.PresetValueText.text);
		Assert.Equal("Jump 2", pad.jumpText.text);
		Assert.Equal("Blue 2", pad.blueText.text);
		pad.SensSlider.value = 2f;
		pad.InvertVerticalCheckbox.isOn = true;
		Host.Click(pad.applyButton);
		Assert.Equal(2, PlayerPrefs.GetInt("ControllerLayout"));

		Host.Start(1);
		Host.Frames(1);
		Host.Control(InputControlType.RightStickUp, 1f);
		Host.Frames(1);
		// Sensitivity 2 with the right stick fully up for one frame is expected to give an
		// xRotation of 2.
		Assert.Equal(2f, level.look.xRotation);
		// With layout 2 saved, the jump hint names Action2, the button the theory below expects
		// layout 2 to bind.
		Assert.Equal("<color=green>Action2</color> to Jump", level.hints[1].text);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void PreviousLayoutFromTheFirstWrapsToTheLast() {
		ControllerLayoutSelector pad = null;
		Host.SetScenes("Menu");
		Host.Scene("Menu", () => pad = SettingsScene.ControllerPage(SettingsScene.Menu()));
		Host.Start();
		Host.Frames(1);
		// No frame runs after opening; Prev from preset 1 wraps to 8, the last of the eight
		// layouts, and Next from 8 returns to 1.
		SettingsScene.Click("OpenControllerPage");
		SettingsScene.Click("PrevLayout");
		Assert.Equal("8", pad.PresetValueText.text);
		Assert.Equal("Respawn 8", pad.respawnText.text);
		SettingsScene.Click("NextLayout");
		Assert.Equal("Respawn 1", pad.respawnText.text);
	}

	[Fact]
	public void ControllerDiscardRestoresTheLayoutAndSavesNothing() {
		ControllerLayoutSelector pad = SettingsScene.OpenPage(SettingsScene.ControllerPage);
		SettingsScene.Click("NextLayout");
		SettingsScene.Click("Back");
		// ChangesMade is checked after Back, while the popup is waiting.
		Assert.True(pad.ChangesMade());
		SettingsScene.Click("PopupDiscard");
		Assert.Equal("1", pad.PresetValueText.text);
		Assert.Equal("Jump 1", pad.jumpText.text);
		// The discard returns to preset 1 and writes no "ControllerLayout" key.
		Assert.False(PlayerPrefs.HasKey("ControllerLayout"));
	}

	[Theory]
	[InlineData(2, InputControlType.Action2)]
	[InlineData(8, InputControlType.LeftBumper)]
	[InlineData(9, InputControlType.Action1)]
	public void SavedControllerLayoutBindsItsJumpButton(int layout, InputControlType jump) {
		// Layout 9 is past the eight layouts and is expected to bind Action1, the jump the prompts
		// show in Job 15 when no layout is saved.
		PlayerPrefs.SetInt("ControllerLayout", layout);
		// The actions are built straight from the saved layout, with no scene loaded.
		PlayerCapsuleActions actions = PlayerCapsuleActions.CreateAndLoadBindings();
		Host.Control(jump, 1f);
		Host.Frames(1);
		Assert.True(actions.Jump.State);
	}

	// Job 15
	[Fact]
	public void Job15_PromptsShowTheBindingsOfTheDeviceLastUsed() {
		SettingsScene.Level level = SettingsScene.StartLevel();
		// A tap of W marks the keyboard as last used, so the hints, powerup labels, pause icon and
		// prompt button show their keyboard versions.
		Host.Tap(KeyCode.W);
		Assert.Equal("<color=green>W, S, A, D</color> to Move", level.hints[0].text);
		Assert.Equal("Press <color=green>Mouse-1</color> to Shoot Blue", level.hints[3].text);
		Assert.Equal(new[] { "LMB", "RMB", "LShift" }, new[] { level.bluePowerup.text, level.redPowerup.text, level.yellowPowerup.text });
		Assert.Same(level.keyboardSprite, level.pauseIcon.sprite);
		Assert.True(level.keyboardVisual.activeSelf && level.promptButton.enabled);

		// Holding the left stick over two frames switches the prompts to the controller: default
		// layout labels, the controller pause sprite, and the prompt button disabled.
		Host.Control(InputControlType.LeftStickUp, 1f);
		Host.Frames(2);
		Assert.Equal("<color=green>Left Stick</color> to Move", level.hints[0].text);
		Assert.Equal("<color=green>Action1</color> to Jump", level.hints[1].text);
		Assert.Equal(new[] { "RT", "LT", "LB" }, new[] { level.bluePowerup.text, level.redPowerup.text, level.yellowPowerup.text });
		Assert.Same(level.controllerSprite, level.pauseIcon.sprite);
		Assert.True(level.controllerVisual.activeSelf && !level.promptButton.enabled);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void PromptsFollowTheDeviceAfterThePauseReloadsTheBindings() {
		SettingsScene.Level level = SettingsScene.StartLevel();
		Host.Tap(KeyCode.W);
		// Pausing and unpausing reloads the bindings, and the device switch must still reach the
		// prompts afterwards.
		level.pause.TogglePause();
		level.pause.TogglePause();
		Host.Frames(1);
		Host.Control(InputControlType.LeftStickUp, 1f);
		Host.Frames(2);
		Assert.Equal("<color=green>Left Stick</color> to Move", level.hints[0].text);
		Assert.Same(level.controllerSprite, level.pauseIcon.sprite);
	}
}
