/*
 * Drives a settings page for mouse options and keyboard rebinding, built on SettingsBase. Whenever
 * the page is enabled, the mouse toggles and sensitivity slider are loaded from Preferences and
 * copied into current* snapshot fields, which later decide whether changes are unsaved and what
 * discarding restores. Keyboard bindings live in a PlayerCapsuleActions set that
 * UpdateKeybindingVisuals builds from saved bindings and wires to the listen callbacks. The
 * Rebind* methods start a listen through RequestNewBinding, OnBindingFound vets the captured
 * input, and OnBindingAdded redraws the button labels. SaveSettings writes bindings and mouse
 * options together, then notifies LookSmoothOptionLinking listeners.
 */
using UnityEngine;
using UnityEngine.UI;
using InControl;
using TMPro;

public class KeybindingUI : SettingsBase
{
    /// <summary>
    /// Assigned only by UpdateKeybindingVisuals and destroyed in OnDisable; rebinding, refreshing,
    /// saving and resetting all dereference it, so UpdateKeybindingVisuals must run after the page
    /// is enabled before those are used.
    /// </summary>
    PlayerCapsuleActions playerCapsuleActions;

    public Toggle InvertMouseVerticalCheckbox;
    public Toggle InvertMouseHorizontalCheckbox;
    public Toggle LookSmoothToggle;
    public Slider MouseSensSlider;

    public TextMeshProUGUI sliderText;

    /// <summary>
    /// Snapshot of the values last loaded or saved; UpdateChangesMade compares the controls against
    /// it and DiscardChanges restores from it.
    /// </summary>
    private bool currentVerticalInvert, currentHorizontalInvert, currentLookSmooth;
    private float currentMouseSensitivity;

    public GameObject EnterInputPopup;

    [Space(5)]
    public GameObject MoveForwardButtonObject;
    public GameObject MoveBackwardButtonObject;
    public GameObject MoveLeftButtonObject;
    public GameObject MoveRightButtonObject;
    public GameObject JumpButtonObject;
    public GameObject RespawnButtonObject;
    public GameObject ShootBlueButtonObject;
    public GameObject ShootRedButtonObject;
    public GameObject ShootYellowButtonObject;

    public GameObject UnsavedChangesObject;

    private Button lastRequestingButton;
    /// <summary>
    /// True from RequestNewBinding until a binding is added or rejected; while set, further rebind
    /// requests are ignored.
    /// </summary>
    private bool bindingInProgress;

    /// <summary>
    /// Returns the dictionary's friendly name for the source when one exists, otherwise the
    /// source's raw Name.
    /// </summary>
    public static string GetBindingName(BindingSource source)
    {
        string result;
        if(BindingDictionaries.KeybindingUIDictionary.TryGetValue(source.Name, out result))
        {
            return result;
        }

        return source.Name;
    }

    void Start()
    {
        // Any slider movement, including the value set in InitialiseVars, rewrites the label.
        MouseSensSlider.onValueChanged.AddListener((float f) => { UpdateSensitivityValueText(); });

        if (LookSmoothOptionLinking.Instance != null)
        {
            LookSmoothOptionLinking.Instance.OnUpdateLookSmooth += UpdateLookSmooth;
        }
    }

    /// <summary>
    /// Re-reads look smoothing from Preferences when the linking object announces a change, and
    /// moves the snapshot with it so the change does not count as unsaved.
    /// </summary>
    void UpdateLookSmooth()
    {
        if(LookSmoothToggle != null)
        {
            LookSmoothToggle.isOn = Preferences.GetBool(Preferences.Preference.LookSmoothing, true);
            currentLookSmooth = LookSmoothToggle.isOn;
        }
    }

    void UpdateSensitivityValueText()
    {
        // normalizedValue is the slider's position within its range from 0 to 1, so a slider
        // running from 0 to 10 and set at 5 shows "0.5" whatever the stored sensitivity.
        sliderText.text = MouseSensSlider.normalizedValue.ToString();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        InitialiseVars();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        MouseSensSlider.onValueChanged.RemoveAllListeners();

        if (LookSmoothOptionLinking.Instance != null)
        {
            LookSmoothOptionLinking.Instance.OnUpdateLookSmooth -= UpdateLookSmooth;
        }
    }

