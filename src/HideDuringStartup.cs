using UnityEngine;

/// <summary>
/// Hides an object while a level starts up; HideOnPause checks Hidden so it doesn't show the object
/// again too early.
/// </summary>
public class HideDuringStartup : MonoBehaviour
{
    [SerializeField]
    private GameObject ObjectToHide;

    // True if hidden
    public bool Hidden { get; private set; }

    private void Awake()
    {
        Hidden = false;
    }

    // Call this on awake
    public void StartupBegin()
    {
        ObjectToHide.SetActive(false);
        Hidden = true;
    }

    // Call this when level loading finishes
    public void StartupEnd()
    {
        // Shows the object even when the showUi preference is off.
        ObjectToHide.SetActive(true);
        Hidden = false;
    }
}
