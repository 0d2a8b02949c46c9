/*
 * Labels the three power-up UI texts with the key or button that fires each power-up. It reads
 * PlayerInput.inputType to pick controller or keyboard-and-mouse mode. For the Speedy, Bouncy and
 * Sticky actions of the shared PlayerControlsUpdateManager set, it takes the first binding of that
 * kind and turns its name into display text through the powerup binding dictionary. Labels are set
 * on start and again whenever OnInputTypeChanged fires, and the handler is removed on destroy.
 */
using UnityEngine;
using UnityEngine.UI;
using InControl;
public class PowerupUIButtonTextSetter : MonoBehaviour
{
    [SerializeField]
    private Text redText;

    [SerializeField]
    private Text blueText;

    [SerializeField]
    private Text yellowText;

    /// <summary>
    /// The mode the labels were last written for. The device and key values stand for their whole
    /// groups, so labels are rewritten only when the mode changes.
    /// </summary>
    BindingSourceType currentType;

    void Start()
    {
        if (PlayerControlsUpdateManager.instance != null)
        {
            // Without the manager nothing subscribes, and the label methods also return without
            // writing anything.
            PlayerControlsUpdateManager.instance.OnInputTypeChanged += UpdateControls;
        }

        // Sets the labels for whatever input type is current at start.
        UpdateControls();
    }

    void OnDestroy()
    {
        if (PlayerControlsUpdateManager.instance != null)
        {
            PlayerControlsUpdateManager.instance.OnInputTypeChanged -= UpdateControls;
        }
    }
    void UpdateControls()
    {
        switch (PlayerInput.inputType)
        {
            case BindingSourceType.DeviceBindingSource:
            // Unknown device bindings count as controller input.
            case BindingSourceType.UnknownDeviceBindingSource:

                if (currentType != BindingSourceType.DeviceBindingSource)
                {
                    //Update to new type
                    currentType = BindingSourceType.DeviceBindingSource;
                    ControllerUIText();
                }
                break;

            case BindingSourceType.KeyBindingSource:
            // Mouse bindings share the keyboard label mode.
            case BindingSourceType.MouseBindingSource:
                if (currentType != BindingSourceType.KeyBindingSource)
                {
                    currentType = BindingSourceType.KeyBindingSource;
                    KeyboardUIText();
                }
                break;
            // This branch writes labels on every call and leaves currentType unchanged.
            default:
                //Unknown type: use the controller if one is connected, otherwise the keyboard.
                Debug.Log("PowerupUIButtonTextSetter.cs - Unknown input type. Attempting to default.");

                // Any connected device selects controller labels, and with none the keyboard
                // labels are used.
                if (InputManager.Devices.Count > 0)
                {
                    ControllerUIText();
                }
                else
                {
                    KeyboardUIText();
                }
                break;
        }
    }

    void SetPowerupText(Text label, BindingSource binding)
    {
        if (label == null)
        {
            Debug.LogError("PowerupUIButtonTextSetter.cs - A Text object is null!");

            return;
        }
        if (binding == null)
        {
            Debug.LogError("PowerupUIButtonTextSetter.cs - A BindingSource is null!");
            // A missing binding blanks the label rather than leaving its old text.
            label.text = string.Empty;
        }
        else
        {
            label.text = FriendlyBindingText(binding.Name);
        }
    }

    string FriendlyBindingText(string unfriendlyName)
    {
        string result = "";

        // A name with no dictionary entry is shown as it is after a log message.
        if (BindingDictionaries.PowerupBindingDictionary.TryGetValue(unfriendlyName, out result))
        {
            return result;
        }

        Debug.Log("PowerupUIButtonTextSetter - No friendly name found for " + unfriendlyName);

        return unfriendlyName;
    }

    void ControllerUIText()
    {
        if (PlayerControlsUpdateManager.instance != null)
        {
            // Blue, red and yellow texts pair with the Speedy, Bouncy and Sticky actions, matching
            // the colors used by ManagePowerUpUIElements.
            SetPowerupText(blueText, GetFirstControllerBinding(PlayerControlsUpdateManager.instance.playerActions.FireSpeedy));
            SetPowerupText(redText, GetFirstControllerBinding(PlayerControlsUpdateManager.instance.playerActions.FireBouncy));
            SetPowerupText(yellowText, GetFirstControllerBinding(PlayerControlsUpdateManager.instance.playerActions.FireSticky));
        }
    }

    void KeyboardUIText()
    {
        if (PlayerControlsUpdateManager.instance != null)
        {
            SetPowerupText(blueText, GetFirstKeyBinding(PlayerControlsUpdateManager.instance.playerActions.FireSpeedy));
            SetPowerupText(redText, GetFirstKeyBinding(PlayerControlsUpdateManager.instance.playerActions.FireBouncy));
            SetPowerupText(yellowText, GetFirstKeyBinding(PlayerControlsUpdateManager.instance.playerActions.FireSticky));
        }
    }

    /// <summary>
    /// Scans the bindings in list order and returns the first device binding. With none it logs a
    /// warning and returns null, and SetPowerupText then blanks the label.
    /// </summary>
    BindingSource GetFirstControllerBinding(PlayerAction action)
    {
        foreach (BindingSource binding in action.Bindings)
        {
            if (binding.BindingSourceType == BindingSourceType.DeviceBindingSource)
            {
                return binding;
            } 
        }

        //If reached this point, there's no matching Buttonsource... somehow...
        Debug.LogWarning("PowerupUIButtonTextSetter.cs - No Binding Source found for action " + action.ToString());
        return null;
    }

    BindingSource GetFirstKeyBinding(PlayerAction action)
    {
        foreach (BindingSource binding in action.Bindings)
        {
            // A key or a mouse binding qualifies, whichever comes first in the list.
            if (binding.BindingSourceType == BindingSourceType.MouseBindingSource || binding.BindingSourceType == BindingSourceType.KeyBindingSource)
            {
                return binding;
            }
        }

        Debug.LogWarning("PowerupUIButtonTextSetter.cs - No Binding Source found for action " + action.ToString());
        return null;
    }
}
