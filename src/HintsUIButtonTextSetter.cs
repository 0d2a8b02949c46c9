/*
 * Writes control prompts into six UI Text labels, naming the bindings the player currently has for
 * moving, jumping, returning to a checkpoint and the three shots. UpdateHints picks controller or
 * keyboard wording from PlayerInput.inputType. It runs at Start and again each time
 * PlayerControlsUpdateManager raises OnInputTypeChanged. Each Get*HintText method reads an action
 * from the manager's playerActions and takes its first binding of the wanted kind. It turns that
 * binding into a display name through BindingDictionaries.KeybindingUIDictionary and wraps it in
 * green rich-text colour tags before SetHintText assigns it.
 */
using InControl;
using UnityEngine;
using UnityEngine.UI;

public class HintsUIButtonTextSetter : MonoBehaviour
{
    [SerializeField]
    Text movementHintText;
    [SerializeField]
    Text jumpHintText;
    [SerializeField]
    Text restartHintText;
    [SerializeField]
    Text shootBlueHintText;
    [SerializeField]
    Text shootRedHintText;
    [SerializeField]
    Text shootYellowHintText;

    /// <summary>
    /// Rich-text opening tag placed before every binding name; each hint closes it with
    /// &lt;/color&gt; right after the name, so only the name is coloured.
    /// </summary>
    string colorOpenTag = "<color=green>";

    void Start()
    {
        // The subscription is skipped when no manager exists, but the hints are still set once
        // below.
        if(PlayerControlsUpdateManager.instance != null)
        {
            PlayerControlsUpdateManager.instance.OnInputTypeChanged += UpdateHints;
        }

        UpdateHints();
    }

    void OnDestroy()
    {
        if(PlayerControlsUpdateManager.instance != null)
        {
            // Unsubscribes so the manager's event no longer calls UpdateHints on this destroyed
            // component.
            PlayerControlsUpdateManager.instance.OnInputTypeChanged -= UpdateHints;
        }
    }

    /// <summary>
    /// Device sources, including unknown devices, get controller text; key and mouse sources get
    /// keyboard text. Any other input type falls back on hardware: if InputManager lists at least
    /// one device, controller text is used, otherwise keyboard text.
    /// </summary>
    void UpdateHints()
    {
        switch(PlayerInput.inputType)
        {
            case BindingSourceType.DeviceBindingSource:
            case BindingSourceType.UnknownDeviceBindingSource:
                ControllerHints();
                break;
            case BindingSourceType.KeyBindingSource:
            case BindingSourceType.MouseBindingSource:
                KeyboardHints();
                break;
            default:
                Debug.Log("HintsUIButtonTextSetter.cs - Unknown input type. Attempting to default.");
                if (InputManager.Devices.Count > 0)
                {
                    ControllerHints();
                }
                else
                {
                    KeyboardHints();
                }
                break;
        }
    }

    void ControllerHints()
    {
        Hints(true);
    }

    void KeyboardHints()
    {
        Hints(false);
    }

    void Hints(bool controller)
    {
        // Every Get* method below dereferences the manager's playerActions, so no label is touched
        // when the manager is missing and the labels keep their previous text.
        if (PlayerControlsUpdateManager.instance != null)
        {
            SetHintText(movementHintText, GetMoveHintText(controller));
            SetHintText(jumpHintText, GetJumpHintText(controller));
            SetHintText(restartHintText, GetRestartHintText(controller));
            SetHintText(shootBlueHintText, GetShootBlueHintText(controller));
            SetHintText(shootRedHintText, GetShootRedHintText(controller));
            SetHintText(shootYellowHintText, GetShootYellowHintText(controller));

        }
    }

    string GetMoveHintText(bool controller)
    {
        // The controller move hint is fixed text and reads no binding; the keyboard branch lists
        // the first key or mouse binding of each direction in the order forward, backward, left,
        // right.
        if (controller)
        {
            return colorOpenTag + "Left Stick" + "</color>" + " to Move";
        }
        else
        {
            string forwards = GetNameOfBinding(GetFirstKeyBinding(PlayerControlsUpdateManager.instance.playerActions.Forward));
            string backwards = GetNameOfBinding(GetFirstKeyBinding(PlayerControlsUpdateManager.instance.playerActions.Backward));
            string left = GetNameOfBinding(GetFirstKeyBinding(PlayerControlsUpdateManager.instance.playerActions.Left));
            string right = GetNameOfBinding(GetFirstKeyBinding(PlayerControlsUpdateManager.instance.playerActions.Right));

            return colorOpenTag + forwards + ", " + backwards + ", " + left + ", "  + right + "</color>" + " to Move";
        }

    }

