/*
 * Holds two lookup tables that turn input-binding names into short display labels. The static
 * constructor fills both once, before either field is first used. PowerupBindingDictionary gives
 * compact labels for mouse buttons, arrows, modifier keys, triggers and bumpers.
 * KeybindingUIDictionary gives labels only for arrows and mouse buttons, in a "Mouse-N" form. Both
 * are plain string-to-string maps, so callers must handle names that have no entry.
 */
using System.Collections.Generic;

public static class BindingDictionaries
{
    /// <summary>
    /// The readonly modifier only fixes which dictionary the field refers to; any code can still
    /// add, change or remove entries.
    /// </summary>
    public static readonly Dictionary<string, string> PowerupBindingDictionary;
    public static readonly Dictionary<string, string> KeybindingUIDictionary;

    // special static constructor
    static BindingDictionaries()
    {
        // Add throws on a duplicate key, so a repeated name here would make the static constructor
        // throw, and every later use of the class would then fail with a
        // TypeInitializationException.
        PowerupBindingDictionary = new Dictionary<string, string>();
        PowerupBindingDictionary.Add("LeftButton", "LMB");
        PowerupBindingDictionary.Add("RightButton", "RMB");
        PowerupBindingDictionary.Add("MiddleButton", "MMB");
        PowerupBindingDictionary.Add("Button4", "Mouse4");
        PowerupBindingDictionary.Add("Button5", "Mouse5");
        PowerupBindingDictionary.Add("Button6", "Mouse6");
        PowerupBindingDictionary.Add("Button7", "Mouse7");
        PowerupBindingDictionary.Add("Button8", "Mouse8");
        PowerupBindingDictionary.Add("Button9", "Mouse9");

        PowerupBindingDictionary.Add("Up Arrow", "Up");
        PowerupBindingDictionary.Add("Down Arrow", "Down");
        PowerupBindingDictionary.Add("Left Arrow", "Left");
        PowerupBindingDictionary.Add("Right Arrow", "Right");

        PowerupBindingDictionary.Add("Left Shift", "LShift");
        PowerupBindingDictionary.Add("Right Shift", "RShift");
        PowerupBindingDictionary.Add("Left Control", "LCtrl");
        PowerupBindingDictionary.Add("Right Control", "RCtrl");
        PowerupBindingDictionary.Add("Left Alt", "LAlt");
        PowerupBindingDictionary.Add("Right Alt", "RAlt");
        PowerupBindingDictionary.Add("Alt Graphic", "AltGr");

        //beta joystick bindings
        PowerupBindingDictionary.Add("Left Trigger", "LT");
        // Spaced and unspaced spellings of each trigger and bumper map to the same label, so
        // "LeftTrigger" and "Left Trigger" both give "LT".
        PowerupBindingDictionary.Add("LeftTrigger", "LT");
        PowerupBindingDictionary.Add("Right Trigger", "RT");
        PowerupBindingDictionary.Add("RightTrigger", "RT");
        PowerupBindingDictionary.Add("Left Bumper", "LB");
        PowerupBindingDictionary.Add("LeftBumper", "LB");
        PowerupBindingDictionary.Add("Right Bumper", "RB");
        PowerupBindingDictionary.Add("RightBumper", "RB");

        // Mouse labels here are numbered from 1, so "LeftButton" reads "Mouse-1" in this table but
        // "LMB" in PowerupBindingDictionary.
        KeybindingUIDictionary = new Dictionary<string, string>();
        KeybindingUIDictionary.Add("Up Arrow", "Up");
        KeybindingUIDictionary.Add("Down Arrow", "Down");
        KeybindingUIDictionary.Add("Left Arrow", "Left");
        KeybindingUIDictionary.Add("Right Arrow", "Right");

        KeybindingUIDictionary.Add("LeftButton", "Mouse-1");
        KeybindingUIDictionary.Add("RightButton", "Mouse-2");
        KeybindingUIDictionary.Add("MiddleButton", "Mouse-3");
        KeybindingUIDictionary.Add("Button4", "Mouse-4");
        KeybindingUIDictionary.Add("Button5", "Mouse-5");
        KeybindingUIDictionary.Add("Button6", "Mouse-6");
        KeybindingUIDictionary.Add("Button7", "Mouse-7");
        KeybindingUIDictionary.Add("Button8", "Mouse-8");
        KeybindingUIDictionary.Add("Button9", "Mouse-9");
    }
}
