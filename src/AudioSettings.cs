/*
 * Binds three UI sliders to exposed audio mixer parameters and keeps them in step with stored
 * preferences. Awake connects each slider's change event so it pushes the slider value to the
 * mixer and refreshes its percentage label. Start then loads the saved values into the sliders and
 * saves them back as the committed baseline. The current* fields hold that baseline: comparing the
 * sliders against them tells whether there are unsaved edits, and discarding restores them.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using TMPro;

public class AudioSettings : SettingsBase {
	[Header("Audio Mixer")]
	public AudioMixer mixer;

	[Header("Audio Sliders - 0 min, 1 max")]
	public Slider musicSlider;
	public Slider sfxSlider;
	public Slider masterSlider;

	[Header("Display Audio Percentages as Text")]
	public TextMeshProUGUI musicPercent;
	public TextMeshProUGUI sfxPercent;
	public TextMeshProUGUI masterPercent;

	private float currentMusicLevel;
	private float currentSFXLevel;
	private float currentMasterLevel;

	/// <summary>
	/// Never assigned in this class, so ResetToDefault moves every slider to 0.
	/// </summary>
	private static float defaultValue;
	private static float minVolume = -80f;
	private PlaySoundOnSlider sliderSoundController;

	private void Awake() {
		sliderSoundController = GetComponent<PlaySoundOnSlider>();
		InitAllSliders();
	}

	// Settings should be initialized after preferences has loaded from disk
	private void Start() {
		InitAudioSettings();
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		// RemoveAllListeners drops only listeners added from script, such as the ones from
		// InitAllSliders; listeners set in the inspector stay.
		RemoveSliderListeners();
	}

	private void InitAudioSettings() {
		if (Preferences.Instance != null) {
			InitAudioSlider(musicSlider, Preferences.Preference.MusicVolume);
			InitAudioSlider(sfxSlider, Preferences.Preference.SfxVolume);
			InitAudioSlider(masterSlider, Preferences.Preference.MasterVolume);
		}

		UpdateMusicLevel();
		UpdateSFXLevel();
		UpdateMasterLevel();

		// Records the loaded slider values in the current* fields as the baseline and writes them
		// back, passing playAudio as false.
		SaveSettings(false);
	}

	private void InitAudioSlider(Slider slider, Preferences.Preference pref) {
		// A preference that was never stored reads as 0.
		slider.value = Preferences.GetFloat(pref, 0.0f);
	}

	private void InitAllSliders() {
		musicSlider.onValueChanged.AddListener((float v) => {
			UpdateMusicLevel();
		});

		sfxSlider.onValueChanged.AddListener((float v) => {
			UpdateSFXLevel();
		});

		masterSlider.onValueChanged.AddListener((float v) => {
			UpdateMasterLevel();
		});
	}

	private void RemoveSliderListeners() {
		musicSlider.onValueChanged.RemoveAllListeners();
		sfxSlider.onValueChanged.RemoveAllListeners();
		masterSlider.onValueChanged.RemoveAllListeners();
	}

	public override void ResetToDefault() {
		// Done before any slider is moved, as ResetToCurrent also does.
		sliderSoundController.DisableAllowSound();
		base.ResetToDefault();
		musicSlider.value = defaultValue;
		sfxSlider.value = defaultValue;
		masterSlider.value = defaultValue;
		UpdateAllAudioLevels();
	}

	private void ResetToCurrent() {
		sliderSoundController.DisableAllowSound();
		musicSlider.value = currentMusicLevel;
		sfxSlider.value = currentSFXLevel;
		masterSlider.value = currentMasterLevel;
		UpdateAllAudioLevels();
	}

	private void UpdateAudioLevel(string name, Slider slider) {
		// The slider value goes to the mixer unchanged except at the slider minimum, where -80 is
		// sent instead; for example, 0.5 is sent as 0.5.
		float totalVolume = slider.value;
		// Slider min value is not actually the minVolume of -80.f
		if (totalVolume == slider.minValue) {
			totalVolume = minVolume;
		}
		// The name must match a parameter exposed on the mixer asset.
		mixer.SetFloat(name, totalVolume);
		UpdateChangesMade();
	}

	private void UpdateValueText(Slider slider, TextMeshProUGUI valueText) {
		// normalizedValue maps the slider range onto 0..1, so a slider from -40 to 0 set at -10
		// gives 0.75 and shows "75 %".
		float percentage = slider.normalizedValue * 100;
		valueText.text = Mathf.Round(percentage).ToString() + " %";
	}

	private void UpdateMusicLevel() {
		UpdateAudioLevel("musicVol", musicSlider);
		UpdateValueText(musicSlider, musicPercent);
	}

	private void UpdateSFXLevel() {
		UpdateAudioLevel("sfxVol", sfxSlider);
		UpdateValueText(sfxSlider, sfxPercent);
	}

	private void UpdateMasterLevel() {
		UpdateAudioLevel("masterVol", masterSlider);
		UpdateValueText(masterSlider, masterPercent);
	}

	private void UpdateAllAudioLevels() {
		UpdateMusicLevel();
		UpdateSFXLevel();
		UpdateMasterLevel();
	}

	private void UpdateChangesMade() {
		// True when any slider differs from its committed value, so moving a slider away and back
		// again clears the flag.
		changesMade = (musicSlider.value != currentMusicLevel) ||
			(sfxSlider.value != currentSFXLevel) ||
			(masterSlider.value != currentMasterLevel);
	}

	private void SaveAudioLevel(Preferences.Preference pref, float value) {
		if (Preferences.Instance != null) {
			Preferences.SetFloatPreference(pref, value);
		} else {
			Debug.LogWarning("Preferences manager has not been found. Any audio settings will not be saved");
		}
	}

	private void SaveMusicLevel() {
		// The committed value changes even when Preferences is missing and nothing gets stored.
		currentMusicLevel = musicSlider.value;
		// Save the value to player prefs, etc.
		SaveAudioLevel(Preferences.Preference.MusicVolume, currentMusicLevel);
	}

	private void SaveSFXLevel() {
		currentSFXLevel = sfxSlider.value;
		SaveAudioLevel(Preferences.Preference.SfxVolume, currentSFXLevel);
	}

	private void SaveMasterLevel() {
		currentMasterLevel = masterSlider.value;
		SaveAudioLevel(Preferences.Preference.MasterVolume, currentMasterLevel);
	}

	// Called from inspector
	public override void SaveSettings(bool playAudio = true) {
		base.SaveSettings(playAudio);
		SaveMusicLevel();
		SaveSFXLevel();
		SaveMasterLevel();
	}

	public override void DiscardChanges() {
		base.DiscardChanges();
		// Moves the sliders back to the committed values, and the update pushes those values to
		// the mixer again.
		ResetToCurrent();
	}
}
