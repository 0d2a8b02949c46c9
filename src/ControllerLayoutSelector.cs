/*
 * Drives the controller settings panel: on enable it loads sensitivity, invert, look smoothing and
 * layout preferences into the controls and snapshots them in the current* fields. Edits stay in
 * the controls until SaveSettings writes them to Preferences and retakes the snapshot, while
 * DiscardChanges copies the snapshot back instead. UpdateChangesMade compares the controls with
 * the snapshot to set the inherited changesMade flag. Saving raises LookSmoothOptionLinking's
 * event, which this panel also listens to.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ControllerLayoutSelector : SettingsBase
{
    //Controller Layout selection
    public ControllerLayout[] layouts;
    public Text blueText;
    public Text redText;
    public Text yellowText;
    public Text respawnText;
    public Text jumpText;
    public Text PresetValueText;
    public Toggle InvertVerticalCheckbox;
    public Toggle InvertHorizontalCheckbox;
    public Toggle LookSmoothToggle;

    public Slider SensSlider;
    public TextMeshProUGUI sensSliderValue;

    # region CURRENT signifcant for discarding changes
    float currentSensitivity;
    bool currentInvertVertical;
    bool currentInvertHorizontal;
    bool currentLookSmooth;
    int currentLayout;
    #endregion

    /// <summary>
    /// One-based layout number, kept between 1 and numLayouts by the Next and Prev methods.
    /// </summary>
    int selectedLayout = 1;
    int numLayouts = 1;
    /// <summary>
    /// Starts true so UpdateChangesMade does nothing until OnEnable has filled the controls and
    /// taken the snapshot.
    /// </summary>
    bool ignoreChangesMade = true;

    // Start is called before the first frame update
    void Start()
    {
        SensSlider.onValueChanged.AddListener(delegate { UpdateSensitivityValueText(); });

        //for if the settings are changed whilst in the game
        if (LookSmoothOptionLinking.Instance != null)
        {
            LookSmoothOptionLinking.Instance.OnUpdateLookSmooth += UpdateLookSmooth;
        }
    }

    void UpdateSensitivityValueText()
    {
        // Shows the slider's position within its range, not the raw value: with min 0, max 2 and
        // value 1 the label reads 0.5.
        sensSliderValue.text = SensSlider.normalizedValue.ToString();
    }

    /// <summary>
    /// Runs when OnUpdateLookSmooth fires, including from SaveSettings; it updates the snapshot as
    /// well as the toggle, so the reread value doesn't count as an unsaved change.
    /// </summary>
    void UpdateLookSmooth()
    {
        if (LookSmoothToggle != null)
        {
            LookSmoothToggle.isOn = Preferences.GetBool(Preferences.Preference.LookSmoothing, true);
            currentLookSmooth = LookSmoothToggle.isOn;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Read on each enable so Next and Prev wrap at the current layout count.
        numLayouts = PlayerCapsuleActions.numControllerLayouts;
        selectedLayout = Preferences.GetInt(Preferences.Preference.ControllerLayout, 1);
        UpdatePreset(selectedLayout);

        if (SensSlider != null)
        {
            SensSlider.value = Preferences.GetFloat(Preferences.Preference.ControllerSensitivity, Preferences.defaultControllerSensitivity);
        }
        else { Debug.LogError("ControllerLayoutSelector.cs - SensSlider is null!"); }

        if (InvertVerticalCheckbox != null)
        {
            InvertVerticalCheckbox.isOn = Preferences.GetBool(Preferences.Preference.ControllerInvertVertical, Preferences.defaultControllerInvert);
        }
        else { Debug.LogError("ControllerLayoutSelector.cs - InvertVerticalCheckbox is null!"); }

        if (InvertHorizontalCheckbox != null)
        {
            InvertHorizontalCheckbox.isOn = Preferences.GetBool(Preferences.Preference.ControllerInvertHorizontal, Preferences.defaultControllerInvert);
        }
        else { Debug.LogError("ControllerLayoutSelector.cs - InvertHorizontalCheckbox is null!"); }

        if (LookSmoothToggle != null)
        {
            LookSmoothToggle.isOn = Preferences.GetBool(Preferences.Preference.LookSmoothing, true);
        }

        // Snapshot is taken only after every control holds its stored value, so the panel starts
        // with no pending changes.
        SaveCurrentValues();

        UpdateSensitivityValueText();

        ignoreChangesMade = false;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        SensSlider.onValueChanged.RemoveAllListeners();

        //unsubscribing
        if (LookSmoothOptionLinking.Instance != null)
        {
            LookSmoothOptionLinking.Instance.OnUpdateLookSmooth -= UpdateLookSmooth;
        }
    }

    void SetControllerSensitivity(float newValue)
    {
        Preferences.SetFloatPreference(Preferences.Preference.ControllerSensitivity, newValue);
    }

    /// <summary>
    /// Indexes with the field selectedLayout, not the argument; every caller here passes
    /// selectedLayout, so they agree. A stored layout outside 1 to layouts.Length throws an
    /// IndexOutOfRangeException here.
    /// </summary>
    void UpdatePreset(int newPreset)
    {
        SetLayoutInputs(layouts[selectedLayout - 1]);

        if (PresetValueText != null)
        {
            PresetValueText.text = newPreset.ToString();
        }
    }

    void SetLayoutInputs(ControllerLayout layout)
    {
        blueText.text = layout.blueShoot;
        redText.text = layout.redShoot;
        yellowText.text = layout.yellowShoot;
        respawnText.text = layout.respawn;
        jumpText.text = layout.jump;
    }

    public void ResetControllerSettings()
    {
        // Click sound is off while controls are set from code and back on afterwards. These lines
        // change only the controls and write no preferences, so the reset stays pending until
        // SaveSettings.
        ResetToDefault();
        MenuAudioManager.Instance.EnableClickSound(false);

        SensSlider.value = Preferences.defaultControllerSensitivity;
        InvertHorizontalCheckbox.isOn = Preferences.defaultControllerInvert;
        InvertVerticalCheckbox.isOn = Preferences.defaultControllerInvert;
        LookSmoothToggle.isOn = true;

        selectedLayout = 1;
        UpdatePreset(selectedLayout);

        UpdateChangesMade();
        MenuAudioManager.Instance.EnableClickSound(true);
    }

    public void UpdateChangesMade()
    {
        if (ignoreChangesMade)
        {
            return;
        }

        // True if any control differs from the snapshot; moving the slider away and then back to
        // its saved value makes it false again.
        changesMade = currentSensitivity != SensSlider.value ||
            currentInvertHorizontal != InvertHorizontalCheckbox.isOn ||
            currentInvertVertical != InvertVerticalCheckbox.isOn ||
            currentLayout != selectedLayout ||
            currentLookSmooth != LookSmoothToggle.isOn;
    }

    void SaveCurrentValues()
    {
        currentSensitivity = SensSlider.value;
        currentInvertHorizontal = InvertHorizontalCheckbox.isOn;
        currentInvertVertical = InvertVerticalCheckbox.isOn;
        currentLookSmooth = LookSmoothToggle.isOn;

        currentLayout = selectedLayout;
    }

    public override void SaveSettings(bool playAudio = true)
    {
        base.SaveSettings(playAudio);

        if (InvertVerticalCheckbox != null)
        {
            Preferences.SetBoolPreference(Preferences.Preference.ControllerInvertVertical, InvertVerticalCheckbox.isOn);
        }
        else { Debug.LogError("ControllerLayoutSelector.cs - InvertVerticalCheckbox is null!"); }
        if (InvertHorizontalCheckbox != null)
        {
            Preferences.SetBoolPreference(Preferences.Preference.ControllerInvertHorizontal, InvertHorizontalCheckbox.isOn);
        }
        else { Debug.LogError("ControllerLayoutSelector.cs - InvertHorizontalCheckbox is null!"); }

        if (LookSmoothToggle != null)
        {
            Preferences.SetBoolPreference(Preferences.Preference.LookSmoothing, LookSmoothToggle.isOn);
        }

        if (SensSlider != null)
        {
            SetControllerSensitivity(SensSlider.value);
        }
        else { Debug.LogError("ControllerLayoutSelector.cs - SensSlider is null!"); }

        Preferences.SetIntPrefence(Preferences.Preference.ControllerLayout, selectedLayout);

        // Snapshot is retaken after writing, so changesMade computed afterwards is false until the
        // next edit.
        SaveCurrentValues();

        //to update the game behind the menu
        if (LookSmoothOptionLinking.Instance != null && LookSmoothOptionLinking.Instance.OnUpdateLookSmooth != null)
        {
            // Raised after the preferences are written so handlers, including UpdateLookSmooth
            // here, read the new value.
            LookSmoothOptionLinking.Instance.OnUpdateLookSmooth.Invoke();
        }
    }

    public override void DiscardChanges()
    {
        base.DiscardChanges();

        MenuAudioManager.Instance.EnableClickSound(false);

        SensSlider.value = currentSensitivity;
        InvertHorizontalCheckbox.isOn = currentInvertHorizontal;
        InvertVerticalCheckbox.isOn = currentInvertVertical;
        LookSmoothToggle.isOn = currentLookSmooth;

        // Restores the layout and refreshes its labels; changesMade is not recomputed in these
        // lines.
        selectedLayout = currentLayout;
        UpdatePreset(selectedLayout);

        MenuAudioManager.Instance.EnableClickSound(true);
    }

    public void NextControllerPreset()
    {
        // Wraps past the last layout: with 3 layouts, 3 becomes 4 and then goes back to 1.
        selectedLayout++;
        if (selectedLayout > numLayouts)
        {
            selectedLayout = 1;
        }

        UpdatePreset(selectedLayout);

        MenuAudioManager.Instance.PlayClickClip();
    }

    public void PrevControllerPreset()
    {
        // Wraps below 1 to the last layout: with 3 layouts, 1 becomes 0 and then goes to 3.
        selectedLayout--;
        if (selectedLayout < 1)
        {
            selectedLayout = numLayouts;
        }

        UpdatePreset(selectedLayout);

        MenuAudioManager.Instance.PlayClickClip();
    }
}
