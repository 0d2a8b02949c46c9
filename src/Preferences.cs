/*
 * Keeps player settings in PlayerPrefs behind one Preference enum and runs as a single persistent
 * object. The static getters and setters use the enum member's name as the key. Bools are stored
 * as the ints 1 or 0, and a getter for a missing key logs a warning and returns the caller's
 * default. The instance also holds the blur choice and passes it to whichever FilterController is
 * registered. Each frame it sets controllerInput from the input source PlayerInput last reported.
 */
using UnityEngine;

public class Preferences : MonoBehaviour {

    /// <summary>
    /// Set by the first Awake; duplicates destroy themselves.
    /// </summary>
    public static Preferences Instance { get; private set; }
    public bool controllerInput;

    private FilterController blurController;
    public bool quickFire = true;


    private bool blur = true;

    /// <summary>
    /// Values callers can fall back on; nothing here writes them to PlayerPrefs.
    /// </summary>
    public static readonly bool defaultControllerInvert = false;
    public static readonly bool defaultMouseInvert = false;
    public static readonly float defaultControllerSensitivity = 3.5f;
    public static readonly float defaultMouseSensitivity = 5f;

    void Awake() {
        // A second copy, such as one arriving with a new scene, is destroyed, so the first copy
        // and its state are kept.
        if (Instance != null && Instance != this) {
            Destroy(this.gameObject);
        } else {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
    }

    void OnDestroy() {
        // Only the registered instance clears it, so destroying a duplicate cannot null the live
        // one.
        if (Instance == this) {
            Instance = null;
        }
    }

    /// <summary>
    /// Member names are the PlayerPrefs keys, so renaming a member loses its stored value.
    /// </summary>
    public enum Preference {
        MouseSensitivity,
        ControllerSensitivity,
        LookSmoothing,
        MouseInvertVertical,
        MouseInvertHorizontal,
        ControllerInvertVertical,
        ControllerInvertHorizontal,
        ControllerLayout,
        MasterVolume,
        MusicVolume,
        SfxVolume,
        blur,
        antialiasing,
        fullScreen,
        quality,
        resWidth,
        resHeight,
        resRefreshRate,
        levelSelectUnlocked,
        speedRunUnlocked,
        showUi,
        LastAttemptedSpeedrun,
        LastCompletedSpeedrun,
        creditsUnlocked,
    };

    static bool CheckPreferenceExists(Preference pref) {
        return PlayerPrefs.HasKey(pref.ToString());
    }

    static void PreferenceNotSetWarning(Preference pref) {
        Debug.LogWarning(pref.ToString() + " has not been set and as such we are returning the default value. Check that this is correct behaviour");
    }

    public static bool GetBool (Preference pref, bool defaultValue = false) {
        if (CheckPreferenceExists(pref)) {
            // Any stored int other than 1 reads as false.
            return PlayerPrefs.GetInt(pref.ToString()) == 1;
        } else {
            PreferenceNotSetWarning(pref);
            return defaultValue;
        }
    }

    public static int GetInt(Preference pref, int defaultValue = 0) {
        if (CheckPreferenceExists(pref)) {
            return PlayerPrefs.GetInt(pref.ToString());
        } else {
            PreferenceNotSetWarning(pref);
            return defaultValue;
        }
    }

    public static float GetFloat(Preference pref, float defaultValue = 0f) {
        if (CheckPreferenceExists(pref)) {
            return PlayerPrefs.GetFloat(pref.ToString());
        } else {
            PreferenceNotSetWarning(pref);
            return defaultValue;
        }
    }

    public static string GetString(Preference pref, string defaultValue = null) {
        if (CheckPreferenceExists(pref)) {
            return PlayerPrefs.GetString(pref.ToString());
        } else {
            PreferenceNotSetWarning(pref);
            return defaultValue;
        }
    }

    public static void SetBoolPreference(Preference pref, bool value) {
        PlayerPrefs.SetInt(pref.ToString(), value ? 1 : 0);
    }

    public static void SetIntPrefence(Preference pref, int value) {
        PlayerPrefs.SetInt(pref.ToString(), value);
    }

    public static void SetFloatPreference(Preference pref, float value) {
        PlayerPrefs.SetFloat(pref.ToString(), value);
    }

    public static void SetStringPreference(Preference pref, string value) {
        PlayerPrefs.SetString(pref.ToString(), value);
    }

    public void SetBlur(bool value) {
        // The value is kept even with no controller registered and is applied when one registers.
        blur = value;
        SetPlayerBlur();
    }

    /// <summary>
    /// Applies the current blur setting at once, so a newly registered controller matches it.
    /// </summary>
    public void InitBlurController(FilterController controller) {
        blurController = controller;
        SetPlayerBlur();
    }

    public void SetPlayerBlur() {
        if (blurController != null) {
            blurController.SetAllowBlur(blur);
        }
    }

    /// <summary>
    /// After this, SetBlur only stores the value.
    /// </summary>
    public void ClearBlurController() {
        blurController = null;
    }

    void Update () {
        // If the input type belongs to neither group, controllerInput keeps its last value.
        if (CheckController()) {
            controllerInput = true;
        } else if(CheckMouseKeyboard()) {
            controllerInput = false;
        }
	}

    bool CheckController() {
        return PlayerInput.inputType == InControl.BindingSourceType.DeviceBindingSource ||
            PlayerInput.inputType == InControl.BindingSourceType.UnknownDeviceBindingSource;
    }

    bool CheckMouseKeyboard() {
        return PlayerInput.inputType == InControl.BindingSourceType.MouseBindingSource ||
            PlayerInput.inputType == InControl.BindingSourceType.KeyBindingSource;
    }
}