    /// <summary>
    /// Same pattern as the other single-action hints: first device binding for controller, first
    /// key or mouse binding otherwise. If none matches, GetNameOfBinding yields "[unknown]", so the
    /// label reads "&lt;color=green&gt;[unknown]&lt;/color&gt; to Jump".
    /// </summary>
    string GetJumpHintText(bool controller)
    {
        string result;
        PlayerAction action = PlayerControlsUpdateManager.instance.playerActions.Jump;

        if (controller)
        {
            result = GetNameOfBinding(GetFirstControllerBinding(action));
        }
        else
        {
            result = GetNameOfBinding(GetFirstKeyBinding(action));
        }

        return colorOpenTag + result + "</color>" + " to Jump";
    }

    string GetRestartHintText(bool controller)
    {
        string result;
        PlayerAction action = PlayerControlsUpdateManager.instance.playerActions.Respawn;

        if (controller)
        {
            result = GetNameOfBinding(GetFirstControllerBinding(action));
        }
        else
        {
            result = GetNameOfBinding(GetFirstKeyBinding(action));
        }

        return "Press " + colorOpenTag + result + "</color>" + " to go back to last checkpoint!";
    }

    string GetShootBlueHintText(bool controller)
    {
        string result;
        PlayerAction action = PlayerControlsUpdateManager.instance.playerActions.FireSpeedy;

        if (controller)
        {
            result = GetNameOfBinding(GetFirstControllerBinding(action));
        }
        else
        {
            result = GetNameOfBinding(GetFirstKeyBinding(action));
        }

        return "Press " + colorOpenTag + result + "</color>" + " to Shoot Blue";
    }

    string GetShootRedHintText(bool controller)
    {
        string result;
        PlayerAction action = PlayerControlsUpdateManager.instance.playerActions.FireBouncy;

        if (controller)
        {
            result = GetNameOfBinding(GetFirstControllerBinding(action));
        }
        else
        {
            result = GetNameOfBinding(GetFirstKeyBinding(action));
        }

        return "Press " + colorOpenTag + result + "</color>" + " to Shoot Red";
    }

    string GetShootYellowHintText(bool controller)
    {
        string result;
        PlayerAction action = PlayerControlsUpdateManager.instance.playerActions.FireSticky;

        if (controller)
        {
            result = GetNameOfBinding(GetFirstControllerBinding(action));
        }
        else
        {
            result = GetNameOfBinding(GetFirstKeyBinding(action));
        }

        return "Press " + colorOpenTag + result + "</color>" + " to Shoot Yellow";
    }

    /// <summary>
    /// A missing label is logged and skipped, so the remaining hints in Hints are still written.
    /// </summary>
    void SetHintText(Text label, string controlText)
    {
        if(label == null)
        {
            Debug.LogError("HintsUIButtonTextSetter.cs - A Text variable is null!");
            return;
        }

        label.text = controlText;
        
    }

    /// <summary>
    /// Falls back on the raw binding name when the dictionary has no display name for it, so
    /// unmapped keys still show something.
    /// </summary>
    string GetFriendlyName(string unfriendly)
    {
        string result;
        if (BindingDictionaries.KeybindingUIDictionary.TryGetValue(unfriendly, out result))
        {
            return result;
        }

        return unfriendly;
    }

    /// <summary>
    /// A null binding, as returned when an action has no binding of the wanted kind, becomes the
    /// placeholder "[unknown]" instead of being dereferenced.
    /// </summary>
    string GetNameOfBinding(BindingSource binding)
    {
        if (binding != null)
        {
            return GetFriendlyName(binding.Name);
        }

        return "[unknown]";
    }

    /// <summary>
    /// Returns the first binding in the action's list whose source is a device; unknown-device
    /// bindings are not accepted here. Logs a warning and returns null when there is none.
    /// </summary>
    BindingSource GetFirstControllerBinding(PlayerAction action)
    {
        foreach (var bind in action.Bindings)
        {
            if (bind.BindingSourceType == BindingSourceType.DeviceBindingSource)
            {
                return bind;
            }
        }

        Debug.LogWarning("PowerupUIButtonTextSetter.cs - No Binding Source found for action " + action.ToString());
        return null;

    }

    /// <summary>
    /// Key and mouse bindings both count as keyboard bindings, so a mouse button bound to an action
    /// appears in keyboard hints; the first in list order wins.
    /// </summary>
    BindingSource GetFirstKeyBinding(PlayerAction action)
    {
        foreach (var bind in action.Bindings)
        {
            if (bind.BindingSourceType == BindingSourceType.MouseBindingSource || bind.BindingSourceType == BindingSourceType.KeyBindingSource)
            {
                return bind;
            }
        }

        Debug.LogWarning("PowerupUIButtonTextSetter.cs - No Binding Source found for action " + action.ToString());
        return null;
    }
}
