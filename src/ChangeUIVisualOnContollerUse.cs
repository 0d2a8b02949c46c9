using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the keyboard visual and enables the button for mouse and keyboard, or shows the controller
/// visual with the button disabled, re-evaluated every frame from the preferences.
/// </summary>
public class ChangeUIVisualOnContollerUse : MonoBehaviour
{
    public GameObject keyBoardVisual;
    public GameObject controllerVisual;
    Button button;

    Preferences preferenceManager;

    private void Awake()
    {
        //if these are null, the visuals aren't in this scene
        if (keyBoardVisual != null && controllerVisual != null)
        {
            // Both start hidden so neither flashes before the first Update picks one.
            keyBoardVisual.SetActive(false);
            controllerVisual.SetActive(false);
        }
    }

    // Start is called before the first frame update
    private void Start()
    {
        button = GetComponent<Button>();

        preferenceManager = Preferences.Instance;
    }

    private void OnDisable()
    {
        //if these are null, the visuals aren't in this scene
        if (keyBoardVisual != null)
        {
            keyBoardVisual.SetActive(false);
        }
        if (controllerVisual != null)
        {
            controllerVisual.SetActive(false);
        }
    }

    private void SetButtonActive(bool active)
    {
        if (keyBoardVisual == null || controllerVisual == null)
        {
            return;
        }
        // button is only assigned in Start, so this relies on Start having run before the first
        // Update.
        button.enabled = active;
        keyBoardVisual.SetActive(active);
        controllerVisual.SetActive(!active);
    }

    // Update is called once per frame
    private void Update()
    {
        // Reads the singleton each frame, so switching input device mid-menu swaps the visuals
        // without any event.
        if (preferenceManager.controllerInput)
        {
            SetButtonActive(false);
        }
        else
        {
            SetButtonActive(true);
        }
    }
}