    /// <summary>
    /// The action set built for this visit is destroyed when the page is disabled.
    /// </summary>
    void OnDisable()
    {
        StopHighlightingButton();
        if(playerCapsuleActions != null)
        {
            playerCapsuleActions.Destroy();
        }
    }

    /// <summary>
    /// Loads the four mouse options with Preferences defaults (look smoothing defaults to on), then
    /// snapshots them so a freshly opened page starts with no unsaved changes.
    /// </summary>
    void InitialiseVars()
    {
        InvertMouseVerticalCheckbox.isOn = Preferences.GetBool(Preferences.Preference.MouseInvertVertical, Preferences.defaultMouseInvert);
        InvertMouseHorizontalCheckbox.isOn = Preferences.GetBool(Preferences.Preference.MouseInvertHorizontal, Preferences.defaultMouseInvert);
        LookSmoothToggle.isOn = Preferences.GetBool(Preferences.Preference.LookSmoothing, true);

        MouseSensSlider.value = Preferences.GetFloat(Preferences.Preference.MouseSensitivity, Preferences.defaultMouseSensitivity);
        SaveCurrentValues();

        UpdateSensitivityValueText();
    }

    /// <summary>
    /// Bindings are saved through the action set first, and each preference is written only if its
    /// control exists. The snapshot is then retaken and the unsaved label hidden. After that,
    /// look-smoothing listeners are notified, including this page's UpdateLookSmooth if the linking
    /// instance existed at Start.
    /// </summary>
    public override void SaveSettings(bool playAudio = true)
    {
        base.SaveSettings(playAudio);

        
        playerCapsuleActions.SaveBindings();

        if (MouseSensSlider != null)
        {
            Preferences.SetFloatPreference(Preferences.Preference.MouseSensitivity, MouseSensSlider.value);
        }
        if (InvertMouseVerticalCheckbox != null)
        {
            Preferences.SetBoolPreference(Preferences.Preference.MouseInvertVertical, InvertMouseVerticalCheckbox.isOn);
        }
        if (InvertMouseHorizontalCheckbox != null)
        {
            Preferences.SetBoolPreference(Preferences.Preference.MouseInvertHorizontal, InvertMouseHorizontalCheckbox.isOn);
        }
        if(LookSmoothToggle != null)
        {
            Preferences.SetBoolPreference(Preferences.Preference.LookSmoothing, LookSmoothToggle.isOn);
        }

        SaveCurrentValues();

        SetUnsavedChanges(false);

        if(LookSmoothOptionLinking.Instance != null && LookSmoothOptionLinking.Instance.OnUpdateLookSmooth != null)
        {
            LookSmoothOptionLinking.Instance.OnUpdateLookSmooth();
        }
    }

    public void SetUnsavedChanges (bool activate)
    {
        if(UnsavedChangesObject != null)
        {
            UnsavedChangesObject.SetActive(activate);
        }
        else
        {
            Debug.LogWarning("KeybindingUI.cs - Unsaved Changes label is null!");
        }
    }

    #region Binding Functions

    public void ListenForBinding(PlayerAction action)
    {
        action.ListenForBinding();
    }

    /// <summary>
    /// Returning false tells InControl to drop the captured input. Since no OnBindingAdded follows,
    /// this path itself stops listening, redraws the labels (replacing "...") and clears
    /// bindingInProgress.
    /// </summary>
    bool OnBindingFound(PlayerAction action, BindingSource binding)
    {
        bool validBinding = IsValidBinding(binding);

        if (!validBinding)
        {
            action.StopListeningForBinding();
            RefreshKeybindings();

            bindingInProgress = false;
        }

        return validBinding;
    }

    /// <summary>
    /// Bindings are not part of the snapshot, so a successful rebind forces changesMade to true.
    /// </summary>
    void OnBindingAdded(PlayerAction action, BindingSource binding)
    {
        RefreshKeybindings();

        bindingInProgress = false;

        UpdateChangesMade(true);
    }

