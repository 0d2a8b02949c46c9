/*
 * Keeps a credits button only in the Menu scene, hides it unless the creditsUnlocked preference is
 * set, and wires its click to LoadingManager's credits load.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CreditsButton : MonoBehaviour
{
    private Button button;

    private void Awake()
    {
        // Outside the Menu scene the object is destroyed before Start runs.
        if (SceneManager.GetActiveScene().name != "Menu")
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        if (CreditsUnlocked())
        {
            AssignCreditsButton();
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    bool CreditsUnlocked()
    {
        return Preferences.GetBool(Preferences.Preference.creditsUnlocked, false);
    }

    void AssignCreditsButton()
    {
        button = GetComponent<Button>();

        if (button != null)
        {
            button.onClick.AddListener(() => { LoadingManager.instance.LoadCredits(); });
        }
        else
        {
            // Without a Button component there is nothing to wire, so the object is removed.
            Destroy(gameObject);
        }
    }

    private void OnDestroy()
    {
        if (button != null) { button.onClick.RemoveAllListeners(); }
    }
}
