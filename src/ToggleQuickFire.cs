/*
 * Makes sure a GameObject named PreferencesManager exists and keeps a reference to it for
 * GetPreferenceManager. It first looks the object up by name and otherwise instantiates the
 * "Prefabs/PreferencesManager" resource.
 */
using UnityEngine;

public class ToggleQuickFire : MonoBehaviour
{
    public ToggleQuickFire()
    { }

    private GameObject preferences;

    private void Awake()
    {
        SetPreferencesManager();
    }

    public GameObject GetPreferenceManager()
    {
        return preferences;
    }

    public void SetPreferencesManager()
    {
        preferences = GameObject.Find("PreferencesManager");
        if (preferences == null)
        {
            preferences = Instantiate(Resources.Load("Prefabs/PreferencesManager")) as GameObject;
            // Renaming drops the "(Clone)" suffix Instantiate adds, so later GameObject.Find calls
            // by this name locate the instance.
            preferences.name = "PreferencesManager";
        }
    }
}