    /// <summary>
    /// Rejects only a binding that compares equal to a key binding for Escape; every other key,
    /// mouse or device input is accepted.
    /// </summary>
    bool IsValidBinding(BindingSource binding)
    {
        if (binding == new KeyBindingSource(Key.Escape))
        {
            return false;
        }

        return true;
    }

    #endregion

    /// <summary>
    /// Rewrites every rebind button's label from the current action set, which also replaces the
    /// "..." shown while listening.
    /// </summary>
    void RefreshKeybindings()
    {
        StopHighlightingButton();

        SetBindingText(MoveForwardButtonObject, playerCapsuleActions.Forward);
        SetBindingText(MoveBackwardButtonObject, playerCapsuleActions.Backward);
        SetBindingText(MoveLeftButtonObject, playerCapsuleActions.Left);
        SetBindingText(MoveRightButtonObject, playerCapsuleActions.Right);
        SetBindingText(JumpButtonObject, playerCapsuleActions.Jump);
        SetBindingText(RespawnButtonObject, playerCapsuleActions.Respawn);
        SetBindingText(ShootBlueButtonObject, playerCapsuleActions.FireSpeedy);
        SetBindingText(ShootRedButtonObject, playerCapsuleActions.FireBouncy);
        SetBindingText(ShootYellowButtonObject, playerCapsuleActions.FireSticky);
    }

    /// <summary>
    /// Shows only key and mouse bindings, joined with commas. For two key bindings named A and B,
    /// the loop builds "A, B, " and the last two characters are cut to give "A, B". If the action
    /// has only device bindings, the string stays empty and "--NONE--" is shown, as for an action
    /// with no bindings.
    /// </summary>
    void SetBindingText(GameObject bindingButton, PlayerAction action)
    {
        if(bindingButton == null || action == null)
        {
            Debug.LogError("KeybindingUI - one of the arguments is null. Aborting\nbindingButton = " + bindingButton + ", action = " + action);
            return;
        }

        Text buttonText = bindingButton.GetComponentInChildren<Text>();
        string keyName;

        var bindings = action.Bindings;

        if (bindings.Count > 0)
        {
            keyName = "";

            foreach (var bind in bindings)
            {
                if(bind.BindingSourceType == BindingSourceType.MouseBindingSource || bind.BindingSourceType == BindingSourceType.KeyBindingSource)
                {
                    keyName += GetBindingName(bind) + ", ";
                }
                
            }

            if (keyName.Length >= 2)
            {
                keyName = keyName.Substring(0, keyName.Length - 2);
            }
            else
            {
                keyName = "--NONE--";
            }

            buttonText.text = keyName;
        }
        else
        {
            buttonText.text = "--NONE--";
        }
    }

    /// <summary>
    /// Parameterless overload: it marks changes only when a mouse control differs from the
    /// snapshot, so moving a control back to its saved value clears the flag.
    /// </summary>
    public void UpdateChangesMade ()
    {
        UpdateChangesMade(false);
    }

    /// <summary>
    /// A function to tell the UI to refresh visually. Good for when our bindings change independently of this UI, such as load from device.
    /// </summary>
    public void UpdateKeybindingVisuals()
    {
        StopHighlightingButton();

        if(playerCapsuleActions != null)
        {
            playerCapsuleActions.Destroy();
        }
        // Replaces the action set with one loaded from saved bindings and hooks the listen
        // callbacks, so rebinding works only after this has run.
        playerCapsuleActions = PlayerCapsuleActions.CreateAndLoadBindings();
        playerCapsuleActions.ListenOptions.OnBindingFound = (action, binding) => OnBindingFound(action, binding);
        playerCapsuleActions.ListenOptions.OnBindingAdded = (action, binding) => { OnBindingAdded(action, binding); };

        RefreshKeybindings();
    }

    void UpdateChangesMade (bool forceTrue)
    {
        changesMade = forceTrue || (currentVerticalInvert != InvertMouseVerticalCheckbox.isOn || currentHorizontalInvert != InvertMouseHorizontalCheckbox.isOn
            || currentMouseSensitivity != MouseSensSlider.value || currentLookSmooth != LookSmoothToggle.isOn);
    }

