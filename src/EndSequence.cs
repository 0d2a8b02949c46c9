/*
 * Plays the ending clips after unlocking the credits preference and deleting the saved game key,
 * then loads the menu when playback finishes or is skipped.
 */
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;

public class EndSequence : PlayVideoClips 
{
    public SaveDataManager saveDataManager;

    // Use this for initialization
    protected override void Start () 
    {
        UnlockCredits();
        ClearSaveData();
        // Both steps run before playback starts, so they take effect even if the game is closed
        // during the clips.
        base.Start();
    }

    protected override void EndClipEvent() 
    {
        base.EndClipEvent();
        LoadingManager.instance.LoadMenu();            
    }

    void UnlockCredits() 
    {
        Preferences.SetBoolPreference(Preferences.Preference.creditsUnlocked, true);
    }

    void ClearSaveData() 
    {
        saveDataManager.DeleteSaveGameKey();
    }
}
