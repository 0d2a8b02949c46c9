/*
 * Defines the menu actions as an InControl PlayerActionSet and offers two factories that bind
 * different subsets of them.
 */
using InControl;

public class InControlMenuActions : PlayerActionSet {

    public PlayerAction MenuBack;
    public PlayerAction MenuSubmit;
    public PlayerAction MenuControllerSubmit;

    public PlayerAction DeleteSaves;

    public PlayerAction MenuControllerReset;
    public PlayerAction MenuControllerReload;
    public PlayerAction MenuControllerCancel;

    public PlayerAction MenuControllerLeftButton;
    public PlayerAction MenuControllerRightButton;

    /// <summary>
    /// Every instance creates all nine actions, whichever factory builds it; an action that gets no
    /// binding stays in the set but has no input to fire it.
    /// </summary>
    public InControlMenuActions()
    {
        MenuBack = CreatePlayerAction("Menu Back");
        MenuSubmit = CreatePlayerAction("Menu Submit");
        MenuControllerSubmit = CreatePlayerAction("Menu Controller Submit");
        MenuControllerReset = CreatePlayerAction("Menu Controller Reset");
        MenuControllerReload = CreatePlayerAction("Menu Controller Reload");
        MenuControllerCancel = CreatePlayerAction("Menu Controller Cancel");
        MenuControllerLeftButton = CreatePlayerAction("Menu Controller Left");
        MenuControllerRightButton = CreatePlayerAction("Menu Controller Right");

        DeleteSaves = CreatePlayerAction("Delete Save Data");
    }

    /// <summary>
    /// Binds every menu action except DeleteSaves. Back and submit get keyboard Escape and Return
    /// plus gamepad Action2 and Action1, the controller-only actions get one face button each, and
    /// left and right get both bumper and trigger. Because Menu Submit has Return and Action1,
    /// either device can submit.
    /// </summary>
    public static InControlMenuActions CreateWithDefaultBindingsNoDelete()
    {
        var instance = new InControlMenuActions();

        instance.MenuBack.AddDefaultBinding(Key.Escape);
        instance.MenuBack.AddDefaultBinding(InputControlType.Action2);

        instance.MenuSubmit.AddDefaultBinding(Key.Return);
        instance.MenuSubmit.AddDefaultBinding(InputControlType.Action1);

        instance.MenuControllerSubmit.AddDefaultBinding(InputControlType.Action1);
        instance.MenuControllerReset.AddDefaultBinding(InputControlType.Action4);
        instance.MenuControllerReload.AddDefaultBinding(InputControlType.Action3);
        instance.MenuControllerCancel.AddDefaultBinding(InputControlType.Action2);
        instance.MenuControllerLeftButton.AddDefaultBinding(InputControlType.LeftBumper);
        instance.MenuControllerLeftButton.AddDefaultBinding(InputControlType.LeftTrigger);
        instance.MenuControllerRightButton.AddDefaultBinding(InputControlType.RightBumper);
        instance.MenuControllerRightButton.AddDefaultBinding(InputControlType.RightTrigger);

        return instance;
    }

    /// <summary>
    /// Binds only DeleteSaves, to Control and L held together; every menu action in this instance
    /// stays unbound.
    /// </summary>
    public static InControlMenuActions DeleteSaveBindingsOnly()
    {
        var instance = new InControlMenuActions();

        instance.DeleteSaves.AddDefaultBinding(new KeyCombo(Key.Control, Key.L));

        return instance;
    }

}