    /// <summary>
    /// Restores the mouse controls from the snapshot, with menu click sounds disabled around the
    /// assignments; the action set's bindings are not touched here.
    /// </summary>
    public override void DiscardChanges()
    {
        base.DiscardChanges();

        MenuAudioManager.Instance.EnableClickSound(false);
        InvertMouseVerticalCheckbox.isOn = currentVerticalInvert;
        InvertMouseHorizontalCheckbox.isOn = currentHorizontalInvert;
        LookSmoothToggle.isOn = currentLookSmooth;
        MouseSensSlider.value = currentMouseSensitivity;
        MenuAudioManager.Instance.EnableClickSound(true);
    }

    void SaveCurrentValues()
    {
        changesMade = false;
        currentVerticalInvert = InvertMouseVerticalCheckbox.isOn;
        currentHorizontalInvert = InvertMouseHorizontalCheckbox.isOn;
        currentMouseSensitivity = MouseSensSlider.value;
        currentLookSmooth = LookSmoothToggle.isOn;
    }

    /// <summary>
    /// Resets the action set's bindings and the mouse controls to their defaults without saving;
    /// changesMade is forced true so the defaults count as unsaved until SaveSettings runs.
    /// </summary>
    public override void ResetToDefault()
    {
        base.ResetToDefault();

        MenuAudioManager.Instance.EnableClickSound(false);

        playerCapsuleActions.Reset();
        RefreshKeybindings();

        InvertMouseVerticalCheckbox.isOn = Preferences.defaultMouseInvert;
        InvertMouseHorizontalCheckbox.isOn = Preferences.defaultMouseInvert;
        LookSmoothToggle.isOn = true;
        MouseSensSlider.value = Preferences.defaultMouseSensitivity;

        UpdateChangesMade(true);
        MenuAudioManager.Instance.EnableClickSound(true);
    }

    /// <summary>
    /// The button label shows "..." while listening, until OnBindingAdded or a rejected binding
    /// calls RefreshKeybindings.
    /// </summary>
    public void RequestNewBinding(PlayerAction action, Button requestingButton)
    {
        if (bindingInProgress)
        {
            return;
        }

        bindingInProgress = true; // cannot request while we already are.

        HighlightRequestingButton(requestingButton);

        requestingButton.GetComponentInChildren<Text>().text = "...";

        ListenForBinding(action);
    }

    void HighlightRequestingButton(Button requestingButton)
    {
        lastRequestingButton = requestingButton;

    }

    void StopHighlightingButton()
    {
        if(lastRequestingButton != null)
        {
        }
    }

    #region Rebind Buttons

    /// <summary>
    /// Each Rebind* method pairs one action with the Button component on its label object, matching
    /// the pairing used in RefreshKeybindings.
    /// </summary>
    public void RebindForward()
    {
        RequestNewBinding(playerCapsuleActions.Forward, MoveForwardButtonObject.GetComponent<Button>());
    }

    public void RebindBackward()
    {
        RequestNewBinding(playerCapsuleActions.Backward, MoveBackwardButtonObject.GetComponent<Button>());
    }

    public void RebindLeft()
    {
        RequestNewBinding(playerCapsuleActions.Left, MoveLeftButtonObject.GetComponent<Button>());
    }

    public void RebindRight()
    {
        RequestNewBinding(playerCapsuleActions.Right, MoveRightButtonObject.GetComponent<Button>());
    }

    public void RebindJump()
    {
        RequestNewBinding(playerCapsuleActions.Jump, JumpButtonObject.GetComponent<Button>());
    }

    public void RebindRespawn()
    {
        RequestNewBinding(playerCapsuleActions.Respawn, RespawnButtonObject.GetComponent<Button>());
    }

    public void RebindShootBlue()
    {
        RequestNewBinding(playerCapsuleActions.FireSpeedy, ShootBlueButtonObject.GetComponent<Button>());
    }

    public void RebindShootRed()
    {
        RequestNewBinding(playerCapsuleActions.FireBouncy, ShootRedButtonObject.GetComponent<Button>());
    }

    public void RebindShootYellow()
    {
        RequestNewBinding(playerCapsuleActions.FireSticky, ShootYellowButtonObject.GetComponent<Button>());
    }

    #endregion
}
