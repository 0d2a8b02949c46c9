/*
 * Shows or hides elementToToggle from the showUi preference, defaulting to shown, and stays
 * registered with GameManager from Start until it is destroyed.
 */
using UnityEngine;

public class DisableUIElementFromPreference : MonoBehaviour
{
    public GameObject elementToToggle;

    void Start()
    {
        UpdateElementVisibility();
        GameManager.Instance.AddHideableUIElement(this);
    }

    private void OnDestroy()
    {
        GameManager.Instance.RemoveHideableUIElement(this);
    }

    public void UpdateElementVisibility()
    {
        bool visibility = Preferences.GetBool(Preferences.Preference.showUi, true); // Default to true if not set
        elementToToggle.SetActive(visibility);
    }
}
