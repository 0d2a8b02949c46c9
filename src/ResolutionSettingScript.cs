using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

/// <summary>
/// Keeps two copies of each setting: the current* fields hold applied values, while the toggles and
/// selected indices hold pending edits. changesMade compares the two.
/// </summary>
public class ResolutionSettingScript : SettingsBase
{
    public Text currentResTextObject;
    public Text currentQualityTextObject;

    public Toggle fullscreenCheckboxObject;
    public Toggle blurToggle;
    public Toggle antiAliasingToggle;
    public Toggle showUIToggle;
    public PostProcessingProfile playerPostProfile;
    public PostProcessingProfile gunPostProfile;

    private int selectedQuality;
    private int selectedResIndex;
    /// <summary>
    /// Used both as the default quality and as the reset value, so it must be a valid index into
    /// QualitySettings.names.
    /// </summary>
    private const int maxQualityLevel = 5;

    private bool currentFullScreen;
    private bool currentAntiAliasing;
    private bool currentBlur;
    private bool currentShowUI;
    private int currentQuality;
    private Resolution currentResolution;

    Resolution defaultResolution;

    private Preferences preferenceManager;

    /// <summary>
    /// Captures the desktop resolution in Awake, before LoadSettings in Start may change the screen
    /// mode; ResetToDefault returns to this value.
    /// </summary>
    private void Awake()
    {
        //Initialises the screen in the same resolution.
        SetDefaultResolution();
    }

    private void Start()
    {
        preferenceManager = Preferences.Instance;
        

        // Loads settings before adding listeners, so setting the toggles from saved values does
        // not trigger UpdateChangesMade.
        LoadSettings();
        InitListeners();
    }

    private void InitListeners()
    {
        fullscreenCheckboxObject.onValueChanged.AddListener(delegate {
            UpdateChangesMade();
        });
        blurToggle.onValueChanged.AddListener(delegate {
            UpdateChangesMade();
        });
        antiAliasingToggle.onValueChanged.AddListener(delegate {
            UpdateChangesMade();
        });
        showUIToggle.onValueChanged.AddListener(delegate {
            UpdateChangesMade();
        });
    }

