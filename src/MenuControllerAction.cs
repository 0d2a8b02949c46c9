/*
 * Lets a controller button fire a UI Button's onClick. On enable it creates a fresh InControl menu
 * action set, waits a quarter second of real time, and then maps buttonToPress to one of those
 * actions. Update then invokes the click on any frame that action was pressed, while
 * listenForButtonPress is set. Disabling stops the pending wait and destroys the action set.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using UnityEngine.UI;
using InControl;

public class MenuControllerAction : MonoBehaviour
{
    public enum ControllerButton
    {
        none, a, x, b, y, lb, rb, lt, rt
    };
    public ControllerButton buttonToPress;
    public Button buttonToActivate;

    InControlMenuActions menuActions;

    PlayerAction buttonAction;

    bool allowcheckingForButton;

    public bool listenForButtonPress = true;

    /// <summary>
    /// Real-time seconds, so the wait still ends while Time.timeScale is zero.
    /// </summary>
    float delay = 0.25f;

    void OnEnable()
    {
        menuActions = InControlMenuActions.CreateWithDefaultBindingsNoDelete();
        StartCoroutine(DelayedInit());

        // Reset on both enable and disable, so another script turning listening off lasts only
        // until the object is next toggled.
        listenForButtonPress = true;
    }

    void OnDisable()
    {
        StopAllCoroutines();
        menuActions.Destroy();
        listenForButtonPress = true;
    }
    IEnumerator DelayedInit()
    {
        // Update ignores presses until the wait ends and the mapping is in place.
        allowcheckingForButton = false;
        yield return new WaitForSecondsRealtime(delay);
        Init();
        allowcheckingForButton = true;
    }

    void Init()
    {
        switch (buttonToPress)
        {
            case ControllerButton.a:
                buttonAction = menuActions.MenuControllerSubmit;
                break;
            case ControllerButton.b:
                buttonAction = menuActions.MenuControllerCancel;
                break;
            case ControllerButton.x:
                buttonAction = menuActions.MenuControllerReload;
                break;
            case ControllerButton.y:
                buttonAction = menuActions.MenuControllerReset;
                break;
            // The bumper and the trigger on the same side share one action.
            case ControllerButton.lb:
            case ControllerButton.lt:
                buttonAction = menuActions.MenuControllerLeftButton;
                break;
            case ControllerButton.rb:
            case ControllerButton.rt:
                buttonAction = menuActions.MenuControllerRightButton;
                break;
            // No action is assigned here, so with none selected Update has nothing to check.
            case ControllerButton.none:
                Debug.LogWarning("No button set");
                break;
        }
    }

    void Update()
    {
        if (buttonAction != null && buttonToActivate != null && allowcheckingForButton)
        {
            if (buttonAction.WasPressed && listenForButtonPress)
            {
                buttonToActivate.onClick.Invoke();
            }
        }
    }
}
