/*
 * Base for settings screens. The apply button calls SaveSettings, subclasses call ChangeMade on
 * each edit, and saving or discarding clears changesMade, so ChangesMade reports whether unsaved
 * edits remain.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class SettingsBase : MonoBehaviour {

    public Button applyButton;
    protected bool changesMade;


    protected virtual void OnEnable() { 
        changesMade = false;

        // The listener of an earlier enable is dropped, so one click saves once.
        applyButton.onClick.RemoveAllListeners();
        applyButton.onClick.AddListener( () => SaveSettings() );
    }

    /// <summary>
    /// Drops the apply listener when the screen is destroyed.
    /// </summary>
    protected virtual void OnDestroy() {
        applyButton.onClick.RemoveAllListeners();
    }

    public void ChangeMade() {
        changesMade = true;
    }

   
    public virtual void ResetToDefault() {
        MenuAudioManager.Instance.PlayClickClip();
    }

    public virtual void SaveSettings(bool playAudio = true) {
        // Passing false saves without the click sound.
        if (playAudio)
            MenuAudioManager.Instance.PlayClickClip();
        changesMade = false;
    }

    public virtual void DiscardChanges() {
        MenuAudioManager.Instance.PlayBackClip();
        changesMade = false;
    }

    public bool ChangesMade() {
        return changesMade;
    }
}