    private void RemoveAllListeners()
    {
        fullscreenCheckboxObject.onValueChanged.RemoveAllListeners();
        blurToggle.onValueChanged.RemoveAllListeners();
        antiAliasingToggle.onValueChanged.RemoveAllListeners();
        showUIToggle.onValueChanged.RemoveAllListeners();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        RemoveAllListeners();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    private void DisplayFullscreenStatus()
    {
        if (fullscreenCheckboxObject != null)
        {
            fullscreenCheckboxObject.isOn = Screen.fullScreen;
        }
        else
        {
            Debug.LogError("ResolutionSettingScripts.cs - FullscreenCheckboxObject is null!");
        }
    }

    private void SetDefaultResolution()
    {
        defaultResolution = Screen.currentResolution;
    }

    private void DisplayCurrentQuality()
    {
        // Also syncs selectedQuality to the live level, so the pending choice starts equal to the
        // applied one.
        var selectedQualityIndex = QualitySettings.GetQualityLevel();
        selectedQuality = selectedQualityIndex;

        var selectedQualityString = QualitySettings.names[selectedQualityIndex];
        if (currentQualityTextObject != null)
        {
            currentQualityTextObject.text = selectedQualityString;
        }
        else
        {
            Debug.LogError("ResolutionSettingScript.cs - CurrentQualityTextObject is null!");
        }

    }

    /// <summary>
    /// Used by UI to call previous quality option.
    /// </summary>
    public void ReduceQualityButton()
    {
        // Decreasing below 0 wraps to the last quality level; with 6 names that is index 5.
        selectedQuality--;
        if (selectedQuality < 0)
        {
            selectedQuality = QualitySettings.names.Length - 1;
        }
        UpdateSelectedQualityLabel();
        UpdateChangesMade();
    }

    public void IncreaseQualityButton()
    {
        selectedQuality++;
        if (selectedQuality >= QualitySettings.names.Length)
        {
            selectedQuality = 0;
        }
        UpdateSelectedQualityLabel();
        UpdateChangesMade();
    }

    /// <summary>
    /// A simple update from selected quality index to the displayed quality name.
    /// </summary>
    private void UpdateSelectedQualityLabel()
    {
        if (currentQualityTextObject != null)
        {
            currentQualityTextObject.text = QualitySettings.names[selectedQuality];
        }
    }

    private void DisplayCurrentResolution()
    {
        if (currentResTextObject != null)
        {
            // Shows the applied resolution, as Screen.width and Screen.height change only at the
            // end of the frame that sets it.
            currentResTextObject.text = "" + currentResolution.width + " x " + currentResolution.height + " @ " + currentResolution.refreshRate;
        }
        else
        {
            Debug.LogError("ResolutionSettingScript.cs - CurrentResTextObject is null!");
        }
        FindCurrentResIndex();
    }

    /// <summary>
    /// Finds the entry in Screen.resolutions matching currentResolution. It falls back to index 0
    /// when there is no match, and sets selectedResIndex as a side effect.
    /// </summary>
    private int FindCurrentResIndex()
    {
        int currentResIndex = 0;

        bool foundSelectedResIndex = false;

        for (currentResIndex = 0; currentResIndex < Screen.resolutions.Length; currentResIndex++)
        {
            if (Screen.resolutions[currentResIndex].width == currentResolution.width && Screen.resolutions[currentResIndex].height == currentResolution.height)
            {
                if(Screen.resolutions[currentResIndex].refreshRate == currentResolution.refreshRate)
                {
                    foundSelectedResIndex = true;
                    break;
                }
            }
        }
        if (!foundSelectedResIndex)
        {
            currentResIndex = 0;   //not found seemed to be an issue on MacOs, it reverts to the first option
                                  //to avoid giving it an invalid value.
            Debug.Log("The current resolution isn't a valid selection out of " + Screen.resolutions.Length + " options.");
        }

        selectedResIndex = currentResIndex;

        foreach (var r in Screen.resolutions)
        {
            Debug.Log(r.ToString());
        }

        return currentResIndex;
    }

    /// <summary>
    /// Used by UI to call previous resolution option.
    /// </summary>
    public void ReduceResButton()
    {
        // With no listed resolutions, changing the index would cause an out-of-range access in
        // UpdateSelectedResLabel.
        if (Screen.resolutions.Length == 0)
        {
            //This shouldn't happen, but if it does, it lets us know and avoids any errors.
            Debug.Log("No valid resolutions to pick from.");
            return;
        }

        selectedResIndex--;

        //The drop down starts at 0, so anything below that will wrap around to the last res.
        if (selectedResIndex < 0)
        {
            selectedResIndex = Screen.resolutions.Length - 1;
        }

        UpdateSelectedResLabel();
        UpdateChangesMade();
    }

    public void IncreaseResButton()
    {
        if (Screen.resolutions.Length == 0)
        {
            //This shouldn't happen, but if it does, it lets us know and avoids any errors.
            Debug.Log("No valid resolutions to pick from.");
            return;
        }

        selectedResIndex++;

        //Anything above the last res will wrap around to the first res.
        if (selectedResIndex > Screen.resolutions.Length - 1)
        {
            selectedResIndex = 0;
        }

        UpdateSelectedResLabel();
        UpdateChangesMade();
    }

    //This function is used as a update the displayed text on the drop down
    //It doesnt register it as the current resolution.
    private void UpdateSelectedResLabel()
    {
        Debug.Log("Selected is " + selectedResIndex + " of " + Screen.resolutions.Length);
        if (currentResTextObject != null)
        {
            // Expects selectedResIndex to be inside Screen.resolutions; the buttons wrap it to
            // keep it in range.
            var selectedRes = Screen.resolutions[selectedResIndex];
            currentResTextObject.text = "" + selectedRes.width + " x " + selectedRes.height + " @ " + selectedRes.refreshRate;
        }

        Debug.Log("Printing resolutions");
        foreach (var r in Screen.resolutions)
        {
            Debug.Log(r.ToString());
        }
    }

    //Applied straight away to the post effects controller script
    private void SetAntiAliasing(bool value)
    {
        playerPostProfile.antialiasing.enabled = value;
        gunPostProfile.antialiasing.enabled = value;
    }

    /// <summary>
    /// Sets quality level applicable immediately. Should only be used via the Save and Load methods.
    /// </summary>
    /// <param name="value">quality to be applied (0 to 5)</param>
    /// <param name="applyExpensive">whether expensive changes are applied as well</param>
    private void SetQuality(int value, bool applyExpensive)
    {
        // When applyExpensive is false, changes such as anti-aliasing level are not applied
        // straight away.
        QualitySettings.SetQualityLevel(value, applyExpensive);
    }

    /// <summary>
    /// Directly changes the resolution. This method should only be used in Save and Load methods.
    /// </summary>
    /// <param name="res">resolution type from UnityEngine.Resolution</param>
    /// <param name="fullScreen">whether is should be applied as fullscreen</param>
    private void SetResolution(Resolution res, bool fullScreen)
    {
        Screen.SetResolution(res.width, res.height, fullScreen, res.refreshRate);
    }

    /// <summary>
    /// Used only at Start when the script is called.
    /// </summary>
    private void LoadSettings()
    {
        // Full screen must load before resolution, since LoadResolution applies currentFullScreen.
        LoadBlur();
        LoadAntiAliasing();
        LoadShowUI();
        LoadFullScreen();
        LoadQuality();
        LoadResolution();
    }

    private void LoadBlur()
    {
        var showBlur = Preferences.GetBool(Preferences.Preference.blur, true);
        preferenceManager.SetBlur(showBlur); //Done for dangerous areas puzzle (blur only for players)
        blurToggle.isOn = showBlur; //Set slider to current value
        currentBlur = showBlur; //Current value of the game
    }

    private void LoadAntiAliasing()
    {
        var antialiasingValue = Preferences.GetBool(Preferences.Preference.antialiasing, true);
        SetAntiAliasing(antialiasingValue);
        antiAliasingToggle.isOn = antialiasingValue;
        currentAntiAliasing = antialiasingValue;
    }

    private void LoadShowUI()
    {
        var showUi = Preferences.GetBool(Preferences.Preference.showUi, true);
        showUIToggle.isOn = showUi;
        currentShowUI = showUi;
    }

    private void LoadFullScreen()
    {
        var fullScreen = Preferences.GetBool(Preferences.Preference.fullScreen, true);
        fullscreenCheckboxObject.isOn = fullScreen;
        currentFullScreen = fullScreen;
    }

    private void LoadQuality()
    {
        // The default is maxQualityLevel (5), which assumes at least 6 quality levels are defined.
        var quality = Preferences.GetInt(Preferences.Preference.quality, maxQualityLevel);
        SetQuality(quality, false);
        currentQuality = quality;
        DisplayCurrentQuality();
    }

    private void LoadResolution()
    {
        var currentRes = Screen.currentResolution;
        // Each saved part falls back to the live value, so a missing key keeps the current monitor
        // setting.
        currentRes.width = Preferences.GetInt(Preferences.Preference.resWidth, Screen.currentResolution.width);
        currentRes.height = Preferences.GetInt(Preferences.Preference.resHeight, Screen.currentResolution.height);
        currentRes.refreshRate = Preferences.GetInt(Preferences.Preference.resRefreshRate, Screen.currentResolution.refreshRate);
        currentResolution = currentRes;
        SetResolution(currentResolution, currentFullScreen);
        DisplayCurrentResolution();
    }

    private void UpdateAllSettings()
    {
        UpdateShowUI();
        UpdateBlur();
        UpdateAntiAliasing();
        // Full screen must update before resolution, since UpdateResolution applies
        // currentFullScreen with the new size.
        UpdateFullScreen();
        UpdateResolution();
        UpdateQuality();
    }

    private void UpdateShowUI()
    {
        bool showUI = showUIToggle.isOn;
        Preferences.SetBoolPreference(Preferences.Preference.showUi, showUI);
        currentShowUI = showUI;
        if (GameManager.Instance != null)
        {
            GameManager.Instance.UpdateHideableUIElements();
        }
    }

    private void UpdateBlur()
    {
        var blur = blurToggle.isOn;
        preferenceManager.SetBlur(blur); //Done for dangerous areas puzzle (blur only for players)
        Preferences.SetBoolPreference(Preferences.Preference.blur, blur);
        currentBlur = blur;
    }

    private void UpdateAntiAliasing()
    {
        var antialiasing = antiAliasingToggle.isOn;
        Preferences.SetBoolPreference(Preferences.Preference.antialiasing, antialiasing);
        SetAntiAliasing(antialiasing);
        currentAntiAliasing = antialiasing;
    }

    private void UpdateFullScreen()
    {
        var fullscreen = fullscreenCheckboxObject.isOn;
        Preferences.SetBoolPreference(Preferences.Preference.fullScreen, fullscreen);
        currentFullScreen = fullscreen;
    }

    private void UpdateResolution()
    {
        // Applies the entry at selectedResIndex with no range check; the other resolution code
        // keeps the index valid.
        var newResolution = Screen.resolutions[selectedResIndex];
        SetResolution(newResolution, currentFullScreen);
        currentResolution = newResolution;
        //Only save individual resolution values as there was a conversion issue offsetting resolution by +-1.
        Preferences.SetIntPrefence(Preferences.Preference.resWidth, newResolution.width);
        Preferences.SetIntPrefence(Preferences.Preference.resHeight, newResolution.height);
        Preferences.SetIntPrefence(Preferences.Preference.resRefreshRate, newResolution.refreshRate);
    }

    private void UpdateQuality()
    {
        currentQuality = selectedQuality;
        Preferences.SetIntPrefence(Preferences.Preference.quality, currentQuality);
        SetQuality(currentQuality, false);
    }

    public void UpdateChangesMade()
    {
        Resolution currentSelectedRes;

        // An out-of-range index is compared as the current monitor resolution instead of throwing.
        if (selectedResIndex >= 0 && selectedResIndex < Screen.resolutions.Length)
        {
            currentSelectedRes = Screen.resolutions[selectedResIndex];
        }
        else
        {
            currentSelectedRes = Screen.currentResolution;
        }

        changesMade = (currentAntiAliasing != antiAliasingToggle.isOn) ||
            (currentBlur != blurToggle.isOn) ||
            (currentFullScreen != fullscreenCheckboxObject.isOn) ||
            (currentQuality != selectedQuality) ||
            (currentResolution.width != currentSelectedRes.width) ||
            (currentResolution.height != currentSelectedRes.height) ||
            (currentResolution.refreshRate != currentSelectedRes.refreshRate) ||
            (currentShowUI != showUIToggle.isOn);
    }

    public override void DiscardChanges()
    {
        base.DiscardChanges();
        //Resets the values to be the same values as what is currently recorded in the *ResolutionSettingScript.cs

        //Temp disable the audio of the toggles being changed.
        MenuAudioManager.Instance.EnableClickSound(false);

        blurToggle.isOn = currentBlur;
        fullscreenCheckboxObject.isOn = currentFullScreen;
        antiAliasingToggle.isOn = currentAntiAliasing;
        showUIToggle.isOn = currentShowUI;

        ResetQualityToCurrent();
        ResetResolutionToCurrent();

        MenuAudioManager.Instance.EnableClickSound(true);
    }

    public override void ResetToDefault()
    {
        //Sets the settings to the default settings.
        base.ResetToDefault();

        MenuAudioManager.Instance.EnableClickSound(false);

        blurToggle.isOn = true;
        fullscreenCheckboxObject.isOn = true;
        antiAliasingToggle.isOn = true;
        showUIToggle.isOn = true;

        //because resolution isnt a toggle (as it requires changing the screen)
        //we cant rely on the toggle function to change the options display
        //so we manually set it to the original option
        ResetResolutionToDefault();
        ResetQualityToDefault();

        MenuAudioManager.Instance.EnableClickSound(true);
    }

    private void ResetResolutionToDefault()
    {
        // currentResolution is swapped temporarily, so FindCurrentResIndex finds the default's index.
        var appliedResolution = currentResolution;
        currentResolution = defaultResolution;
        selectedResIndex = FindCurrentResIndex();
        UpdateSelectedResLabel();
        // Restores the applied resolution so UpdateChangesMade still sees the default as a pending
        // change.
        currentResolution = appliedResolution;   //Since default is set to default, we need to revert it so the UpdateChanges still recognises that changes have been made
    }

    private void ResetQualityToCurrent()
    {
        selectedQuality = currentQuality;
        UpdateSelectedQualityLabel();
    }

    private void ResetQualityToDefault()
    {
        selectedQuality = maxQualityLevel;
        UpdateSelectedQualityLabel();
    }

    private void ResetResolutionToCurrent()
    {
        FindCurrentResIndex();
        UpdateSelectedResLabel();
    }

    /// <summary>
    /// Adds an extra statement to apply changes.
    /// </summary>
    public override void SaveSettings(bool playAudio = true)
    {
        base.SaveSettings(playAudio); 
        ApplyChanges();
        UpdateCrosshair();
    }

    private void UpdateCrosshair()
    {
        // Repositions the crosshair only while paused, since that is when settings can be saved in
        // game.
        if (Pause.paused)
        {
            // FindGameObjectWithTag returns null when nothing has the Crosshair tag.
            GameObject crosshairObject = GameObject.FindGameObjectWithTag("Crosshair");
            Crosshair crosshair = crosshairObject != null ? crosshairObject.GetComponent<Crosshair>() : null;
            if (crosshair != null)
            {
                crosshair.UpdateCrosshairPosition();
            }
        }
    }

    /// <summary>
    /// This is used to apply the changes permanently in the current user.
    /// </summary>
    public void ApplyChanges()
    {
        UpdateAllSettings();
    }

}
