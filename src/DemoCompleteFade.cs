using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class DemoCompleteFade : MonoBehaviour {
    public float fadeInTime;        // How long fade in should last
    public float fadeOutTime;       // How long fade out should last
    public float timeActive;        // The amount of time the text will be faded in for
    public float waitTime;          // The amount of time before the text will fade in
    public bool returnToMenu;       // After fading in at the end, return to the main menu
    public bool fadeOut = true;     // Should the text automatically fade out?

    // Use this for initialization
    void Start() {
        // The object is disabled at once, so the Invoke below must still fire. The second
        // SetActive(false) has no further effect.
        gameObject.SetActive(false);    // Deactivate object at the start
        Invoke("FadeIn", waitTime);     // Do a text fade in after waitTime
        if (fadeOut)
            gameObject.SetActive(false);
    }

    /// <summary>
    /// Fades the object into the scene
    /// </summary>
    void FadeIn() {
        gameObject.SetActive(true);                     // Make the object active
        if (GetComponent<RawImage>() != null) {              // If the object has a RawImage (aka, it's an image not text)
            // CrossFadeAlpha clamps alpha to 1, so 255 simply fades in to fully opaque.
            GetComponent<RawImage>().CrossFadeAlpha(255, fadeInTime, true);    // do fade in to bring that image back to opaque.
        } else {
            GetComponent<Text>().CrossFadeAlpha(255, fadeInTime, true);        // Otherwise it's text, so fade them in.
        }

        if (fadeOut)
            Invoke("FadeOut", timeActive);
        // Uses the same delay as FadeOut, so the menu loads as the fade out begins, not after it
        // ends.
        if (returnToMenu)
            Invoke("ReturnToMenu", timeActive);         // Return to menu after that time is done.
    }

    /// <summary>
    /// Fades the image back out again after enough time has passed since it's appearance.
    /// </summary>
    void FadeOut() {
        if (GetComponent<RawImage>() != null) {             // If the object has a RawImage
            GetComponent<RawImage>().CrossFadeAlpha(0, fadeOutTime, true);   // Fade the image back out again
        } else {
            GetComponent<Text>().CrossFadeAlpha(0, fadeOutTime, true);       // Fade the text back out again
        }
    }

    void ReturnToMenu() {
        SceneManager.LoadScene("Menu");                  // Load the main menu scene.
    }
}
